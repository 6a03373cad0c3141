/*
 * Shows frame rate and frame time in a UI Text, using real time that ignores time scale. The value
 * is averaged over blocks of ten frames, so it changes once per ten frames and shows a preset 15
 * ms until the first block fills.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    [SerializeField] private Text m_FrameTime;

    private float m_LastFrameDate = 0f;
    private int m_DeltaTimeIndex = 0;
    private float[] m_DeltaTimes = new float[10];
    private float m_CurrentDeltaTime = 0.015f;

    private void Update()
    {
        // The first sample is measured from zero, so it is the time since startup.
        m_DeltaTimes[m_DeltaTimeIndex] = Time.realtimeSinceStartup - m_LastFrameDate;
        m_DeltaTimeIndex++;
        if (m_DeltaTimeIndex >= m_DeltaTimes.Length)
        {
            m_DeltaTimeIndex = 0;
            m_CurrentDeltaTime = m_DeltaTimes.Average();
        }

        m_FrameTime.text = string.Format("{0:F2}/{1:F2} ms", 1f / m_CurrentDeltaTime, m_CurrentDeltaTime * 1000f);
        m_LastFrameDate = Time.realtimeSinceStartup;
    }
}
