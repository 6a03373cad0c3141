using UnityEngine;

namespace LorriTra
{
	[RequireComponent(typeof(Rigidbody))]
	public class RigidbodyProperties : MonoBehaviour
	{
		private Rigidbody _Rigidbody;

		[SerializeField] private float _MaxAngularVelocity = 7;

		/// <summary>
		/// Applied once in Awake; later inspector changes do not reach the Rigidbody.
		/// </summary>
		private void Awake()
		{
			_Rigidbody = GetComponent<Rigidbody>();
			_Rigidbody.maxAngularVelocity = _MaxAngularVelocity;
		}
	}
}
