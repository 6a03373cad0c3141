using RSG;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra
{
	public static class ISchedulerServiceExtensions
	{
		/// <summary>
		/// Allows pure "actions" to be processed on the main thread (e.g. Unity API requests)
		/// </summary>
		/// <returns>A promise passed to the scheduled action.</returns>
		/// <param name="work">The work that will be scheduled on main thread.</param>
		/// <typeparam name="TType">The type of work.</typeparam>
		public static IPromise<TType> ScheduleOnMainThread<TType>(this ISchedulerService scheduler, Action<IPendingPromise<TType>> work)
		{
			// The promise is returned unsettled. Only work settles it, and it does so on the main
			// thread during a later update.
			var promise = new Promise<TType>();
			scheduler.ScheduleOnceNextUpdateOnMainThread(() => {
				work(promise);
			});
			return promise;
		}

		/// <summary>
		/// Executes the work in a worker thread
		/// </summary>
		/// <returns>A promise passed to the scheduled action.</returns>
		/// <param name="work">The work that will be schedulded in the worker queue.</param>
		/// <typeparam name="TType">The type of the work.</typeparam>
		public static IPromise<TType> ScheduleOnWorkerThread<TType>(this ISchedulerService scheduler, Action<IPendingPromise<TType>> work)
		{
			var promise = new Promise<TType>();
			// The task ignores its own resolve and reject arguments. Results reach the caller only
			// through the promise, which stays pending unless work settles it.
			var task = new Task((resolve, reject) => {
				// This runs on a worker thread, so settling the promise here also runs on that
				// thread.
				work(promise);
			});
			scheduler.ScheduleTask(task);
			return promise;
		}

		/// <summary>
		/// Allows pure "actions" to be processed on the main thread (e.g. Unity API requests)
		/// </summary>
		/// <returns>A promise passed to the scheduled action.</returns>
		/// <param name="work">The work that will be scheduled on main thread.</param>
		public static IPromise ScheduleOnMainThread(this ISchedulerService scheduler, Action<IPendingPromise> work)
		{
			var promise = new Promise();
			scheduler.ScheduleOnceNextUpdateOnMainThread(() => {
				work(promise);
			});
			return promise;
		}

		/// <summary>
		/// Executes the work in a worker thread
		/// </summary>
		/// <returns>A promise passed to the scheduled action.</returns>
		/// <param name="work">The work that will be schedulded in the worker queue.</param>
		public static IPromise ScheduleOnWorkerThread(this ISchedulerService scheduler, Action<IPendingPromise> work)
		{
			var promise = new Promise();
			var task = new Task((resolve, reject) => {
				work(promise);
			});
			scheduler.ScheduleTask(task);
			return promise;
		}

		/// <summary>
		/// Allows a screen to download raw text DOWNLOAD data without blocking the UI, executing on main thread
		/// </summary>
		/// <param name="url">URL to query</param>
		/// <returns>A promise resolved with the downloaded bytes.</returns>
		public static IPromise<byte[]> DownloadText(this ISchedulerService scheduler, string url)
		{
			var promise = new Promise<byte[]>();
			// Creating the enumerator runs no code. The download starts only once the scheduler
			// steps the coroutine.
			var coroutine = DownloadTextCoroutine(promise, url);
			scheduler.StartCoroutine(coroutine);
			return promise;
		}

		/// <summary>
		/// A System coroutine to download raw text data
		/// </summary>
		/// <param name="promise">The promise resolved or rejected once the download is completed.</param>
		/// <param name="url">url to donwload in raw text</param>
		/// <returns>An enumerator for the scheduler coroutine stack.</returns>
		private static IEnumerator DownloadTextCoroutine(IPendingPromise<byte[]> promise, string url)
		{
			WWW www = new WWW(url);
			// Yielding the request suspends the coroutine until Unity reports it. The loop below
			// keeps waiting one frame at a time while isDone is still false.
			yield return www;
			// hack to wait for end of frame while the download is not done
			while(!www.isDone)
			{
				yield return new WaitForEndOfFrame();
			}

			// A non-empty error string rejects the promise. Otherwise the raw bytes resolve it,
			// even when the body is empty.
			if(!string.IsNullOrEmpty(www.error))
			{
				promise.Reject(new Exception(www.error));
			}
			else
			{
				promise.Resolve(www.bytes);
			}
		}
	}
}
