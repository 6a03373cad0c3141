/*
 * Eases the object toward a point m_Distance from the source along the direction to the target,
 * facing that direction. OnEnable hooks the two SourceProxy links. Until both are set, Update
 * keeps easing toward the last computed pose, which starts at the origin with no rotation.
 */
using UnityEngine;

namespace LorriTra
{
	[ExecuteInEditMode]
	public class PositionOrbitBetween : MonoBehaviour
	{
		[Header("Properties")]
		[SerializeField] private float m_Distance;

		private Transform m_Transform;
		private Transform m_Target;
		private Transform m_Source;

		[Header("Sources")]
		[SerializeField] private SourceProxy m_TargetSource = new SourceProxy();
		[SerializeField] private SourceProxy m_SourceSource = new SourceProxy();
		[SerializeField] private float m_PositionDamping = 7f;
		[SerializeField] private float m_RotationDamping = 6f;

		private Vector3 m_TargetPosition = Vector3.zero;
		private Quaternion m_TargetRotation = Quaternion.identity;

		void Awake()
		{
			m_Transform = transform;
		}

		void OnEnable()
		{
			m_TargetSource.GetLink<Transform> ( (Transform link) =>
				{
					m_Target = link;
				});

			m_SourceSource.GetLink<Transform> ( (Transform link) =>
				{
					m_Source = link;
				});
		}

		void Update()
		{
			if (m_Target != null && m_Source != null)
			{
				Vector3 sub = m_Target.position - m_Source.position;
				Vector3 dir = sub.normalized;

				m_TargetPosition = m_Source.position + dir*m_Distance;
				m_TargetRotation = Quaternion.LookRotation(dir);
			}

			// The factor is deltaTime times damping: at 0.02 s and 7, the object covers 14% of the
			// remaining gap this frame, and Lerp clamps factors above 1.
			m_Transform.position = Vector3.Lerp (m_Transform.position, m_TargetPosition, Time.deltaTime*m_PositionDamping);
			m_Transform.rotation = Quaternion.Slerp (m_Transform.rotation, m_TargetRotation, Time.deltaTime*m_RotationDamping);
		}
	}
}
