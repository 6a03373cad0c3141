/*
 * Relays Unity's OnCollisionEnter callback as two inspector events: first the Collision itself,
 * then the tag of the other GameObject.
 */
namespace LorriTra
{
	using UnityEngine;

	public class CollisionDetector : MonoBehaviour
	{
		#region Public Properties

		public TypedUnityEvents.CollisionEvent	onCollisionEnter;
		public TypedUnityEvents.StringEvent		onCollisionTagEnter;

		#endregion

		#region Public Methods

		private void OnCollisionEnter(Collision collision)
		{
			onCollisionEnter.Invoke(collision);
			onCollisionTagEnter.Invoke(collision.gameObject.tag);
		}

		#endregion
	}
}
