// Stand-in for Unity's Animator: keeps parameters and triggers and runs its RuntimeAnimatorController's
// states and transitions each frame (no motion is played), calling the states' StateMachineBehaviours.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Runs the controller's state machine per layer in Update. On the first frame it enters each
    /// layer's default state. On later frames it advances time, picks the first transition whose
    /// exit time and conditions pass, consumes that transition's triggers and switches state.
    /// Parameters live in hash-keyed dictionaries shared by all layers, and assigning a new
    /// controller drops the layer states so they restart.
    /// </summary>
    public class Animator : Behaviour
    {
        private class LayerState
        {
            public RuntimeAnimatorController.State State;
            public float Time;
        }

        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private RuntimeAnimatorController m_Controller;
        private LayerState[] m_LayerStates = new LayerState[0];

        public Avatar avatar;
        public float speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; m_LayerStates = new LayerState[0]; }
        }

        public int layerCount
        {
            get { return m_Controller != null ? m_Controller.layerCount : 0; }
        }

        // Stable 32-bit FNV-1a hash of the UTF-8 string.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                hash ^= b;
                hash *= 16777619;
            }
            return (int)hash;
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        /// <summary>
        /// Any id is stored here, whether or not the controller defines it, whereas Unity logs that
        /// the parameter does not exist and stores nothing.
        /// </summary>
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        /// <summary>
        /// An id never set reads 0 here without any message, whereas Unity warns about a parameter
        /// the controller does not define.
        /// </summary>
        public float GetFloat(int id) { float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }

        // Moves the parameter toward value, reaching about 63% of the way after dampTime seconds.
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }

        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            if (dampTime <= 0f)
            {
                m_Floats[id] = value;
                return;
            }
            float current = GetFloat(id);
            m_Floats[id] = current + (value - current) * (1f - (float)System.Math.Exp(-deltaTime / dampTime));
        }

        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return m_Ints.TryGetValue(id, out v) ? v : 0; }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return m_Bools.TryGetValue(id, out v) && v; }

        // A trigger stays set until a transition uses it or it is reset.
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex < 0 || layerIndex >= m_LayerStates.Length || m_LayerStates[layerIndex] == null)
            {
                return new AnimatorStateInfo();
            }
            return InfoOf(m_LayerStates[layerIndex]);
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> result = new List<T>();
            if (m_Controller != null)
            {
                foreach (StateMachineBehaviour b in m_Controller.AllBehaviours())
                {
                    T typed = b as T;
                    if (typed != null)
                    {
                        result.Add(typed);
                    }
                }
            }
            return result.ToArray();
        }

        private static AnimatorStateInfo InfoOf(LayerState layer)
        {
            RuntimeAnimatorController.State s = layer.State;
            float length = s.length > 0f ? s.length : 1f;
            return new AnimatorStateInfo(s.m_FullPathHash, s.m_ShortNameHash, StringToHash(s.tag), layer.Time / length, s.length, s.speed, s.loop);
        }

        // Each frame: enter the default states first, then advance time, take at most one transition per layer, update.
        private void Update()
        {
            if (m_Controller == null)
            {
                return;
            }
            if (m_LayerStates.Length != m_Controller.layerCount)
            {
                m_LayerStates = new LayerState[m_Controller.layerCount];
            }
            for (int layer = 0; layer < m_LayerStates.Length; ++layer)
            {
                LayerState current = m_LayerStates[layer];
                if (current == null)
                {
                    RuntimeAnimatorController.State first = m_Controller.DefaultState(layer);
                    if (first == null)
                    {
                        continue;
                    }
                    current = new LayerState();
                    m_LayerStates[layer] = current;
                    Enter(current, first, layer);
                }
                else
                {
                    current.Time += Time.deltaTime * speed * current.State.speed;
                    RuntimeAnimatorController.Transition taken = FindTransition(current);
                    if (taken != null)
                    {
                        ConsumeTriggers(taken);
                        foreach (StateMachineBehaviour b in current.State.behaviours.ToArray())
                        {
                            b.OnStateExit(this, InfoOf(current), layer);
                        }
                        // The switch is immediate, with no blend, so the old state's exit and the
                        // new state's enter run in the same frame; Unity crossfades over the
                        // transition's duration and calls the old state's exit only when that
                        // crossfade ends.
                        Enter(current, taken.to, layer);
                    }
                }
                if (this == null || !isActiveAndEnabled)
                {
                    return;
                }
                foreach (StateMachineBehaviour b in current.State.behaviours.ToArray())
                {
                    b.OnStateUpdate(this, InfoOf(current), layer);
                }
            }
        }

        // Unity rebinds a disabled animator: it starts again from the default states with fresh parameters.
        private void OnDisable()
        {
            m_LayerStates = new LayerState[0];
            m_Floats.Clear();
            m_Ints.Clear();
            m_Bools.Clear();
            m_Triggers.Clear();
        }

        private void Enter(LayerState layerState, RuntimeAnimatorController.State state, int layer)
        {
            layerState.State = state;
            layerState.Time = 0f;
            foreach (StateMachineBehaviour b in state.behaviours.ToArray())
            {
                b.OnStateEnter(this, InfoOf(layerState), layer);
            }
        }

        private RuntimeAnimatorController.Transition FindTransition(LayerState current)
        {
            float length = current.State.length > 0f ? current.State.length : 1f;
            float normalizedTime = current.Time / length;
            foreach (RuntimeAnimatorController.Transition t in m_Controller.TransitionsFrom(current.State))
            {
                if (t.exitTime >= 0f && normalizedTime < t.exitTime)
                {
                    continue;
                }
                bool pass = true;
                foreach (RuntimeAnimatorController.Condition c in t.m_Conditions)
                {
                    if (!Holds(c))
                    {
                        pass = false;
                        break;
                    }
                }
                if (pass)
                {
                    return t;
                }
            }
            return null;
        }

        private bool Holds(RuntimeAnimatorController.Condition c)
        {
            int id = c.m_ParameterHash;
            float number = m_Floats.ContainsKey(id) ? GetFloat(id) : GetInteger(id);
            switch (c.mode)
            {
                case RuntimeAnimatorController.ConditionMode.If:
                    return m_Triggers.Contains(id) || GetBool(id);
                case RuntimeAnimatorController.ConditionMode.IfNot:
                    return !m_Triggers.Contains(id) && !GetBool(id);
                case RuntimeAnimatorController.ConditionMode.Greater:
                    return number > c.threshold;
                case RuntimeAnimatorController.ConditionMode.Less:
                    return number < c.threshold;
                case RuntimeAnimatorController.ConditionMode.Equals:
                    return GetInteger(id) == (int)c.threshold;
                case RuntimeAnimatorController.ConditionMode.NotEqual:
                    return GetInteger(id) != (int)c.threshold;
            }
            return false;
        }

        private void ConsumeTriggers(RuntimeAnimatorController.Transition t)
        {
            foreach (RuntimeAnimatorController.Condition c in t.m_Conditions)
            {
                if (c.mode == RuntimeAnimatorController.ConditionMode.If)
                {
                    m_Triggers.Remove(c.m_ParameterHash);
                }
            }
        }
    }
}
