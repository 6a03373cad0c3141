using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RSG;
using UnityEngine;

namespace LorriTra
{
	/// <summary>
	/// A Scheduling manager that allows registering callbacks to be executed on the main
	/// thread and once, a few later frames or in workder threads
	/// </summary>
	public class SchedulerService : ISchedulerService
	{
		private class DelayedCallbacks
		{
			public float date;
			public Action callback;
		}

		private CoroutineHandler m_CoroutineHandler;

		private List<Action> m_NextUpdateOnMainThreadQueue = new List<Action>();
		private Action[] m_Callbacks = new Action[0];
		private List<DelayedCallbacks> m_DelayedCallbacks = new List<DelayedCallbacks>();

		private List<Thread> m_WorkerThreads = new List<Thread>();
		private List<Worker> m_Workers = new List<Worker>();
		private int m_NextWorkerIndex;

		public SchedulerService ()
		{

		}

		#region Task scheduling on main thread
		/// <summary>
		/// Schedules the callback to be executed on the main thread a frame after the call to this method.
		/// </summary>
		/// <param name="callback">Callback to be executed once.</param>
		public void ScheduleOnceNextUpdateOnMainThread(Action callback)
		{
			lock(m_NextUpdateOnMainThreadQueue)
			{
				if(!m_NextUpdateOnMainThreadQueue.Contains(callback))
				{
					m_NextUpdateOnMainThreadQueue.Add(callback);
				}
			}
		}

		/// <summary>
		/// Unschedule the callback if it was scheduled to be called once.
		/// </summary>
		/// <param name="callback">Callback that has been called once.</param>
		public void UnscheduleOnceNextUpdateOnMainThread(Action callback)
		{
			lock(m_NextUpdateOnMainThreadQueue)
			{
				m_NextUpdateOnMainThreadQueue.Remove(callback);
			}
		}

		/// <summary>
		/// Schedules the callback on the main thread after a period of time has elapsed.
		/// </summary>
		/// <param name="callback">Callback to be called once.</param>
		/// <param name="seconds">Seconds to wait before executing the callback.</param>
		public void ScheduleInSecondsOnMainThread(Action callback, float seconds)
		{
			ScheduleOnceNextUpdateOnMainThread(() => {
				m_DelayedCallbacks.Add(new DelayedCallbacks {
					callback = callback,
					date = Time.realtimeSinceStartup + seconds
				});
			});
		}

		/// <summary>
		/// Unschedules the callback scheduled with <see cref="ScheduleInSecondsOnMainThread(System.Action, float)"/>.
		/// </summary>
		/// <param name="callback">Callback to unschedule.</param>
		public void UnscheduleInSecondsOnMainThread(Action callback)
		{
			// Deferred as the schedule is, so a callback scheduled before this call is listed by
			// then, and is removed before the delayed callbacks run.
			ScheduleOnceNextUpdateOnMainThread(() => {
				foreach(var delayedCallback in m_DelayedCallbacks)
				{
					if(delayedCallback.callback == callback)
					{
						m_DelayedCallbacks.Remove(delayedCallback);
						break;
					}
				}
			});
		}
		#endregion

		#region Task scheduling On worker threads
		/// <summary>
		/// Schedules a task to be executed in a worker thread when one becomes available.
		/// </summary>
		/// <param name="task">Task to be executed.</param>
		public void ScheduleTask(Task task)
		{
			if(m_Workers.Count > 0)
			{
				int nextIndex = m_NextWorkerIndex % m_Workers.Count;
				m_Workers[nextIndex].AddTask(task);
				m_NextWorkerIndex++;
			}
		}

		/// <summary>
		/// Starts a coroutine on the scheduler MonoBehaviour instance
		/// </summary>
		/// <param name="coroutine">Coroutine to execute.</param>
		public void StartCoroutine(IEnumerator coroutine)
		{
			EnsureCoroutineHandlerExists();
			m_CoroutineHandler.StartCoroutine(coroutine);
		}

		/// <summary>
		/// Stops the coroutine on the scheduler MonoBehaviour instance
		/// </summary>
		/// <param name="coroutine">Coroutine to stop.</param>
		public void StopCoroutine(IEnumerator coroutine)
		{
			EnsureCoroutineHandlerExists();
			m_CoroutineHandler.StopCoroutine(coroutine);
		}

		public void StartWorkers(int count)
		{
			if(m_WorkerThreads.Count == 0)
			{
				// start all worker threads
				for (int i = 0; i < count; i++) {
					Worker worker = new Worker();
					m_Workers.Add(worker);
					var workerThread = new Thread(worker.Run);
					workerThread.Name = "DorrobexSchedulerThread #" + i;
					workerThread.Start();
					m_WorkerThreads.Add(workerThread);
				}
			}
		}
		#endregion

		/// <summary>
		/// Monobehaviour Update loop
		/// </summary>
		public void Update()
		{
			// Callbacks NextUpdate
			if(m_NextUpdateOnMainThreadQueue.Count > 0)
			{
				int count;
				lock(m_NextUpdateOnMainThreadQueue)
				{
					count = m_NextUpdateOnMainThreadQueue.Count;
					if(count > m_Callbacks.Length)
					{
						Array.Resize(ref m_Callbacks, Mathf.CeilToInt(count * 1.2f));
					}

					try
					{
						m_NextUpdateOnMainThreadQueue.CopyTo(m_Callbacks);
					}
					catch(Exception)
					{

					}

					m_NextUpdateOnMainThreadQueue.Clear();
				}

				int l = Mathf.Min(count, m_Callbacks.Length);
				for(int i = 0; i < l; i++)
				{
					if(m_Callbacks[i] != null)
					{
						m_Callbacks[i]();
					}
				}

				Array.Clear(m_Callbacks, 0, count);
			}

			// Delayed callbacks
			var callbacks = m_DelayedCallbacks.Where(c => c.date < Time.realtimeSinceStartup).ToArray();
			foreach (var c in callbacks) {
				c.callback();
				m_DelayedCallbacks.Remove(c);
			}

			// Restart a thread that might have crashed
			for(int i = 0; i < m_WorkerThreads.Count; i++)
			{
				if(m_WorkerThreads[i] == null || m_WorkerThreads[i].IsAlive == false)
				{
					if(i < m_Workers.Count)
					{
						if(m_Workers[i] == null)
						{
							m_Workers[i] = new Worker();
						}

						m_WorkerThreads[i] = new Thread(m_Workers[i].Run);
						m_WorkerThreads[i].Start();
					}
				}
			}
		}

		private void EnsureCoroutineHandlerExists()
		{
			// Start Coroutine handler
			if(m_CoroutineHandler == null && Application.isPlaying)
			{
				GameObject coroutineHandlerGO = new GameObject("CoroutineHandler");
				GameObject.DontDestroyOnLoad(coroutineHandlerGO);
				m_CoroutineHandler = coroutineHandlerGO.AddComponent<CoroutineHandler>();
			}
		}
	}
}

public class CoroutineHandler : MonoBehaviour
{
}
