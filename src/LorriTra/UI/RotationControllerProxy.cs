/*
 * Forwards the two flags and the rotation commands to a RotationController that m_Source hands to
 * OnLinked. The flags are kept locally and pushed to the controller when the link arrives, so
 * values set before linking still apply, while commands issued with no link are dropped.
 */
using UnityEngine;
using UnityEngine.Events;
using LorriTra.Gameplay;

namespace LorriTra.UI
{
	public class RotationControllerProxy : MonoBehaviour
	{
		[SerializeField, Header("Injections")]
		private SourceProxy m_Source = new SourceProxy();

		[SerializeField, Header("API")]
		private bool m_Interactable = true;
		[SerializeField]
		private bool m_AutoRotationEnabled = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; if (m_Link != null) { m_Link.interactable = value; } } }
		public bool autoRotationEnabled { get { return m_AutoRotationEnabled; } set { m_AutoRotationEnabled = value; if (m_Link != null) { m_Link.autoRotationEnabled = value; } } }

		private RotationController m_Link;

		public void ResetRotation() { if (m_Link != null) { m_Link.ResetRotation(); } }
		public void SetFocusTarget(Transform focusTarget) { if (m_Link != null) { m_Link.SetFocusTarget(focusTarget); } }
		public void RemoveFocusTarget() { if (m_Link != null) { m_Link.RemoveFocusTarget(); } }

		private void OnEnable()
		{
			m_Source.GetLink<RotationController>(OnLinked);
		}

		/// <summary>
		/// A null link clears the reference, so later commands are ignored until another link
		/// arrives.
		/// </summary>
		private void OnLinked(RotationController link)
		{
			m_Link = link;
			if (m_Link != null) {
				m_Link.interactable = m_Interactable;
				m_Link.autoRotationEnabled = m_AutoRotationEnabled;
			}
		}
	}
}
