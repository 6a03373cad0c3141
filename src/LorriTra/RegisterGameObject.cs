/*
 * Publishes a component into ContextService.Default while this object is enabled and removes it
 * when disabled. OnEnable builds at most one registration from the inspector fields, registers it
 * and remembers it; OnDisable unregisters what was remembered. It runs in edit mode as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorriTra.Context;

namespace LorriTra
{
	[ExecuteInEditMode]
	public class RegisterGameObject: MonoBehaviour {
	    [Header("Properties")]
		[SerializeField] private string m_Identifier = null;
		[SerializeField] private Component m_Component = null;
		[SerializeField] private bool m_Overwrite = false;

		/// <summary>
		/// The arguments of one Register call, kept so Unregister receives the same type and id.
		/// </summary>
		private struct RegistrationDefinition
        {
            public Type type;
            public string id;
            public object value;
        }

        // What OnEnable registered, so OnDisable unregisters exactly that.
        private IEnumerable<RegistrationDefinition> m_Registered = null;

        void OnEnable()
        {
            if(!string.IsNullOrEmpty(m_Identifier) && m_Component != null)
            {
                var props = GetProperties();
                if (props != null)
                    foreach (var prop in props)
                        ContextService.Default.Register(prop.type, prop.id, prop.value);
                m_Registered = props;
            }
        }

        void OnDisable()
        {
            var props = m_Registered;
            // Cleared before unregistering, so a repeated OnDisable finds nothing to undo.
            m_Registered = null;
            if(props != null)
            {
                foreach(var prop in props)
                    ContextService.Default.Unregister(prop.type, prop.id);
            }
        }

        IEnumerable<RegistrationDefinition> GetProperties()
        {
            IEnumerable<RegistrationDefinition> props = null;

            // A component implementing IContextObjectDefinition registers its Instance under its
            // own RegisteringType and ObjectName. Any other component registers itself under its
            // runtime type and m_Identifier.
            if (m_Component is IContextObjectDefinition)
            {
                var contextObj = m_Component as IContextObjectDefinition;
                // A null Instance makes this return null, and then nothing is registered.
                props = (contextObj.Instance != null) ?
                        new List<RegistrationDefinition> {
                        new RegistrationDefinition {
                        type = contextObj.RegisteringType,
                        id = contextObj.ObjectName,
                        value = contextObj.Instance
                        }
                        } : null;
            } else
                props = new List<RegistrationDefinition> {
                new RegistrationDefinition {
                type = m_Component.GetType(),
                id = m_Identifier,
                value = m_Component
                }
                };

            return props;
        }

	}
}
