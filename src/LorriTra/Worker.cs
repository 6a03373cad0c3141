using System;
using System.Collections.Generic;
using System.Threading;

namespace LorriTra
{
	public class Worker
	{
		List<Task> m_Queue = new List<Task>();
		private bool m_Continue = true;
		/// <summary>
		/// The count is queued tasks plus stop requests. Each release wakes Run once.
		/// </summary>
		private Semaphore m_TaskSemaphore = new Semaphore(0, int.MaxValue);

		public Worker ()
		{
		}

		/// <summary>
		/// Adds a task to a queue and releases the semaphores associated 
		/// with the worker's thread.
		/// </summary>
		/// <param name="task">Task to add to the queue.</param>
		public void AddTask(Task task)
		{
			// Run takes the same lock to dequeue.
			lock(this)
			{
				m_Queue.Add(task);
				m_TaskSemaphore.Release();
            }
		}

		/// <summary>
		/// Stops the worker thread from processing its task queue.
		/// </summary>
		public void Stop()
		{
			// The extra release wakes a waiting Run so it sees the flag. Tasks still queued are
			// then not processed.
			m_Continue = false;
			m_TaskSemaphore.Release();
		}

		/// <summary>
		/// Runs the worker thread and allows it to start processing itself.
		/// </summary>
		public void Run()
		{
			while(m_Continue)
			{
				m_TaskSemaphore.WaitOne();

			    Task task = null;
				if (m_Queue.Count > 0) {
					lock(this) {
						task = m_Queue[0];
						m_Queue.RemoveAt( 0 );
					}

					try
					{
						task.Process();
					}
					catch(Exception e)
					{
						// Only the message is logged, and the loop continues with the next task.
						MainThreadLogger.LogError(e.Message);
					}
				}
			}
		}
	}
}
