/*
 * Contract for JSON work with Newtonsoft.Json. It registers converters, serializes, populates an
 * existing object and deserializes by generic or runtime type, each call taking a withClasses
 * switch.
 */
namespace LorriTra
{
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using System;
	using UnityEngine;

    public interface IJSONSerializer
    {
        void AddConverter(JsonConverter converter);
        string Serialize(object value, bool withClasses);
        void Populate(string jsonString, object instance, bool withClasses);

        T Deserialize<T>(string value, bool withClasses);
        object Deserialize(string value, Type type, bool withClasses);
    }
}
