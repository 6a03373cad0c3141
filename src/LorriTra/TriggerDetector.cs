/*
 * Relays Unity trigger enter and exit to general collider events, then to each tag entry whose tag
 * matches the collider's own tag or its attached Rigidbody's tag.
 */
namespace LorriTra
{
	using System;
	using System.Linq;
	using UnityEngine;

	public class TriggerDetector : MonoBehaviour
	{
		[Header("Tag Properties")]
		[SerializeField]
		private TagEvent[] m_TagEvents = new TagEvent[0];

		[Header("Events")]
		public TypedUnityEvents.ColliderEvent onTriggerEnter;
		public TypedUnityEvents.ColliderEvent onTriggerExit;

		private void OnTriggerEnter(Collider other)
		{
			onTriggerEnter.Invoke(other);
			// The general event fires first; every entry matching either tag then fires, so
			// duplicate tags each fire, and an entry matching both fires once.
			foreach (TagEvent t in m_TagEvents.Where(t => (t.tag == other.tag || (other.attachedRigidbody != null && t.tag == other.attachedRigidbody.tag))))
			{
				t.onTagTriggerEnter.Invoke(other);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			onTriggerExit.Invoke(other);
			foreach (TagEvent t in m_TagEvents.Where(t => (t.tag == other.tag || (other.attachedRigidbody != null && t.tag == other.attachedRigidbody.tag))))
			{
				t.onTagTriggerExit.Invoke(other);
			}
		}

		[Serializable]
		private class TagEvent
		{
			public string tag;

			public TypedUnityEvents.ColliderEvent onTagTriggerEnter;
			public TypedUnityEvents.ColliderEvent onTagTriggerExit;
		}
	}
}
