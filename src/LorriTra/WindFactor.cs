/*
 * Holds an inspector-set multiplier that WindGenerator applies to generated wind magnitudes.
 */
using UnityEngine;

namespace LorriTra
{
	internal class WindFactor : MonoBehaviour
	{
		[SerializeField]
		float m_Factor;

		public float Factor { get { return m_Factor; } }
	}
}
