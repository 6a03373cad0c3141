// Stand-in for Behave's Tree: the base of the generated trees. It keeps the agent, data, the
// tick state the generated nodes read and write, runs the tree with its agent (Tick/Reset) and
// binds action methods of agents and action classes to the tree's forwards by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Behave.Runtime
{
    public abstract class Tree
    {
        private const BindingFlags k_ForwardFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Type[] s_ForwardParameters = new Type[] { typeof(Tree) };

        private IAgent m_Agent;
        private readonly List<ActionClassState> m_ActionClasses = new List<ActionClassState>();
        private bool m_ActionClassResetPending;

        protected Tree()
        {
            ActiveStringParameter = string.Empty;
        }

        // The agent given at construction; Tick() and Reset() run the tree with it.
        public IAgent Agent
        {
            get { return m_Agent; }
        }

        // The data Tick() and Reset() hand to the tree.
        public object Data { get; set; }

        // Valid while the tree ticks or resets.
        public IAgent ActiveAgent { get; set; }
        public object ActiveData { get; set; }
        public ICollection ActiveCollection { get; set; }
        public int ActiveContext { get; set; }
        public int ActiveID { get; set; }
        public int ActiveComponent { get; set; }
        public Tree ActiveReferenceTree { get; set; }
        public string ActiveStringParameter { get; set; }
        public float ActiveFloatParameter { get; set; }
        public int LastTicked { get; set; }
        public int LastTickedAction { get; set; }
        public int LastTickedDecorator { get; set; }
        public float LastTickTime { get; set; }
        public bool TickInit { get; set; }
        public bool TickActive { get; set; }
        public bool ResetRequest { get; set; }

        public abstract Type LibraryActions { get; }
        public abstract int[] SupportedActions { get; }
        public abstract float Frequency { get; }
        public abstract string Name { get; }
        public abstract int DataSize { get; }

        public abstract BehaveResult Tick(IAgent agent, Tree sender, object data);
        public abstract void Reset(IAgent agent, Tree sender, object data);
        public abstract BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter);
        public abstract void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter);
        public abstract bool SetInitForward(int id, TickForward forward);
        public abstract bool SetTickForward(int id, TickForward forward);
        public abstract bool SetResetForward(int id, ResetForward forward);
        public abstract void ResetForwards(object target);
        public abstract void ReflectForwards(object target);

        // Ticks the whole tree once with its agent and data. Reflected action classes are
        // initialised and ticked first.
        public BehaveResult Tick()
        {
            FlushActionClassReset();
            for (int i = 0; i < m_ActionClasses.Count; ++i)
            {
                m_ActionClasses[i].Prepare(this);
            }
            BehaveResult result = Tick(m_Agent, this, Data);
            FlushActionClassReset();
            return result;
        }

        // Resets the whole tree with its agent and data. Asked during a tick, the tree defers it
        // to the end of that tick (ResetRequest), and the action classes are reset then too.
        public void Reset()
        {
            Reset(m_Agent, this, Data);
            m_ActionClassResetPending = true;
            FlushActionClassReset();
        }

        protected void Init(IAgent agent)
        {
            m_Agent = agent;
        }

        // Binds Init{stem}, Tick{stem} and Reset{stem} of target to the forwards of action id;
        // a method target lacks leaves its forward as it is.
        protected void ReflectForwards(object target, int id, string stem)
        {
            if (target == null)
            {
                return;
            }
            TickForward init = (TickForward)FindForward(target, "Init" + stem, typeof(TickForward), typeof(BehaveResult));
            TickForward tick = (TickForward)FindForward(target, "Tick" + stem, typeof(TickForward), typeof(BehaveResult));
            ResetForward reset = (ResetForward)FindForward(target, "Reset" + stem, typeof(ResetForward), typeof(void));
            if (init == null && tick == null && reset == null)
            {
                return;
            }
            IActionClass actionClass = target as IActionClass;
            if (actionClass != null)
            {
                ActionClassState state = StateOf(actionClass);
                if (init != null)
                {
                    init = new ActionForward(state, id, init, null).Tick;
                }
                if (tick != null)
                {
                    tick = new ActionForward(state, id, tick, null).Tick;
                }
                if (reset != null)
                {
                    reset = new ActionForward(state, id, null, reset).Reset;
                }
            }
            if (init != null)
            {
                SetInitForward(id, init);
            }
            if (tick != null)
            {
                SetTickForward(id, tick);
            }
            if (reset != null)
            {
                SetResetForward(id, reset);
            }
        }

        private static Delegate FindForward(object target, string name, Type delegateType, Type returnType)
        {
            MethodInfo method = target.GetType().GetMethod(name, k_ForwardFlags, null, s_ForwardParameters, null);
            if (method == null || method.ReturnType != returnType)
            {
                return null;
            }
            return Delegate.CreateDelegate(delegateType, target, method);
        }

        private ActionClassState StateOf(IActionClass actionClass)
        {
            for (int i = 0; i < m_ActionClasses.Count; ++i)
            {
                if (ReferenceEquals(m_ActionClasses[i].Class, actionClass))
                {
                    return m_ActionClasses[i];
                }
            }
            ActionClassState state = new ActionClassState(actionClass);
            m_ActionClasses.Add(state);
            return state;
        }

        // Resets the action classes once a requested reset has really happened (not deferred).
        private void FlushActionClassReset()
        {
            if (!m_ActionClassResetPending || ResetRequest || TickActive)
            {
                return;
            }
            m_ActionClassResetPending = false;
            for (int i = 0; i < m_ActionClasses.Count; ++i)
            {
                m_ActionClasses[i].Reset(this);
            }
        }
    }
}
