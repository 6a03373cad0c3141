/*
 * Contract for starting named idle stances, optionally with a duration, and stopping them.
 */
using UnityEngine;

namespace LorriTra.AI
{
public interface IIdleMotionController
{
    bool IsIdleStanceRunning { get; }
    void StartIdleStance(string idleStance);
    void StartIdleStance(int idleDuration, string idleStance);
    void StopIdle();
}
}
