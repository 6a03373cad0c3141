/*
 * Collects, from its context menu, every component on this object and its children (inactive ones
 * included) into three serialized lists, sorted by which context interface each implements. The
 * public properties expose each list as a sequence of its interface type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LorriTra
{
    public class ContextCache : MonoBehaviour
    {
        [SerializeField]
        List<Component> m_IContextObjectDefinition = new List<Component>();
        /// <summary>
        /// Cast is deferred, so each entry is converted to the interface only when the sequence is
        /// enumerated.
        /// </summary>
        public IEnumerable<IContextObjectDefinition> iContextObjectDefinition { get { return m_IContextObjectDefinition.Cast<IContextObjectDefinition>(); } }

        [SerializeField]
        List<Component> m_IContextObjectInjection = new List<Component>();
        public IEnumerable<IContextObjectInjection> iContextObjectInjection { get { return m_IContextObjectInjection.Cast<IContextObjectInjection>(); } }

        [SerializeField]
        List<Component> m_IContextHandler = new List<Component>();
        public IEnumerable<Context.IContextHandler> iContextHandler { get { return m_IContextHandler.Cast<Context.IContextHandler>(); } }

        [ContextMenu("Resolve Context")]
        void Resolve()
        {
            Component[] components = GetComponentsInChildren<Component>(true);

            // A component implementing several of the interfaces is added to each matching list.
            foreach (var component in components)
            {
                if (component is IContextObjectDefinition)
                {
                    m_IContextObjectDefinition.Add(component);
                }
                if (component is IContextObjectInjection)
                {
                    m_IContextObjectInjection.Add(component);
                }
                if (component is Context.IContextHandler)
                {
                    m_IContextHandler.Add(component);
                }
            }
        }
    }
}
