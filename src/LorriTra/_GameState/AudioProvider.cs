/*
 * Holds the saved mute flag. AudioPrefs marks itself dirty on every write, even when the value is
 * unchanged, so that GameState schedules a save. EmptyAudioPrefs is a shared instance that keeps
 * the flag only in memory; GameState returns it when no instance exists.
 */
namespace LorriTra._GameState
{
	using UnityEngine;

	[System.Serializable]
	public class AudioPrefs : IAudioPrefs
	{
		public AudioPrefs()
		{
            isDirty = false;
        }

		public bool muteEnabled
		{
			get { return m_MuteEnabled; }
			set { SetMute(value); }
        }

        internal bool isDirty { get; private set; }

        internal void ResetToClean()
		{
			isDirty = false;
		}

		private void SetMute(bool value)
		{
			m_MuteEnabled = value;
			isDirty = true;
		}

		private	bool m_MuteEnabled;
	}

	public class EmptyAudioPrefs : IAudioPrefs
	{
		public EmptyAudioPrefs()
		{
		}

		private static EmptyAudioPrefs s_Instance = new EmptyAudioPrefs();

		internal static IAudioPrefs Default
		{
			get { return s_Instance; }
		}

		public bool muteEnabled
		{
			get;
			set;
		}
	}
}
