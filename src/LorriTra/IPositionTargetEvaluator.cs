/*
 * Evaluates an optional position; a null result carries no position.
 */
using UnityEngine;

namespace LorriTra
{
public interface IPositionTargetEvaluator
{
    Vector3? Evaluate();
}
}
