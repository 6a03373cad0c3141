/*
 * Converts DateTime or DateTimeOffset values to and from milliseconds since the Unix epoch, and
 * formats or parses the minute-precision UTC text used for JSON; the nullable overloads pass null
 * through.
 */
namespace LorriTra
{
    using System;
    using System.Globalization;

    public static class DateTimeExtensions
    {
        #region Private fields

        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// The format has no seconds, so ToJSONString turns 10:15:42 into 10:15; after
        /// ToUniversalTime, K writes Z.
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-ddTHH:mm%K";

        private static readonly CultureInfo DateTimeCultureInfo = CultureInfo.InvariantCulture;

        #endregion

        #region Public methods

        public static long? ToTimestamp(DateTime? value)
        {
            return value != null ? ToTimestamp(value.Value) : new long?();
        }

        public static long? ToTimestamp(DateTimeOffset? value)
        {
            return value != null ? ToTimestamp(value.Value) : new long?();
        }

        public static long ToTimestamp(this DateTime value)
        {
            // DateTime subtraction ignores Kind, so a Local or Unspecified value is measured as if
            // it were UTC; the cast truncates fractional milliseconds toward zero.
            return (long)(value - Epoch).TotalMilliseconds;
        }

        public static long ToTimestamp(this DateTimeOffset value)
        {
            // Epoch converts to a zero-offset DateTimeOffset, so the value's own offset is taken
            // into account.
            return (long)(value - Epoch).TotalMilliseconds;
        }

        public static DateTime FromTimestamp(this long milliseconds)
        {
            try
            {
				// Results outside the DateTime range fall back to the epoch itself instead of
				// throwing.
				return Epoch.AddMilliseconds(milliseconds);
			}
            catch (ArgumentOutOfRangeException)
            {
                return Epoch;
            }
        }

        public static DateTime? FromTimestamp(long? milliseconds)
        {
            return milliseconds != null ? FromTimestamp(milliseconds.Value) : new DateTime?();
        }

        public static DateTime? ParseJSONDateTime(this string dateString)
        {
            if (String.IsNullOrEmpty(dateString))
            {
                return null;
            }

            DateTime newDate = DateTime.UtcNow;

            // The text must match the exact format; its offset is applied and the result converted
            // to UTC, and any other text returns null.
            if(DateTime.TryParseExact(dateString, DateTimeFormat, DateTimeCultureInfo, DateTimeStyles.AdjustToUniversal, out newDate))
            {
                return newDate;
			}

            return null;
        }

        public static string ToJSONString(this DateTime date)
        {
            return date.ToUniversalTime().ToString(DateTimeFormat, DateTimeCultureInfo);
        }
        public static string ToJSONString(this DateTime? date)
        {
            return date != null ? ToJSONString(date.Value) : null;
        }

        #endregion
    }
}
