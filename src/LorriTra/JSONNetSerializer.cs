using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace LorriTra
{
    /// <summary>
    /// Implementation of JSON Serialization Using Json.Net plugin. 
    /// </summary>
    /// <see href="http://james.newtonking.com/json/help/index.html?topic=html/T_Newtonsoft_Json_JsonSerializerSettings.htm" />
    public class JSONNetSerializer : IJSONSerializer
    {
        /// <summary>
        /// TypeNameHandling.All writes a "$type" property for objects and collections and honours
        /// it on read. Replace creates new instances instead of filling ones set up by
        /// constructors.
        /// </summary>
        static readonly JsonSerializerSettings SettingsWithClasses = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            ObjectCreationHandling = ObjectCreationHandling.Replace,

            Converters = new List<JsonConverter>()
        };

        /// <summary>
        /// These are the same settings, but type names are neither written nor read.
        /// </summary>
        static readonly JsonSerializerSettings SettingsWithoutClasses = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.None,
            ObjectCreationHandling = ObjectCreationHandling.Replace,

            Converters = new List<JsonConverter>()
        };
			
        /// <summary>
        /// Converters are matched by runtime type, so a second instance of a class already
        /// registered is ignored. Both settings are static, so one registration affects every
        /// serializer instance and all later calls.
        /// </summary>
        public void AddConverter(JsonConverter converter)
        {
            if (SettingsWithClasses.Converters.All(c => c.GetType() != converter.GetType()))
            {
                SettingsWithClasses.Converters.Add(converter);
            }

            if (SettingsWithoutClasses.Converters.All(c => c.GetType() != converter.GetType()))
            {
                SettingsWithoutClasses.Converters.Add(converter);
            }
        }

        /// <summary>
        /// Serializes the passed value into JSON using the Serializer.
        /// </summary>
        /// <returns>The serialized value as a JSON</returns>
        /// <param name="value">Value to serialize</param>
        public string Serialize(object value, bool withClasses)
        {
            // Failures are logged and turned into null instead of thrown, so callers treat null as
            // failure. A null value still serializes to the text "null".
            try
            {
                return JsonConvert.SerializeObject(value, Formatting.None, withClasses ? SettingsWithClasses : SettingsWithoutClasses);
            }
            catch (Exception e)
            {
                Logger.LogError(this, e.Message, "ER000");
                return null;
            }
        }

        /// <summary>
        /// Deserializes the passed JSON into an instance of T using the Serializer.
        /// </summary>
        /// <returns>An instance of T.</returns>
        /// <param name="value">The JSON to deserialize.</param>
        /// <typeparam name="T">The expected type to receive after the serialization.</typeparam>
        public T Deserialize<T>(string value, bool withClasses)
        {
            try
            {
                // On malformed JSON this returns default(T). That is null for reference types and
                // zero or false for value types, which looks the same as a real zero.
                return JsonConvert.DeserializeObject<T>(value, withClasses ? SettingsWithClasses : SettingsWithoutClasses);
            }
            catch (Exception e)
            {
                Logger.LogError(this, e.Message, "ER000");
                return default(T);
            }
        }

        public object Deserialize(string value, Type type, bool withClasses)
        {
            try
            {
                return JsonConvert.DeserializeObject(value, type, withClasses ? SettingsWithClasses : SettingsWithoutClasses);
            }
            catch (Exception e)
            {
                Logger.LogError(this, e.Message, "ER000");
                return null;
            }
        }

        /// <summary>
        /// Populates an existing object instance with the passed JSON.
        /// </summary>
        /// <param name="jsonString">The JSON to parse into the object.</param>
        /// <param name="instance">The object instance to fill with the data contained in the parsed JSON.</param>
        public void Populate(string jsonString, object instance, bool withClasses)
        {
            try
            {
                // Errors are only logged. The instance may keep whatever properties were set
                // before the failure.
                JsonConvert.PopulateObject(jsonString, instance, withClasses ? SettingsWithClasses : SettingsWithoutClasses);
            }
            catch (Exception e)
            {
                Logger.LogError(this, e.Message, "ER000");
            }
        }
    }
}
