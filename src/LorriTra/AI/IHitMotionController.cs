/*
 * Contract for reacting to a hit, given an integer stun duration.
 */
namespace LorriTra.AI
{
public interface IHitMotionController
{
    void Hit(int stunDuration);
}
}
