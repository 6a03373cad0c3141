/*
 * Contract for moving to a target at a patrol velocity, with stop, resume and remaining distance.
 */
using UnityEngine;

namespace LorriTra.AI
{
public interface IPatrolMotionController
{
    Vector3? LookAtTarget { get; set; }
    float RemainingDistance { get; }
    void GoTo(Vector3 target, float patrolVelocity);
    void StopPatrol();
    void ResumePatrol();
}
}
