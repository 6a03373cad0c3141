/*
 * Exposes a settable target frame rate for the display as an integer.
 */
namespace LorriTra._OS
{
    public interface IDisplay
    {
        int TargetFrameRate { get; set; }
    }
}
