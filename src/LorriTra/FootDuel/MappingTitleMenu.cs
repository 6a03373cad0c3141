/*
 * Shows the title menu's high score and toggles an animator bool for whether one exists, deferring
 * that work to the main-thread update loop. Each public setter stores its value in m_State, sets a
 * bit in m_PendingOperations and schedules ProcessPendingOperations through the inherited
 * Scheduler. The processor applies the bits and reschedules itself while any bit remains. Typed
 * high-score displays are collected in OnAfterDeserialize, and logic objects of the wrong type are
 * left out without error.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using LorriTra.Context;

namespace LorriTra.FootDuel
{
public class MappingTitleMenu : MappingBase, IMappingTitleMenu, ISerializationCallbackReceiver
{
    [SerializeField]
    [Header("Start Button")]
    Button m_ButtonStart = null;
    public Button ButtonStart { get { return m_ButtonStart; } }

    [SerializeField]
    [Header("Animator")]
    Animator m_Animator = null;
    [SerializeField]
    string m_HasHighScoreBoolPropertyName = "HasHighScore";

    #region HighScore
    /// <summary>
    /// Holds the latest requested values. Repeated calls before processing overwrite them, so only
    /// the last value is applied.
    /// </summary>
    struct _State
    {
        public int highScore;
        public bool hasHighScore;
    }
    [SerializeField]
    [Header("High Score")]
    LogicViewBaseObject[] m_HighScoreDisplays = new LogicViewBaseObject[0];
    _State m_State = new _State() { highScore = 0, hasHighScore = false };
    List<IValueDisplayLogic<int>> m_HighScoreDisplays_Typed = new List<IValueDisplayLogic<int>>();
    /// <summary>
    /// Bit flags, so several requests made before the next update are merged into one processing
    /// pass.
    /// </summary>
    [Flags]
    enum PendingOperations
    {
        None = 0,
        SetHighScore = 1,
        UpdateHighScore = 2,
        SetHasHighScore = 4
    }
    PendingOperations m_PendingOperations = PendingOperations.None;
    public void SetHighScore(int value)
    {
        m_State.highScore = value;
        m_PendingOperations |= PendingOperations.SetHighScore;
        Scheduler.ScheduleOnceNextUpdateOnMainThread(ProcessPendingOperations);
    }
    public void UpdateHighScoreDisplay()
    {
        m_PendingOperations |= PendingOperations.UpdateHighScore;
        Scheduler.ScheduleOnceNextUpdateOnMainThread(ProcessPendingOperations);
    }
    public void HasHighScore(bool value)
    {
        m_State.hasHighScore = value;
        m_PendingOperations |= PendingOperations.SetHasHighScore;
        Scheduler.ScheduleOnceNextUpdateOnMainThread(ProcessPendingOperations);
    }
    #endregion
    public void OnAfterDeserialize()
    {
        m_HighScoreDisplays_Typed.Clear();
        if (m_HighScoreDisplays != null)
        {
            for (int i = 0; i < m_HighScoreDisplays.Length; ++i)
            {
                if (m_HighScoreDisplays[i] != null)
                {
                    IValueDisplayLogic<int> valueDisplay = m_HighScoreDisplays[i].LogicObject as IValueDisplayLogic<int>;
                    if (valueDisplay != null)
                    {
                        m_HighScoreDisplays_Typed.Add(valueDisplay);
                    }
                }
            }
        }
    }

    public void OnBeforeSerialize()
    {

    }
    /// <summary>
    /// Handles the bits in a fixed order. When SetHighScore and UpdateHighScoreDisplay were both
    /// requested, the values are written before the displays refresh. Each XOR runs only after its
    /// bit was seen as set, so it always clears that bit.
    /// </summary>
    private void ProcessPendingOperations()
    {
        if ((m_PendingOperations & PendingOperations.SetHighScore) != 0)
        {
            m_PendingOperations ^= PendingOperations.SetHighScore;
            ProcessSetHighScore();
        }
        if ((m_PendingOperations & PendingOperations.UpdateHighScore) != 0)
        {
            m_PendingOperations ^= PendingOperations.UpdateHighScore;
            ProcessUpdateHighscoreDisplays();
        }
        // This bit stays pending until the animator exists and is active and enabled, so an early
        // HasHighScore call is applied once the animator becomes usable.
        if ((m_PendingOperations & PendingOperations.SetHasHighScore) != 0)
        {
            if (m_Animator != null && m_Animator.isActiveAndEnabled)
            {
                m_PendingOperations ^= PendingOperations.SetHasHighScore;
                // An empty property name still clears the bit, just without setting anything.
                if (!string.IsNullOrEmpty(m_HasHighScoreBoolPropertyName))
                {
                    m_Animator.SetBool(m_HasHighScoreBoolPropertyName, m_State.hasHighScore);
                }
            }
        }
        // Any bit left, such as the animator flag still waiting, triggers another pass next
        // update; with no usable animator this repeats every update.
        if (m_PendingOperations != PendingOperations.None)
        {
            Scheduler.ScheduleOnceNextUpdateOnMainThread(ProcessPendingOperations);
        }
    }
    /// <summary>
    /// Writes the stored high score into each typed display without refreshing;
    /// ProcessUpdateHighscoreDisplays does the refresh.
    /// </summary>
    void ProcessSetHighScore()
    {
        if (m_HighScoreDisplays_Typed != null)
        {
            for (int i = 0; i < m_HighScoreDisplays_Typed.Count; ++i)
            {
                m_HighScoreDisplays_Typed[i].value = m_State.highScore;
            }
        }
    }
    void ProcessUpdateHighscoreDisplays()
    {
        if (m_HighScoreDisplays_Typed != null)
        {
            for (int i = 0; i < m_HighScoreDisplays_Typed.Count; ++i)
            {
                m_HighScoreDisplays_Typed[i].UpdateDisplay();
            }
        }
    }
}
}
