/*
 * Contract that exposes a single instance, typed only as object.
 */
namespace LorriTra
{
	public interface IContextObjectInjection
    {
        object Instance { get; }
    }
}
