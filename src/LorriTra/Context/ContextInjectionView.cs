using System;
using UnityEngine;

namespace LorriTra.Context
{
    /// <summary>
    /// A Unity specific implementation of the IContextObjectInjection. Extend this class to enable editor values
    /// and editor hooking when an instance of an object is injected.
    /// </summary>
    /// <typeparam name="TInstanceType">This generic type needs to be of a class type that supports serialization by Unity.</typeparam>
    public class ContextInjectionBase<TInstanceType> : MonoBehaviour, IContextObjectInjection where TInstanceType : new()
    {
        /// <summary>
        /// Created at field initialization, so serialization callbacks that copy inspector values
        /// into it always find an instance.
        /// </summary>
        protected TInstanceType m_Instance = new TInstanceType();
        object IContextObjectInjection.Instance { get { return m_Instance; } }
    }

    ///<summary>
    ///A Unity specific implementation of the IContextObjectDefinition. Extend this class to enable editor values and editor
    ///definition hooking when an instance of an object is injected.
    ///</summary>
    public class ContextDefinitionBase<TInstanceType, TRegistrationType> : MonoBehaviour, IContextObjectDefinition, IContextObjectInjection
        where TInstanceType : TRegistrationType, new()
    {
        [Header("Injections")]
        ///<summary>
        ///Objects name can be used to distinguish different Definitions.
        ///</summary>
        [SerializeField]
        string m_ObjectName = "Default";
        /// <summary>
        /// The inspector name that separates several definitions of the same type.
        /// </summary>
        public string ObjectName { get { return m_ObjectName; } }

        protected TInstanceType m_Instance = new TInstanceType();
        public TRegistrationType Instance { get { return m_Instance; } }
        object IContextObjectInjection.Instance { get { return m_Instance; } } //Explicitly expose the interface implementations

        /// <summary>
        /// The interface type under which the instance is meant to be registered and resolved.
        /// </summary>
        public Type RegisteringType { get { return typeof(TRegistrationType); } }
    }

    ///<summary>
    ///A Unity specific implementation of the IContext. Can distinguish different contexts buy their name.
    ///</summary>
    public class ContextRootView : MonoBehaviour
    {
        #region Editor properties

        [Header("Properties")]
        [SerializeField]
        string m_ContextName;

        #endregion

        /// <summary>
        /// An empty or unset name still creates and returns a context under that name.
        /// </summary>
        public IContext Context { get { return ContextService.GetContext(m_ContextName); } }
    }
}
