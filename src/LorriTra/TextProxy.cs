/*
 * Pushes text to a UI Text obtained through a SourceProxy, applying the stored text when the link
 * arrives and on each later set. While m_CurrentPreset is in range, Update overwrites the Text
 * every frame with the preset at its floored index, so presets win over the text property.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
    public class TextProxy : MonoBehaviour
    {
        private Text m_Link;

        [Header("Properties")]
        [SerializeField]
        SourceProxy m_Source = new SourceProxy();

        [SerializeField]
        string m_Text = string.Empty;

        public string text 
        { 
            get { return m_Text; } 
            set 
            { 
                m_Text = value;
                if (m_Link != null)
                {
                    m_Link.text = value;
                }
            }
        }

        [Header("Presets")]
        [SerializeField]
        string[] m_Presets = new string[0];

        public string[] presets { get { return m_Presets; } set { m_Presets = value; } }

        /// <summary>
        /// Floored to an index: 1.7 selects preset 1; negative values, or values at or past the
        /// array length, leave the text alone.
        /// </summary>
        [SerializeField]
        float m_CurrentPreset = -1;

        void OnEnable()
        {
            m_Source.GetLink<Text>((item) => { m_Link = item; m_Link.text = m_Text; });
        }

        void Update()
        {
            if (m_Link != null)
            {
                if (m_CurrentPreset >= 0 && m_CurrentPreset < m_Presets.Length)
                {
                    m_Link.text = m_Presets[Mathf.FloorToInt(m_CurrentPreset)];
                }
            }
        }
    }
}
