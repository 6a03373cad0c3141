/*
 * Converts between DateTime and whole seconds counted from the Unix epoch.
 */
namespace LorriTra
{
	using System;

	public struct Timestamp
	{
		public static long Now
		{
			get { return Timestamp.FromDateTime(DateTime.UtcNow); }
		}

		public static long FromDateTime(DateTime date)
		{
			// Convert.ToInt64 rounds fractional seconds to the nearest whole number, with ties
			// going to even.
			return Convert.ToInt64 ((date - EPOCH).TotalSeconds);
		}

		public static DateTime ToDateTime(long timestamp)
		{
			try
			{
				return EPOCH.AddSeconds(timestamp);
			}
			catch (ArgumentOutOfRangeException)
			{
				// Seconds outside DateTime's range fall back to the epoch instead of throwing.
				return EPOCH;
			}
		}

		private static readonly DateTime EPOCH = new DateTime(1970, 1, 1);
	}
}
