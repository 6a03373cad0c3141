/*
 * Scene component wrapping an AIService instance; after Unity deserializes it, the Inspector-set
 * properties, including the tick delay, are copied onto that instance.
 */
using UnityEngine;
using LorriTra.Context;

namespace LorriTra.AI {
    public class AIServiceView : ContextDefinitionBase<AIService, IAIService>, ISerializationCallbackReceiver {
        [Header("Properties")]
        [SerializeField] private AIService._Properties      m_Properties;

        /* ISerializationCallbackReceiver */

        public void OnAfterDeserialize() {
            m_Instance.Properties = m_Properties;
        }

        public void OnBeforeSerialize() { }
    }
}
