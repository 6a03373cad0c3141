// Stand-in for Behave's binding of IActionClass methods into a tree: the per-tree state of one
// reflected action class, and the wrapper that gates its forwards on Init and OnForward.
using System.Collections.Generic;

namespace Behave.Runtime
{
    internal sealed class ActionClassState
    {
        private readonly Dictionary<int, bool> m_Allowed = new Dictionary<int, bool>();

        public ActionClassState(IActionClass actionClass)
        {
            Class = actionClass;
        }

        public IActionClass Class { get; }

        // Init answered other than Failure.
        public bool Initialised { get; private set; }

        // Tick answered other than Running since the last reset.
        public bool Done { get; private set; }

        public void Prepare(Tree sender)
        {
            if (!Initialised)
            {
                Initialised = Class.Init(sender) != BehaveResult.Failure;
            }
            if (Initialised && !Done)
            {
                Done = Class.Tick(sender) != BehaveResult.Running;
            }
        }

        public void Reset(Tree sender)
        {
            if (!Initialised)
            {
                return;
            }
            Class.Reset(sender);
            Done = false;
        }

        // Asks OnForward the first time the action is about to run and keeps the answer.
        public bool Allows(int id, Tree sender)
        {
            if (!Initialised)
            {
                return false;
            }
            bool allowed;
            if (!m_Allowed.TryGetValue(id, out allowed))
            {
                allowed = Class.OnForward(sender);
                m_Allowed[id] = allowed;
            }
            return allowed;
        }

        public bool HasRun(int id)
        {
            bool allowed;
            return m_Allowed.TryGetValue(id, out allowed) && allowed;
        }
    }

    internal sealed class ActionForward
    {
        private readonly ActionClassState m_State;
        private readonly int m_Id;
        private readonly TickForward m_Tick;
        private readonly ResetForward m_Reset;

        public ActionForward(ActionClassState state, int id, TickForward tick, ResetForward reset)
        {
            m_State = state;
            m_Id = id;
            m_Tick = tick;
            m_Reset = reset;
        }

        public IActionClass Target
        {
            get { return m_State.Class; }
        }

        public BehaveResult Tick(Tree sender)
        {
            return m_State.Allows(m_Id, sender) ? m_Tick(sender) : BehaveResult.Failure;
        }

        public void Reset(Tree sender)
        {
            if (m_State.HasRun(m_Id))
            {
                m_Reset(sender);
            }
        }
    }
}
