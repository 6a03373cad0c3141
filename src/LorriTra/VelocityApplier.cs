/*
 * On each physics step, nudges every target rigidbody by the configured velocity, scaled by the
 * step length and an altitude curve. The effect is a mass-independent acceleration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra
{
	public class VelocityApplier : MonoBehaviour
	{
		[Header("Targets")]
		[SerializeField]
		List<Rigidbody> m_Targets = new List<Rigidbody>();

		[Header("Velocity")]
		[SerializeField]
		Vector3 m_Velocity;

		[SerializeField]
		[Tooltip("(X) Altitude (m) -> \n(Y) Velocity Multiplier ()")]
		CurveData m_Altitude2Factor;

		public IList<Rigidbody> targets { get { return m_Targets; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public CurveData altitude2Factor { get { return m_Altitude2Factor; } set { m_Altitude2Factor = value; } }

		void FixedUpdate()
		{
			foreach ( Rigidbody target in targets )
			{
				// For example, velocity (2,0,0), a step of 0.02 and a factor of 1 add 0.04 m/s per
				// step, which is 2 m/s² overall.
				target.AddForce ( velocity * Time.fixedDeltaTime * altitude2Factor.Evaluate ( target.position.y ) , ForceMode.VelocityChange);
			}
		}
	}
}
