/*
 * When OnCollision is called, reads the other object's Metadata and invokes every configured event
 * whose tag appears in its tags. One collision can therefore fire several events, and objects
 * without Metadata fire none.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
	public class BallCollisionFX : MonoBehaviour
	{
		[System.Serializable]
		class CollisionEvent
		{
			public string m_EventTag;
			public UnityEvent onCollisionEvent;
		}

		[SerializeField]
		List<CollisionEvent> m_EventList = new List<CollisionEvent>();

		public void OnCollision(Collision collision)
		{
			var meta = collision.gameObject.GetComponent<Metadata> ();
			if(meta != null)
			{
				foreach ( var item in m_EventList )
				{
					if(System.Array.IndexOf(meta.tags , item.m_EventTag) != -1)
					{
						item.onCollisionEvent.Invoke();
					}
				}
			}
		}
	}
}
