/*
 * Holds a default URL in the inspector and, each time Unity deserializes the component, copies it
 * into the inherited booter instance through IDeeplinkBooter.
 */
using LorriTra.Context;
using LorriTra.Routing.Internal;
using UnityEngine;

namespace LorriTra.Routing
{
    public class DeeplinkBooterView : ContextInjectionBase<DeeplinkBooter>, ISerializationCallbackReceiver
    {
        [Header("Properties")]
        [SerializeField] private string m_DefaultURL;

        public void OnAfterDeserialize()
        {
            (m_Instance as IDeeplinkBooter).DefaultURL = m_DefaultURL;
        }

        public void OnBeforeSerialize()
        {
        }
    }
}
