/*
 * Four kinds of source: Proxy, Injection, InjectionPath and Link.
 */
namespace LorriTra
{
    public enum ProxySourceType
    {
        Proxy,
        Injection,
        InjectionPath,
        Link,
    }
}
