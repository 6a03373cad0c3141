/*
 * Inspector front end for a distance metric. Serialized fields are copied into a
 * UnityDistanceMetric after each deserialization, and other code reaches that metric through the
 * abstract Instance property.
 */
using LorriTra.Metrics.Internal;
using UnityEngine;

namespace LorriTra.Metrics.Internal
{
    /// <summary>
    /// Gives callers a float metric from a component without tying them to a concrete metric type.
    /// </summary>
    public abstract class UnityFloatMetricViewBase : MonoBehaviour
    {
        public abstract IMetric<float> Instance
        {
            get;
        }
    }
    
    
    public class UnityDistanceMetricView : UnityFloatMetricViewBase, ISerializationCallbackReceiver
    {
        #pragma warning disable CS0649
        #pragma warning disable CS0414
        [SerializeField, Header("References")] 
        private string m_FromLookupId = null;
        [SerializeField]
        private Transform m_From = null;

        [SerializeField] 
        private string m_ToLookupId = null;
        [SerializeField]
        private Transform m_To = null;

        
        [SerializeField, Header("Context")]
        private string m_ContextName = "Default";
        
        [SerializeField, Header("Debug")]
        private bool m_DebugShow = false;
        [SerializeField]
        private Color m_DebugColor = default(Color);
        [SerializeField]
        private int m_DebugDuration = 0;        
        #pragma warning restore CS0649
        #pragma warning restore CS0414

        /// <summary>
        /// Created by the field initializer, so it already exists when OnAfterDeserialize copies
        /// values into it.
        /// </summary>
        private UnityDistanceMetric m_Instance = new UnityDistanceMetric();
        public override IMetric<float> Instance => m_Instance;
        
        /// <summary>
        /// Runs on every deserialization, so values set directly on the metric are replaced by the
        /// serialized fields each time.
        /// </summary>
        public void OnAfterDeserialize()
        {
            m_Instance.FromLookupId = m_FromLookupId;
            m_Instance.From = m_From;
            
            m_Instance.ToLookupId = m_ToLookupId;
            m_Instance.To = m_To;
            
            m_Instance.ContextName = m_ContextName;
            m_Instance.DebugShow = m_DebugShow;
            m_Instance.DebugColor = m_DebugColor;
            m_Instance.DebugDuration = m_DebugDuration;
        }

        /// <summary>
        /// gameObject is read here instead of during deserialization, where most Unity API calls
        /// are not permitted.
        /// </summary>
        private void Awake()
        {
            m_Instance.DebugObject = gameObject;
        }
        
        /// <summary>
        /// Nothing is written back, so the serialized fields stay the only source of the metric's
        /// settings.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
    }    
}
