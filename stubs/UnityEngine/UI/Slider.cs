// Stand-in for Unity's UI Slider: a value kept within [minValue, maxValue] (rounded when
// wholeNumbers) that raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value); }
        }

        public virtual float value
        {
            get { return Constrain(m_Value); }
            set { Set(value); }
        }

        /// <summary>
        /// Only stores the value and raises onValueChanged; Unity's Slider also repositions its
        /// fill and handle.
        /// </summary>
        private void Set(float input)
        {
            float constrained = Constrain(input);
            if (constrained == m_Value)
            {
                return;
            }
            m_Value = constrained;
            m_OnValueChanged.Invoke(m_Value);
        }

        private float Constrain(float input)
        {
            float low = Math.Min(m_MinValue, m_MaxValue);
            float high = Math.Max(m_MinValue, m_MaxValue);
            float result = Math.Clamp(input, low, high);
            return m_WholeNumbers ? (float)Math.Round(result) : result;
        }
    }
}
