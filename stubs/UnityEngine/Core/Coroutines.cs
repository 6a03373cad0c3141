// Stand-in for Unity's coroutine types: the yield instructions a coroutine can wait on and the
// Coroutine handle; the frame loop (Engine) resumes each one at the matching point of the frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Resumes once this many seconds of scaled game time have passed.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    // Resumes at the end of the frame, after LateUpdate.
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Resumes after the next fixed step (FixedUpdate and physics).
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Waits, checked once per frame, while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    // A running coroutine; yielding it from another coroutine waits until it has finished.
    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            FixedUpdate,
            EndOfFrame,
            Coroutine,
            AsyncOperation
        }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        // Started by yielding an IEnumerator: stopped together with the coroutine that yielded it.
        internal bool m_Implicit;
        internal WaitKind m_Kind;
        internal double m_Until;
        internal int m_Frame;
        internal int m_Stamp;
        internal object m_Target;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }
    }
}
