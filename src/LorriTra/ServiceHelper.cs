/*
 * Turns a JSON response into a typed object inside a scheduled task and reports the outcome
 * through callbacks. The task parses the text, checks it, deserializes its "scriptData" member
 * into TType, and hands results and failures back through the scheduler's next main-thread update.
 */
using System;
using RSG;
using Newtonsoft.Json.Linq;

namespace LorriTra
{
	public static class ServiceHelper
	{
		public static void ProcessResponseAsync<TType>(ISchedulerService Scheduler, object responseJsonString, Action<TType> onNext, Action<Exception> onError) where TType : class
		{
			string response = responseJsonString as string;
			// A null or non-string argument is reported at once, before any task is scheduled, and
			// only if onError is given.
			if (response == null)
			{
				if (onError != null)
				{
					onError(new ArgumentException("Given strign is null"));
				}
				return;
			}

			// Handle the asynchronous process to offload the calling threads
			Scheduler.ScheduleTask(
				new Task(
					(task_onNext, task_onError) =>
					{
						JObject jsonResponse = null;
						try
						{
							jsonResponse = JObject.Parse(response);
						}
						catch (Exception)
						{
							// Parse failures are marshalled to the main thread, as is the error and
							// scriptData check below.
							Scheduler.ScheduleOnceNextUpdateOnMainThread(() => task_onError(new ArgumentException("Invalid response")));
							return;
						}

						var errorElement = jsonResponse["error"];
						var jsonObject = jsonResponse["scriptData"];
						// For example {"scriptData":{...}} proceeds, while
						// {"error":"x","scriptData":{...}} or {"ok":1} is rejected: an "error"
						// member of any value, or no scriptData, fails.
						if (errorElement != null || jsonObject == null)
						{
							Scheduler.ScheduleOnceNextUpdateOnMainThread(() => task_onError(new ArgumentException("Invalid response")));
							return;
						}

						// Handle parsing
						LorriTra.ServiceHelper.DeserializeJSON<TType>(jsonObject.ToString(), Scheduler)
							.Catch((error2) => task_onError(error2))
							.Then((value) => task_onNext(value));
					})
				.AddCallback((val) =>
					{
						// A value that is null or not a TType goes to onError rather than onNext.
						TType worked = val as TType;
						if (worked != null)
						{
							onNext(val as TType);
						}
						else
						{
							onError(new Exception("Invalid response"));
						}
					})
				.AddErrorCallback(onError)
			);
		}

		//////////////////////////////////////////////
		// LOGIC
		private static IPromise<TType> DeserializeJSON<TType>(string serialized, ISchedulerService scheduler)
		{
			Promise<TType> promise = new Promise<TType>();
			// Deserialization runs inside the scheduled task; only the resolve or reject is
			// deferred to the main thread, so Then handlers run there.
			TType rootType = SerializationService.JSONSerializer.Deserialize<TType>(serialized, false);

			// Did it work?
			if (rootType != null)
			{
				scheduler.ScheduleOnceNextUpdateOnMainThread(() => promise.Resolve(rootType));
			}
			else
			{
				scheduler.ScheduleOnceNextUpdateOnMainThread(() => promise.Reject(new ArgumentException("Invalid response")));
			}

			return promise;
		}
	}
}
