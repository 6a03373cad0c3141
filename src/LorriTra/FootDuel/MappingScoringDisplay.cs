/*
 * Drives the results screen's UI. It writes per-zone hit percentages into float value displays,
 * exposes the score and high-score int displays, and flips an animator bool for a new record. It
 * also replays queued ball positions as prefab instances placed by barycentric weights over
 * three-corner regions. After Unity deserializes the object, the serialized display arrays and
 * region array are turned into typed lists and a name-keyed dictionary, and m_IsDeserialized is
 * set. AnimateBallPositions waits for that flag before starting its coroutine, which walks the
 * positions queued by AddBallPosition in order, including any added while it runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LorriTra.Context;

namespace LorriTra.FootDuel
{

public class MappingScoringDisplay : MappingBase, IMappingScoringDisplay, ISerializationCallbackReceiver
{

    [SerializeField]
    LogicViewBaseObject[] m_ScoreDisplays = new LogicViewBaseObject[0];
    /// <summary>
    /// Typed view of m_ScoreDisplays, rebuilt on each deserialization; null array entries are left
    /// out.
    /// </summary>
    List<IValueDisplayLogic<int>> m_ScoreDisplays_Typed = new List<IValueDisplayLogic<int>>();

    [SerializeField]
    LogicViewBaseObject[] m_HighScoreDisplays = new LogicViewBaseObject[0];
    List<IValueDisplayLogic<int>> m_HighScoreDisplays_Typed = new List<IValueDisplayLogic<int>>();

    [SerializeField]
    _HitZoneStatistics[] m_ZoneValues = new _HitZoneStatistics[0];

    [SerializeField]
    Button m_SkipButton = null;
    public Button SkipButton { get { return m_SkipButton; } }

    [SerializeField]
    [Header("Barycentric positions")]
    _BarycentricRegion[] m_Regions = new _BarycentricRegion[0];
    /// <summary>
    /// Region lookup by name, built from m_Regions in OnAfterDeserialize. With duplicate names the
    /// later array entry wins, because the indexer overwrites.
    /// </summary>
    Dictionary<string, _BarycentricRegion> m_Regions_Typed = new Dictionary<string, _BarycentricRegion>();

    [SerializeField]
    RectTransform m_BallPrefab = null;

    /// <summary>
    /// Cap on the balls the coroutine keeps alive. Once the count goes past it, the oldest ball is
    /// destroyed: with 10, the eleventh ball removes the first, leaving 10.
    /// </summary>
    [SerializeField]
    int m_MaxBallCount = 10;

    /// <summary>
    /// Delays between balls in milliseconds. The coroutine multiplies by 0.001 for WaitForSeconds,
    /// so 300 waits 0.3 s and 100 waits 0.1 s.
    /// </summary>
    [SerializeField]
    int m_BallDefaultDelay = 300;

    [SerializeField]
    int m_BallFastDelay = 100;

    [SerializeField]
    [Header("Animator")]
    Animator m_Animator = null;

    [SerializeField]
    string m_IsLastScoreTheHighScore_BoolPropertyName = "IsNewRecord";

    /// <summary>
    /// Filled by AddBallPosition and read in insertion order by AnimateBall_Routine. It is not
    /// cleared here, so a second animation replays every position added so far.
    /// </summary>
    List<_BallPositions> m_BallPositions = new List<_BallPositions>();
    struct _BallPositions
    {
        public string regionName;
        public Vector3 coordinates;
    }

    /// <summary>
    /// Set only by OnAfterDeserialize; AnimateBallPositions keeps deferring itself until it is
    /// true.
    /// </summary>
    bool m_IsDeserialized = false;
    /// <summary>
    /// Never reset here once SetUseFastBallDelay sets it.
    /// </summary>
    bool m_UseFastBallDelay = false;

    /// <summary>
    /// ToArray returns a fresh array on each call, so callers cannot change the list, though the
    /// display objects inside are shared.
    /// </summary>
    public IValueDisplayLogic<int>[] ScoreDisplays { get { return m_ScoreDisplays_Typed.ToArray(); } }
    public IValueDisplayLogic<int>[] HighScoreDisplays { get { return m_HighScoreDisplays_Typed.ToArray(); } }

    public void SetUseFastBallDelay() { m_UseFastBallDelay = true; }

    /// <summary>
    /// Refreshes every float display in every zone with the value it already holds. Null zone
    /// lists, null entries and non-float logic objects are skipped.
    /// </summary>
    public void UpdateStatisticsDisplays()
    {
        if (m_ZoneValues != null)
        {
            for (int i = 0; i < m_ZoneValues.Length; ++i)
            {
                if (m_ZoneValues[i].zoneValue != null)
                {
                    for (int j = 0; j < m_ZoneValues[i].zoneValue.Count; ++j)
                    {
                        if (m_ZoneValues[i].zoneValue[j] != null)
                        {
                            IValueDisplayLogic<float> displayLogic = m_ZoneValues[i].zoneValue[j].LogicObject as IValueDisplayLogic<float>;
                            if (displayLogic != null)
                            {
                                displayLogic.UpdateDisplay();
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Writes percent into each float display of the first zone whose name equals zone, then
    /// refreshes it; an unknown zone changes nothing.
    /// </summary>
    public void SetHitZoneStatistic(string zone, float percent)
    {
        if (m_ZoneValues != null)
        {
            for (int j = 0; j < m_ZoneValues.Length; ++j)
            {
                if (m_ZoneValues[j].zoneName == zone)
                {
                    if (m_ZoneValues[j].zoneValue != null)
                    {
                        for (int i = 0; i < m_ZoneValues[j].zoneValue.Count; ++i)
                        {
                            if (m_ZoneValues[j].zoneValue[i] != null)
                            {
                                IValueDisplayLogic<float> displayLogic = m_ZoneValues[j].zoneValue[i].LogicObject as IValueDisplayLogic<float>;
                                if (displayLogic != null)
                                {
                                    displayLogic.value = percent;
                                    displayLogic.UpdateDisplay();
                                }
                            }
                        }
                    }
                    // Stops at the first match, so a second zone with the same name is never
                    // updated.
                    break;
                }
            }

        }
    }
    /// <summary>
    /// Applies only when the animator is present, active and enabled and a property name is set.
    /// Otherwise the value is dropped rather than kept for later.
    /// </summary>
    public void SetIsLastScoreTheHighScore(bool value)
    {
        if (m_Animator != null && m_Animator.isActiveAndEnabled && !string.IsNullOrEmpty(m_IsLastScoreTheHighScore_BoolPropertyName))
        {
            m_Animator.SetBool(m_IsLastScoreTheHighScore_BoolPropertyName, value);
        }
    }

    /// <summary>
    /// Before deserialization the call reschedules itself for the next main-thread update,
    /// repeating until m_IsDeserialized is true. After that it starts AnimateBall_Routine through
    /// the scheduler. If no scheduler resolves, nothing happens.
    /// </summary>
    public void AnimateBallPositions()
    {
        if (!m_IsDeserialized)
        {
            var scheduler = ContextService.Default.ResolveFirst<ISchedulerService>();
            if (scheduler != null)
            {
                scheduler.ScheduleOnceNextUpdateOnMainThread(AnimateBallPositions);
            }
        }
        else
        {
            var scheduler = ContextService.Default.ResolveFirst<ISchedulerService>();
            if (scheduler != null)
            {
                scheduler.StartCoroutine(AnimateBall_Routine());
            }
        }
    }
    /// <summary>
    /// Places one ball per queued position, waiting between each so the balls appear one by one.
    /// </summary>
    IEnumerator AnimateBall_Routine()
    {
        // Unity's overloaded this != null check is false once the component has been destroyed.
        if (this != null && m_BallPrefab != null && m_Regions_Typed != null)
        {
            var balls = new List<RectTransform>();
            for (int iPosition = 0; iPosition < m_BallPositions.Count; ++iPosition)
            {
                _BallPositions ballPosition = m_BallPositions[iPosition];
                // Positions with an empty or unknown region name are skipped without any delay.
                if (!string.IsNullOrEmpty(ballPosition.regionName) && m_Regions_Typed.ContainsKey(ballPosition.regionName))
                {
                    _BarycentricRegion barycentricRegion = m_Regions_Typed[ballPosition.regionName];
                    // A region missing any corner is also skipped without a delay.
                    if (barycentricRegion.A != null && barycentricRegion.B != null && barycentricRegion.C != null)
                    {
                        RectTransform ball = GameObject.Instantiate(m_BallPrefab);
                        ball.anchorMin = Vector2.one * 0.5f;
                        ball.anchorMax = Vector2.one * 0.5f;
                        // The anchors are centred first, then the ball is parented under corner
                        // A's parent so it shares the corners' UI hierarchy.
                        ball.SetParent(barycentricRegion.A.parent);
                        // Weighted sum of the corner world positions: (1,0,0) puts the ball on A,
                        // and (0.5,0.5,0) puts it halfway between A and B. The weights are not
                        // normalized, so coordinates that don't sum to 1 also scale the result
                        // relative to the world origin.
                        Vector3 position =
                            barycentricRegion.A.position * ballPosition.coordinates.x +
                            barycentricRegion.B.position * ballPosition.coordinates.y +
                            barycentricRegion.C.position * ballPosition.coordinates.z;
                        ball.position = position;
                        balls.Add(ball);
                        // A cap of 0 destroys each new ball right after it is placed.
                        if (balls.Count > m_MaxBallCount)
                        {
                            RectTransform firstBall = balls[0];
                            balls.RemoveAt(0);
                            GameObject.Destroy(firstBall.gameObject);
                        }
                        // The delay flag is read at every wait, so calling SetUseFastBallDelay
                        // mid-animation speeds up the remaining balls.
                        yield return new WaitForSeconds(!m_UseFastBallDelay ? m_BallDefaultDelay * 0.001f : m_BallFastDelay * 0.001f);
                        // Ends the loop if the component was destroyed during the wait.
                        if (this == null) break;
                    }
                }
            }
        }
    }

    public void AddBallPosition(string regionName, Vector3 coordinates)
    {
        m_BallPositions.Add(new _BallPositions() { regionName = regionName, coordinates = coordinates });
    }

    /// <summary>
    /// Runs after every deserialization, so the typed lists and dictionary are cleared before
    /// refilling to avoid duplicates.
    /// </summary>
    public void OnAfterDeserialize()
    {
        m_IsDeserialized = true;
        m_ScoreDisplays_Typed.Clear();
        for (int i = 0; i < m_ScoreDisplays.Length; ++i)
        {
            if (m_ScoreDisplays[i] != null)
            {
                // A direct cast: a logic object that is not an IValueDisplayLogic<int> throws
                // here, unlike the as-casts used for the zone displays.
                m_ScoreDisplays_Typed.Add((IValueDisplayLogic<int>)m_ScoreDisplays[i].LogicObject);
            }
        }
        m_HighScoreDisplays_Typed.Clear();
        for (int i = 0; i < m_HighScoreDisplays.Length; ++i)
        {
            if (m_HighScoreDisplays[i] != null)
            {
                m_HighScoreDisplays_Typed.Add((IValueDisplayLogic<int>)m_HighScoreDisplays[i].LogicObject);
            }
        }

        m_Regions_Typed.Clear();
        if (m_Regions != null)
        {
            for (int i = 0; i < m_Regions.Length; ++i)
            {
                m_Regions_Typed[m_Regions[i].name] = m_Regions[i];
            }
        }
    }

    public void OnBeforeSerialize()
    {

    }
    [Serializable]
    struct _HitZoneStatistics
    {
        public string zoneName;
        public List<LogicViewBaseObject> zoneValue;
    }
    /// <summary>
    /// Three UI corners, plus the name that AddBallPosition's regionName is matched against.
    /// </summary>
    [Serializable]
    struct _BarycentricRegion
    {
        public string name;
        public RectTransform A;
        public RectTransform B;
        public RectTransform C;
    }
}
}
