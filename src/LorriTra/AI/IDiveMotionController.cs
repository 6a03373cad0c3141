/*
 * Contract for a controller that dives by side and height and reports its position.
 */
using UnityEngine;

namespace LorriTra.AI
{
public interface IDiveMotionController
{
    bool IsDiving { get; }
    Vector3? LookAtTarget { get; set; }
    Vector3 Position { get; }
    void Dive(float side, float height);
}
}
