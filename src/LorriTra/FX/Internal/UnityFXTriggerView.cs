/*
 * Unity component around a UnityFXTrigger: copies the serialized effect id and rotation flag into
 * it after each deserialization, feeds it this object's rotation every frame, and forwards
 * trigger-enter events.
 */
using LorriTra.Context;
using UnityEngine;


namespace LorriTra.FX.Internal
{
	public class UnityFXTriggerView : ContextInjectionBase<UnityFXTrigger>, ISerializationCallbackReceiver
	{
		[Header("Properties")]
		[SerializeField]
		private string m_FXID = default(string);

		[SerializeField]
		private bool m_UseOtherRotation = default(bool);

		public void OnAfterDeserialize()
		{
			m_Instance.FXID = m_FXID;
			m_Instance.UseOtherRotation = m_UseOtherRotation;
		}

		public void OnBeforeSerialize()
		{
		}

		public void Update()
		{
			m_Instance.FXRotation = transform.rotation;
		}

		private void OnTriggerEnter(Collider other)
		{
			m_Instance.OnTriggerEnter(other);
		}
	}
}
