namespace LorriTra
{
	using UnityEngine.UI;

	/// <summary>
	/// Contract that exposes a Unity UI Button.
	/// </summary>
	public interface IMappingButton
    {
		Button Button { get; }
    }
}
