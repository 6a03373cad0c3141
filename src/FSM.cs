/*
 * A finite state machine over an enum, driven by reflection. Once per closed generic type, the
 * static constructor maps each enum name plus Start, Update or End to the instance method of TFSM
 * with that exact name. Setting currentState only records a pending state. The next Update runs
 * the old state's End and the new state's Start, swaps the cached update method, raises onStateEnd
 * and onStateStart, and then runs the current update method. Awake should run before Start and
 * Update, so that the initial state is not treated as a change.
 */
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[Serializable]
public class FSM<TFSM, TStateType> : IUpdateable, IAwakeable, IStartable
{
    [Serializable]
    public class StateEvent : UnityEvent<TStateType> { }

    private MethodInfo m_UpdateMethod = null;

    /// <summary>
    /// Used only to test two enum values for equality in Update.
    /// </summary>
    private static Comparer<TStateType> Comparer = Comparer<TStateType>.Default;
    /// <summary>
    /// These tables are static per closed generic type, so they are filled once and shared by every
    /// instance with the same TFSM and TStateType.
    /// </summary>
    private static Dictionary<TStateType, MethodInfo> s_StateStartActions = new Dictionary<TStateType, MethodInfo>();
    private static Dictionary<TStateType, MethodInfo> s_StateUpdateActions = new Dictionary<TStateType, MethodInfo>();
    private static Dictionary<TStateType, MethodInfo> s_StateEndActions = new Dictionary<TStateType, MethodInfo>();

    static FSM()
    {
        Type fsmType = typeof(TFSM);
        Type stateType = typeof(TStateType);

        // A non-enum state type makes the static constructor throw, which surfaces as a
        // TypeInitializationException on first use of the type.
        if (!stateType.IsEnum)
        {
            throw new UnityEngine.UnityException("FSM work with enum types only");
        }

        string[] stateNames = Enum.GetNames(stateType);

        Dictionary<string, TStateType> startNames = new Dictionary<string, TStateType>();
        foreach (string stateName in stateNames)
        {
            startNames.Add(stateName + "Start", (TStateType)Enum.Parse(stateType, stateName));
        }

        Dictionary<string, TStateType> updateNames = new Dictionary<string, TStateType>();
        foreach (string stateName in stateNames)
        {
            updateNames.Add(stateName + "Update", (TStateType)Enum.Parse(stateType, stateName));
        }

        Dictionary<string, TStateType> endNames = new Dictionary<string, TStateType>();
        foreach (string stateName in stateNames)
        {
            endNames.Add(stateName + "End", (TStateType)Enum.Parse(stateType, stateName));
        }

        // Both public and non-public instance methods are searched. Methods whose names match no
        // pattern are ignored, and a state with no matching method simply has no action for that
        // phase.
        MethodInfo[] allMethods = fsmType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        foreach (MethodInfo method in allMethods)
        {
            TStateType eventValue;

            if (startNames.TryGetValue(method.Name, out eventValue))
                s_StateStartActions.Add(eventValue, method);

            if (updateNames.TryGetValue(method.Name, out eventValue))
                s_StateUpdateActions.Add(eventValue, method);

            if (endNames.TryGetValue(method.Name, out eventValue))
                s_StateEndActions.Add(eventValue, method);
        }
    }

    public StateEvent onStateStart = new StateEvent();
    public StateEvent onStateEnd = new StateEvent();

    /// <summary>
    /// The state whose actions last ran; it trails m_PendingState until Update applies a change.
    /// </summary>
    private TStateType m_CurrentState = default(TStateType);
    /// <summary>
    /// The requested state. It is serialized, so the initial state can be set in the Inspector.
    /// </summary>
    [UnityEngine.SerializeField] private TStateType m_PendingState = default(TStateType);
    /// <summary>
    /// Reading gives the pending state, even before its Start has run. Several sets before one
    /// Update collapse into a single transition to the last value.
    /// </summary>
    public TStateType currentState
    {
        get => m_PendingState;
        set => m_PendingState = value;
    }

    public void Awake()
    {
        // Aligns the two states so the first Update sees no change; Start then runs the initial
        // state's start action itself.
        m_CurrentState = m_PendingState;
    }

    public void Start()
    {
        MethodInfo action;
        // Enters the initial state: its start action runs and its update method is set.
        if (s_StateStartActions.TryGetValue(m_PendingState, out action)) action.Invoke(this, null);
        s_StateUpdateActions.TryGetValue(m_PendingState, out m_UpdateMethod);
    }

    public void Update()
    {
        //changed state
        if (Comparer.Compare(m_PendingState, m_CurrentState) != 0)
        {
            MethodInfo action;

            // exit from current state
            if (s_StateEndActions.TryGetValue(m_CurrentState, out action)) action.Invoke(this, null);
            // enter requested state
            if (s_StateStartActions.TryGetValue(m_PendingState, out action)) action.Invoke(this, null);

            // A state without an Update method clears the cache, so the previous state's update
            // stops running.
            if (s_StateUpdateActions.TryGetValue(m_PendingState, out action))
                m_UpdateMethod = action;
            else
                m_UpdateMethod = null;

            // The events fire after the End and Start actions, while m_CurrentState still holds
            // the old state; it is overwritten last.
            onStateEnd.Invoke(m_CurrentState);
            onStateStart.Invoke(m_PendingState);

            m_CurrentState = m_PendingState;
        }

        // Runs on every call, including the frame of a transition, right after the new state's
        // Start. Invoke targets this object, so it must be a TFSM for the call to succeed.
        if (m_UpdateMethod != null)
            m_UpdateMethod.Invoke(this, null);
    }

}
