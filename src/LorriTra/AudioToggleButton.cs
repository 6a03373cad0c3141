/*
 * Keeps a Toggle in step with the stored mute preference. The toggle shows on when audio is not
 * muted, and flipping it writes the inverse to both the saved prefs and Audio.
 */
namespace LorriTra
{
	using LorriTra._GameState;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;

    [RequireComponent(typeof(Toggle))]
    public class AudioToggleButton : MonoBehaviour
	{
		private Toggle m_Toggle;

		private void Awake()
		{
			m_Toggle = GetComponent<Toggle>();
		}

		private void OnEnable()
		{
			// The Toggle is fetched in Awake, and if it is missing no listener is attached.
			if (m_Toggle)
			{
				m_Toggle.isOn = !GameState.audio.muteEnabled;
				m_Toggle.onValueChanged.AddListener(OnValueChanged);
			}
		}

		private void OnDisable()
		{
			if (m_Toggle)
			{
				m_Toggle.onValueChanged.RemoveListener(OnValueChanged);
			}
		}

		private void OnValueChanged(bool value)
		{
			GameState.audio.muteEnabled = !value;
			Audio.muteEnabled = !value;
		}
	}
}
