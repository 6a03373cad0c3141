/*
 * Keeps the object facing a target, filled on enable through Resolver.GetOrResolveFirstByTag with
 * the configured tag, then adds a fixed local rotation offset. LateUpdate runs after every Update,
 * so it aims where the target ended up this frame.
 */
using UnityEngine;

namespace LorriTra
{
    public class OrientationFollower : MonoBehaviour
    {
		[SerializeField] private Transform m_TargetTransform;

        [Header("Injection")]
        [SerializeField, TagField]
        private string m_TargetTransformTag = string.Empty;

        [Header("Configurations")]
        [SerializeField] private Vector3 m_RotationEulerOffset = Vector3.zero;

        private void OnEnable()
        {
			m_TargetTransform = Resolver.GetOrResolveFirstByTag<Transform>(m_TargetTransform, m_TargetTransformTag);
        }

		private void LateUpdate()
		{
			transform.LookAt (m_TargetTransform);
			transform.Rotate (m_RotationEulerOffset);
		}

    }
}
