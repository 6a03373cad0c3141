using System;
using Newtonsoft.Json;

namespace LorriTra
{
	/// <summary>
	/// Generic JSON.NET converter for all objects. Converts them in their Stringified JSON versions in WriteJSON 
	/// and automagically parses them in ReadJSON thanks to the info provided in the resulting JSON. 
	/// </summary>
	public class ClassJsonConverter : JsonConverter
	{
		/// <summary>
		/// The value is written as a JSON string that holds a complete JSON document with type
		/// names, so it nests as text inside the outer document.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			string result = null;

			// If it's an actual object, parse it with the client serializer and pass the typeinformation
			if(value != null)
			{
				result = SerializationService.JSONSerializer.Serialize(value, true);
			}  // Else it will be null in the result, which is what we want

			// Send it through
			writer.WriteValue(result);
		}

		/// <summary>
		/// Only a string token or null is accepted. The string is parsed again by the shared
		/// serializer with type names enabled, so the embedded type names choose the concrete
		/// class.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if(reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			if (reader.TokenType != JsonToken.String)
			{
				throw new Exception(string.Format("Unexpected token parsing date. Expected string, got {0}.", reader.TokenType));
			}

			return SerializationService.JSONSerializer.Deserialize(reader.Value as string, objectType, true);
		}

		public override bool CanConvert(Type objectType)
		{
			return true;
		}
	}
}
