/*
 * Displays a countdown value as text and feeds its fraction of the initial time to the Animator
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{

[RequireComponent(typeof(Animator))]
public class InGameTimerView : MonoBehaviour
{
  public float timeLeft
  {
    get
    {
      return m_TimeLeft;
    }

    set
    {
      m_TimeLeft = value;
    }
  }

  public float initialTime
  {
    get
    {
      return m_InitialTime;
    }

    set
    {
      m_InitialTime = value;
    }
  }

  private void Awake()
  {
    m_AnimatorComponent = GetComponent<Animator>();
  }

  private void Update()
  {
    // TimeLeftPercent is a ratio rather than a percentage: 1.5 s left of 3 s gives 0.5.
    m_AnimatorComponent.SetFloat("TimeLeftPercent", m_TimeLeft / m_InitialTime);
    m_TimeText.text = string.Format(m_TimeFormat, m_TimeLeft);
  }


  [SerializeField]
  private float m_InitialTime = 1f;
  [SerializeField]
  private string m_TimeFormat = "{0:F1}";


  [Header("Data")]

  [SerializeField] private float m_TimeLeft = 0f;

  [Header("GUI")]
  [SerializeField] private Text m_TimeText = null;

  private Animator m_AnimatorComponent = null;
}
}
