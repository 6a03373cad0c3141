using System;

namespace LorriTra.Context
{
    /// <summary>
    /// Dependency Injection Context, allowing you to register instances of objects that will subsequently be injected into fields and properties
    /// </summary>
    public interface IContext
        : IDisposable
    {
        /// <summary>
        /// Identifies this context, for example when several contexts exist.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Inject an instance into this context
        /// </summary>
        bool InjectInstance(object instance);

        /// <summary>
        /// Auto inject the fields of this instance (make sure this object is initialized ie: instanciated)
        /// </summary>
        void AutoInject(object instance);

        /// <summary>
        /// Returns the first registered object assignable to T, whatever id it was registered
        /// under.
        /// </summary>
        T ResolveFirst<T>() where T : class;
        /// <summary>
        /// Lookup is keyed by both type and id, so one type may hold several ids.
        /// </summary>
        T Resolve<T>(string id) where T : class;

        /// <summary>
        /// The generic and Type-based overloads register into the same type and id keys.
        /// </summary>
        void Register<T>(string id, T value) where T : class;
        void Register(Type type, string id, object value);

        /// <summary>
        /// Removal needs the same type and id pair that was used to register.
        /// </summary>
        void Unregister<T>(string id) where T : class;
        void Unregister(Type type, string id);

        object ResolveFirst(Type type);
        object Resolve(Type type, string id);
    }
}
