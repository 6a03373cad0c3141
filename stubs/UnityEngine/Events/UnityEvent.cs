// Stand-in for Unity's UnityEvent family: runtime listeners kept in a list and really invoked.
// Runtime listeners are not serialized, so a cloned component starts without them (as in Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// The typed subclasses only wrap the shared list in UnityEventBase, and each Invoke casts the
    /// stored delegates back to its own UnityAction type. Unlike Unity, no persistent listeners set
    /// in the Inspector exist or run here.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> m_Listeners;

        protected void AddDelegate(Delegate listener)
        {
            if (listener == null)
            {
                return;
            }
            if (m_Listeners == null)
            {
                m_Listeners = new List<Delegate>();
            }
            m_Listeners.Add(listener);
        }

        protected void RemoveDelegate(Delegate listener)
        {
            if (listener == null || m_Listeners == null)
            {
                return;
            }
            m_Listeners.RemoveAll(d => d.Equals(listener));
        }

        public void RemoveAllListeners()
        {
            if (m_Listeners != null)
            {
                m_Listeners.Clear();
            }
        }

        // A copy of the listeners, so listeners added or removed during an invoke don't disturb it.
        protected Delegate[] Snapshot()
        {
            return m_Listeners == null || m_Listeners.Count == 0 ? Array.Empty<Delegate>() : m_Listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1, T2> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0, T1, T2> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
            }
        }
    }
}
