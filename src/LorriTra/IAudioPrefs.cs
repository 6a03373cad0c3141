/*
 * Contract for a mute preference that can be read and written.
 */
namespace LorriTra
{
	public interface IAudioPrefs
	{
		bool muteEnabled { get; set; }
	}
}
