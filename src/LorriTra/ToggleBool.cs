/*
 * Flips a serialized bool on each Toggle call and reports the new value through onToggle; the
 * inspector value is the starting state.
 */
namespace LorriTra
{
	using UnityEngine;

	public class ToggleBool : MonoBehaviour
	{
		[SerializeField]
		private bool m_State;

		public TypedUnityEvents.BoolEvent onToggle = new TypedUnityEvents.BoolEvent();

		public void Toggle()
		{
			m_State = !m_State;
			onToggle.Invoke(m_State);
		}
	}
}
