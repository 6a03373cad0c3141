/*
 * Extends an injectable instance with an object name and a registering type.
 */
namespace LorriTra
{
    using System;

    public interface IContextObjectDefinition : IContextObjectInjection
    {
        string ObjectName { get; }
        Type RegisteringType { get; }
    }
}
