/*
 * Exposes a current time and a delta time, both as floats.
 */
namespace LorriTra._Clock
{
    public interface IClock
    {
        float time { get; }
        float deltaTime { get; }
    }
}
