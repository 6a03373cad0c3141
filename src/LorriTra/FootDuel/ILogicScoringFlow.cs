/*
 * Scoring-flow logic that begins with StartFlow and can be disposed.
 */
using System;

namespace LorriTra.FootDuel
{

public interface ILogicScoringFlow : ILogic, IDisposable
{
    void StartFlow();
}
}
