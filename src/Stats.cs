/*
 * Shows frames per second and milliseconds per frame, averaged over each block of ten frames
 * measured in real time.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class Stats : MonoBehaviour
{
    [SerializeField]
    private Text m_DebugText = default;

    private float[] m_DeltaTimes = new float[10];
    private float m_LastTime;
    private float m_DeltaTime;
    private int m_DeltaTimeIndex;

    private void Awake()
    {
        m_DeltaTime = Time.deltaTime;
    }

    private void Update()
    {
        float deltaTime = Time.realtimeSinceStartup - m_LastTime;
        m_LastTime = Time.realtimeSinceStartup;
        m_DeltaTimes[m_DeltaTimeIndex] = deltaTime;

        m_DeltaTimeIndex++;
        if (m_DeltaTimeIndex >= m_DeltaTimes.Length)
        {
            m_DeltaTimeIndex = 0;
            // The text refreshes only when the index wraps, e.g. ten frames averaging 0.02 s show
            // "50 (20.00 ms)".
            m_DeltaTime = m_DeltaTimes.Average();
            m_DebugText.text = string.Format("{0:F0} ({1:F2} ms)", 1f / m_DeltaTime, m_DeltaTime * 1000f);
        }
    }
}
