/*
 * View-side contract for the results screen: score and high-score displays, per-zone hit
 * percentages, queued ball positions to animate, a skip button and a new-record flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra.FootDuel
{

public interface IMappingScoringDisplay
{
    Button SkipButton { get; }
    IValueDisplayLogic<int>[] ScoreDisplays { get; }
    IValueDisplayLogic<int>[] HighScoreDisplays { get; }

    void SetHitZoneStatistic(string zone, float percent);
    void UpdateStatisticsDisplays();

    void AddBallPosition(string regionName, Vector3 coordinates);
    void AnimateBallPositions();

    void SetUseFastBallDelay();

    void SetIsLastScoreTheHighScore(bool value);
}
}
