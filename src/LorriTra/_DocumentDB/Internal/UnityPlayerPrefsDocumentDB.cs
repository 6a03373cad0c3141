/*
 * Stores documents as JSON strings in Unity PlayerPrefs under the given key. Loading and saving
 * finish synchronously and return promises that are already settled.
 */
using LorriTra._DocumentDB;
using LorriTra.Context;
using Newtonsoft.Json;
using RSG;
using UnityEngine;


namespace LorriTra._DocumentDB.Internal
{
	public class UnityPlayerPrefsDocumentDB : IDocumentDB
	{
		public IPromise<TType> LoadAsync<TType>(string key)
		{
			Promise<TType> promise = new Promise<TType>();

			// load its version
			string value = PlayerPrefs.GetString(key, string.Empty);

			// was something present?
			if (!string.IsNullOrEmpty(value))
			{
				TType deserializedInstance = JsonConvert.DeserializeObject<TType>(value);
				promise.Resolve(deserializedInstance);
			}
			else
			{
				// An absent key and a stored empty string both resolve to default(TType), such as
				// null for a class or 0 for int.
				promise.Resolve(default(TType));
			}

			return promise;
		}

		public IPromise SaveAsync<TType>(string key, TType value)
		{
			Promise promise = new Promise();

			// save its version
			string serializedValue = JsonConvert.SerializeObject(value);
			PlayerPrefs.SetString(key, serializedValue);

			//
			promise.Resolve();

			return promise;
		}

		public bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}
	}
}
