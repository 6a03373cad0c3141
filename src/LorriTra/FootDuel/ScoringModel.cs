/*
 * Serializable score records: a best and last score summary, and per-session rounds whose region
 * name and three barycentric floats match the inputs of IMappingScoringDisplay.AddBallPosition.
 */
using System;
using System.Collections.Generic;

namespace LorriTra.FootDuel
{

[Serializable]
public struct ScoringModel
{
    public int highScore;
    public int lastScore;
    public bool isLastScoreTheHighScore;
}

[Serializable]
public struct ScoringSessionModel
{
    public List<_Round> rounds;

    [Serializable]
    public struct _Round
    {
        public string hitZone;
        public int score;
        public string ballBarycentricRegionName;
        public float ballBarycentricX, ballBarycentricY, ballBarycentricZ;
    }
}
}
