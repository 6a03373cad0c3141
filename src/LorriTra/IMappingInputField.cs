/*
 * Mapping that exposes a Unity UI InputField through a read-only property.
 */
namespace LorriTra
{
    public interface IMappingInputField
    {
        UnityEngine.UI.InputField InputField { get; }
    }
}
