/*
 * Switches between hierarchical screens named by dot-separated paths, tracking the current one in
 * m_LastScreen. Leaving fires onOut for each screen below the common ancestor, deepest first, then
 * onIn for each newly entered level, shallowest first.
 */
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.Events;

namespace LorriTra.UI
{
	public class UIScreenController : MonoBehaviour
	{
		[Serializable]
		private class ScreenConfiguration
		{
			public string name;
			public UnityEvent onIn = new UnityEvent();
			public UnityEvent onOut = new UnityEvent();
		}
		[SerializeField, Header("Screens")]
		private ScreenConfiguration[] m_Screens = new ScreenConfiguration[0];
		private string m_LastScreen = string.Empty;

		public void DisplayScreen(string screenName)
		{
			// Asking for the current screen fires nothing.
			if (m_LastScreen == screenName) { return; }
			// Unload screen until common parent
			var screenPath = m_LastScreen.Split('.');
			var newScreenPath = screenName.Split('.');
			int indexCommonParent = -1;
			for (int i = 0; i < screenPath.Length && i < newScreenPath.Length; ++i)
			{
				if (screenPath[i] != newScreenPath[i]) { break; }
				indexCommonParent = i;
			}
			// Example: from Menu.Options.Audio to Menu.Play the common index is 0, so onOut fires
			// for Menu.Options.Audio then Menu.Options, and onIn for Menu.Play.
			for (int i = screenPath.Length - 1; i > indexCommonParent; --i)
			{
				var thisScreenName = string.Join(".", screenPath.Take(i + 1).ToArray());
				// Path levels with no configured screen are skipped; among duplicate names only
				// the first match fires.
				var screen = m_Screens.FirstOrDefault(s => s.name == thisScreenName);
				if (screen != null) { screen.onOut.Invoke(); }
			}
			for (int i = indexCommonParent + 1; i < newScreenPath.Length; ++i)
			{
				var thisScreenName = string.Join(".", newScreenPath.Take(i + 1).ToArray());
				var screen = m_Screens.FirstOrDefault(s => s.name == thisScreenName);
				if (screen != null) { screen.onIn.Invoke(); }
			}
			m_LastScreen = screenName;
		}
	}
}
