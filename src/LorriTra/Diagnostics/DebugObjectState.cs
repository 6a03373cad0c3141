/*
 * Stores two inspector-editable debug flags, each defaulting to true; in Awake the component flags
 * itself with DontSaveInBuild so it is not saved into player builds.
 */
using UnityEngine;


namespace LorriTra.Diagnostics
{
	public class DebugObjectState : MonoBehaviour
	{
		[SerializeField]
		private bool m_DebugEnabled = true;

		public bool debugEnabled
		{
			get { return m_DebugEnabled; }
			set { m_DebugEnabled = value; }
		}

		[SerializeField]
		private bool m_DebugActive = true;

		public bool debugActive
		{
			get { return m_DebugActive; }
			set { m_DebugActive = value; }
		}

		private void Awake()
		{
			hideFlags = HideFlags.DontSaveInBuild;
		}
	}
}
