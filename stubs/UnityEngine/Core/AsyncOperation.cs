// Stand-in for Unity's AsyncOperation: progress and completion of a background operation (here a
// scene load driven by SceneManager over frames); a coroutine yielding it waits until isDone.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;
        internal float m_Progress;
        internal bool m_IsDone;

        public AsyncOperation()
        {
            allowSceneActivation = true;
        }

        public float progress
        {
            get { return m_Progress; }
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        // While false, a scene load stops at progress 0.9 and does not activate.
        public bool allowSceneActivation { get; set; }

        // Subscribing after completion calls the handler at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone)
                {
                    value(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove
            {
                m_Completed -= value;
            }
        }

        internal void Complete()
        {
            m_Progress = 1f;
            m_IsDone = true;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            if (handlers != null)
            {
                handlers(this);
            }
        }
    }
}
