// Stand-in for Unity's RuntimeAnimatorController: the state machine an Animator runs. Unity builds it in the
// editor; here the host builds it in code: states per layer (the first added is the default) and
// transitions with conditions on the animator's parameters and an optional exit time.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds states in per-layer lists and transitions either on their source state or in one
    /// any-state list. Animator asks it for a layer's default state, the transitions to test in
    /// order, and every behaviour.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public enum ConditionMode
        {
            If = 1,
            IfNot = 2,
            Greater = 3,
            Less = 4,
            Equals = 6,
            NotEqual = 7
        }

        public class State
        {
            internal readonly int m_Layer;
            internal readonly int m_FullPathHash;
            internal readonly int m_ShortNameHash;
            internal readonly List<Transition> m_Transitions = new List<Transition>();

            public readonly string fullPath;
            public string tag = string.Empty;
            // Seconds for one pass of the state's motion.
            public float length = 1f;
            public bool loop = true;
            public float speed = 1f;
            public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

            internal State(string fullPath, int layer)
            {
                this.fullPath = fullPath;
                m_Layer = layer;
                m_FullPathHash = Animator.StringToHash(fullPath);
                int dot = fullPath.LastIndexOf('.');
                m_ShortNameHash = Animator.StringToHash(dot >= 0 ? fullPath.Substring(dot + 1) : fullPath);
            }
        }

        public class Condition
        {
            public ConditionMode mode;
            public float threshold;
            public string parameter;
            internal int m_ParameterHash;
        }

        public class Transition
        {
            internal readonly List<Condition> m_Conditions = new List<Condition>();

            // null for a transition from any state.
            public readonly State from;
            public readonly State to;
            // Normalized time the source state must reach first; negative for none.
            public float exitTime = -1f;

            internal Transition(State from, State to)
            {
                this.from = from;
                this.to = to;
            }

            public Transition AddCondition(ConditionMode mode, float threshold, string parameter)
            {
                Condition c = new Condition();
                c.mode = mode;
                c.threshold = threshold;
                c.parameter = parameter;
                c.m_ParameterHash = Animator.StringToHash(parameter);
                m_Conditions.Add(c);
                return this;
            }
        }

        private readonly List<List<State>> m_Layers = new List<List<State>>();
        private readonly List<Transition> m_AnyStateTransitions = new List<Transition>();

        public int layerCount
        {
            get { return m_Layers.Count; }
        }

        public State AddState(string fullPath, int layer = 0)
        {
            while (m_Layers.Count <= layer)
            {
                m_Layers.Add(new List<State>());
            }
            State state = new State(fullPath, layer);
            m_Layers[layer].Add(state);
            return state;
        }

        public Transition AddTransition(State from, State to)
        {
            Transition t = new Transition(from, to);
            from.m_Transitions.Add(t);
            return t;
        }

        public Transition AddAnyStateTransition(State to)
        {
            Transition t = new Transition(null, to);
            m_AnyStateTransitions.Add(t);
            return t;
        }

        internal State DefaultState(int layer)
        {
            return layer < m_Layers.Count && m_Layers[layer].Count > 0 ? m_Layers[layer][0] : null;
        }

        // Any-state transitions of the layer first, then the state's own, in the order added.
        internal IEnumerable<Transition> TransitionsFrom(State state)
        {
            foreach (Transition t in m_AnyStateTransitions)
            {
                // Skipping an any-state transition into the current state matches Unity only when
                // canTransitionToSelf is off; by default Unity lets such a transition fire again
                // and restart the state.
                if (t.to.m_Layer == state.m_Layer && t.to != state)
                {
                    yield return t;
                }
            }
            foreach (Transition t in state.m_Transitions)
            {
                yield return t;
            }
        }

        internal IEnumerable<StateMachineBehaviour> AllBehaviours()
        {
            foreach (List<State> layer in m_Layers)
            {
                foreach (State state in layer)
                {
                    foreach (StateMachineBehaviour b in state.behaviours)
                    {
                        yield return b;
                    }
                }
            }
        }
    }
}
