using System;
using Newtonsoft.Json;

namespace LorriTra
{
	public class TimestampConverter : JsonConverter
	{
		#region implemented abstract members of Newtonsoft.Json.JsonConverter
		/// <summary>
		/// The timestamp is written as an integer, or as JSON null for a null value. Any other type
		/// throws.
		/// </summary>
		public override void WriteJson (JsonWriter writer, object value, JsonSerializer serializer)
		{
			long? val = null;

			if(value != null) 
			{
				// Check to see if it's nullable or not
				if (value is DateTime)
				{
					// we have a valid date to convert, so let's do it!
					val = ((DateTime)value).ToTimestamp();
				}
				else if (value is DateTimeOffset)
				{
					// we have a valid date to convert, so let's do it!
					val = ((DateTimeOffset)value).ToTimestamp();
				}
				else
				{
					throw new Exception(string.Format("Unexpected value when converting date. Expected DateTime or DateTimeOffset, got {0}.", value.GetType()));
				}
			} // Else it will be null in the result, which is what we want


			// Send it through
			writer.WriteValue(val);
		}

		/// <summary>
		/// Null is accepted only for nullable targets, and non-nullable targets throw. Integer
		/// tokens are the only other input accepted.
		/// </summary>
		public override object ReadJson (JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Check to see if it's nullable or not
			bool isNullable = objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Nullable<>);

			// Store the type for returning later
			Type type = isNullable ? Nullable.GetUnderlyingType(objectType) : objectType;

			// If it's null then there's nothing we can do to parse it
			if (reader.TokenType == JsonToken.Null)
			{
				// Check to see if it's a nullable type. If so we can have null values, otherwise no can do
				if (!isNullable) {
					throw new Exception(string.Format("Cannot convert null value to {0}.", objectType));
				}
				return null;
			}

			if (reader.TokenType != JsonToken.Integer)
			{
				throw new Exception(string.Format("Unexpected token parsing date. Expected int, got {0}.", reader.TokenType));
			}

			// If parsing fails for a non-nullable target, value stays 0 and is converted as
			// timestamp 0.
			long value;
			// make sure we can convert it to a long
			if (!long.TryParse(reader.Value.ToString(), out value))
			{
				if (isNullable) {
					return null;
				}
			}

			// convert back using our timestamp conversion methods :)
			DateTime date = value.FromTimestamp();
			// The offset is taken from the DateTime's Kind, as the DateTimeOffset constructor
			// does.
			if (type == typeof(DateTimeOffset)) {
				return new DateTimeOffset(date);
			}
			return date;
		}

		public override bool CanConvert (Type objectType)
		{
			// Exactly these four types are handled, nullable and non-nullable DateTime and
			// DateTimeOffset.
			if (objectType == typeof(DateTime) || objectType == typeof(DateTime?)) {
				return true;
			}

			if (objectType == typeof(DateTimeOffset) || objectType == typeof(DateTimeOffset?)) {
				return true;
			}

			return false;
		}
		#endregion
	}
}
