using System;
using System.Collections;
using RSG;
using LorriTra.Context;

namespace LorriTra
{
	/// <summary>
	/// Helper class that uses ISchedulerService stored in the container as singleton
	/// </summary>
	/// <remarks>The scheduler service has to be registered into the ContextService singleton as a default instance of ISchedulerService</remarks>
	public static class Scheduler
	{
		/// <summary>
		/// This is cached after the first successful lookup and never cleared. While no scheduler
		/// is found, every access retries the lookup.
		/// </summary>
		private static ISchedulerService s_Instance = null;

		/// <summary>
		/// Every forwarding method below checks this first. Calls made before a scheduler is
		/// registered are silently dropped, and callbacks, tasks or coroutines passed then never
		/// run.
		/// </summary>
		public static bool IsAvailable {
			get
			{
				if(s_Instance == null)
				{
					s_Instance = ContextService.Default.ResolveFirst<ISchedulerService>();
				}
				return s_Instance != null;
			}
		}

		/// <summary>
		/// Schedules the callback to be executed on the main thread a frame after the call to this method.
		/// </summary>
		/// <param name="callback">Callback to be executed once.</param>
		public static void ScheduleOnceNextUpdateOnMainThread(Action callback)
		{
			if(IsAvailable)
			{
				s_Instance.ScheduleOnceNextUpdateOnMainThread(callback);
			}
		}

		/// <summary>
		/// Unschedule the callback if it was scheduled to be called once.
		/// </summary>
		/// <param name="callback">Callback that has been called once.</param>
		public static void UnscheduleOnceNextUpdateOnMainThread(Action callback)
		{
			if(IsAvailable)
			{
				s_Instance.UnscheduleOnceNextUpdateOnMainThread(callback);
			}
		}

		/// <summary>
		/// Schedules the callback on the main thread after a period of time has elapsed.
		/// </summary>
		/// <param name="callback">Callback to be called once.</param>
		/// <param name="seconds">Seconds to wait before executing the callback.</param>
		public static void ScheduleInSecondsOnMainThread(Action callback, float seconds)
		{
			if(IsAvailable)
			{
				s_Instance.ScheduleInSecondsOnMainThread(callback, seconds);
			}
		}

		/// <summary>
		/// Unschedules the callback scheduled with ScheduleInSecondOnMainThread.
		/// </summary>
		/// <param name="callback">Callback to unschedule.</param>
		public static void UnscheduleInSecondsOnMainThread(Action callback)
		{
			if(IsAvailable)
			{
				s_Instance.UnscheduleInSecondsOnMainThread(callback);
			}
		}

		/// <summary>
		/// Schedules a task to be executed in a worker thread when one becomes available.
		/// </summary>
		/// <param name="task">Task to be executed.</param>
		public static void ScheduleTask(Task task)
		{
			if(IsAvailable)
			{
				// If no scheduler is available, the task never runs and any promise tied to it
				// stays pending.
				s_Instance.ScheduleTask(task);
			}
		}

		/// <summary>
		/// Starts a coroutine on the scheduler MonoBehaviour instance
		/// </summary>
		/// <param name="enumerator">Coroutine enumerator to execute.</param>
		public static void StartCoroutine(IEnumerator enumerator)
		{
			if(IsAvailable)
			{
				s_Instance.StartCoroutine(enumerator);
			}
		}

		/// <summary>
		/// Stops the coroutine on the scheduler MonoBehaviour instance
		/// </summary>
		/// <param name="enumerator">Coroutine enumerator to stop.</param>
		public static void StopCoroutine(IEnumerator enumerator)
		{
			if(IsAvailable)
			{
				s_Instance.StopCoroutine(enumerator);
			}
		}
	}
}
