using System;
using RSG;
using UnityEngine;

namespace LorriTra
{
	public static class ParallelSerialization
	{
		public static IPromise<string> JSONSerialize<TType>(this ISchedulerService scheduler, TType value)
		{
			var promise = new Promise<string>();

			// Serialization runs on a worker. The promise is settled only through the main-thread
			// queue, so its handlers run on the main thread in a later update.
			scheduler.ScheduleTask(new Task((resolve, reject) => {
				try
                {
                    // Serializes the passed value.
                    string serializedValue = SerializationService.JSONSerializer.Serialize(value, false);
				
					// if we fail to serialize the object, stop process and throw an exception
					if (serializedValue == null)
					{
						scheduler.ScheduleOnceNextUpdateOnMainThread(() => {
							promise.Reject(new ArgumentException("Invalid JSON for " + typeof(TType).Name));
						});
					}
					else
					{
						// Need to invoke callbacks on the main thread
						scheduler.ScheduleOnceNextUpdateOnMainThread(() => {
							promise.Resolve(serializedValue);
						});
					}
				}
				catch(Exception e)
				{
					scheduler.ScheduleOnceNextUpdateOnMainThread(() => {
						promise.Reject(e);
					});
				}
			}));

			return promise;
		}

		public static IPromise<TType> JSONDeserialize<TType>(this ISchedulerService scheduler, string serializedValue)
		{
			var promise = new Promise<TType>();

			scheduler.ScheduleTask(new Task((resolve, reject) => {
				try
				{
					// Deserializes the serialized JSON into an instance of TType.
					TType value = SerializationService.JSONSerializer.Deserialize<TType>(serializedValue, false);

					// if we fail to deserialize the object, stop process and reject the promise
					if (value == null)
					{
						scheduler.ScheduleOnceNextUpdateOnMainThread(() => {
							promise.Reject(new ArgumentException("Invalid JSON for " + typeof(TType).Name));
						});
					}
					else
					{
						// Need to invoke callbacks on the main thread
						scheduler.ScheduleOnceNextUpdateOnMainThread(() => {
							promise.Resolve(value);
						});
					}
				}
				catch(Exception e)
				{
					scheduler.ScheduleOnceNextUpdateOnMainThread(() => {
						promise.Reject(e);
					});
				}
			}));

			return promise;
		}
	}
}
