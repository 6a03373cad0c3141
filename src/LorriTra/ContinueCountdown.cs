/*
 * Shows one string from a list in a Text component, chosen each frame from m_Index, and raises
 * onTimeOut when TimeOut is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


namespace LorriTra
{
	[RequireComponent(typeof(Text))]
	public class ContinueCountdown : MonoBehaviour
	{
		[SerializeField]
		private float m_Index;
		[SerializeField]
		private string[] m_Texts = new string[] {};
		public UnityEvent onTimeOut = new UnityEvent();

		private Text m_Text;


		public void TimeOut()
		{
      onTimeOut.Invoke();
		}


    // Mono
    private void Awake()
    {
      m_Text = GetComponent<Text>();
    }

    private void Update()
    {
      if (m_Texts.Length > 0)
      {
        // The index is floored and then clamped; with 3 texts, 2.7 picks index 2, -1 picks 0, and
        // 10 picks 2.
        m_Text.text = m_Texts[Mathf.Clamp(Mathf.FloorToInt(m_Index), 0, m_Texts.Length - 1)];
      }
      else
      {
        m_Text.text = string.Empty;
      }
    }
	}
}
