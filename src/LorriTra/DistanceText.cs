/*
 * Shows the ball's horizontal distance to the goal center in a UI Text each frame, using
 * m_DistanceFormat; both references are resolved by tag in OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
    public class DistanceText : MonoBehaviour
    {
        [Header("Injections")]
        [SerializeField, TagField]
        private string m_BallTag = string.Empty;

        [SerializeField]
        private Rigidbody m_Ball = default;

        [SerializeField, TagField]
        private string m_GoalCenterTag = string.Empty;

        [SerializeField]
        private Transform m_GoalCenter = default;


        [Header("Links")]
        [SerializeField]
        private Text m_DistanceText = default;

        [SerializeField]
        private string m_DistanceFormat = "{0:F2}";

        private void OnEnable()
        {
            m_Ball = Resolver.GetOrResolveFirstByTag(m_Ball, m_BallTag);
            m_GoalCenter = Resolver.GetOrResolveFirstByTag(m_GoalCenter, m_GoalCenterTag);
        }

        private void Update()
        {
            Vector3 diffXZ = m_Ball.position - m_GoalCenter.position;
            // Zeroing y keeps only the ground-plane distance, e.g. ball at (3,5,4) and goal at
            // (0,0,0) give 5, not about 7.07.
            diffXZ.y = 0.0f;

            float distance = diffXZ.magnitude;

            m_DistanceText.text = string.Format(m_DistanceFormat, distance);
        }
    }
}
