/*
 * Computes the next moment that matches a six-field pattern of year, month, day, hour, minute and
 * second, where each field is digits or '*'. NextTimestamp works on epoch milliseconds through
 * DateTimeExtensions, and NextDateTime wraps it for DateTime values.
 */
namespace LorriTra
{
	using System;
	using System.Text.RegularExpressions;

	public static class CronTimeFormat
	{
		#region Private Properties

		/// <summary>
		/// Fields are separated by single whitespace; the year takes 1 to 4 characters and each
		/// other field 1 to 2.
		/// </summary>
		private static readonly Regex Regexp = new Regex(@"^([\d\*]{1,4})\s([\d\*]{1,2})\s([\d\*]{1,2})\s([\d\*]{1,2})\s([\d\*]{1,2})\s([\d\*]{1,2})$");

		private enum Digits { Year, Month, Day, Hour, Minute, Second }

		#endregion

		#region Public Methods

		public static bool IsValid(string format)
		{
			Match match = Regexp.Match(format);

			return match.Success;
		}

		public static long NextTimestamp(long currentTimestamp, string format)
		{
			if (!IsValid(format))
			{
				throw new ArgumentException("Invalid Cron Format: " + format);
			}

			DateTime current = DateTimeExtensions.FromTimestamp(currentTimestamp);

			string[] parts = format.Split(' ');

			int[] dateParts = new int[parts.Length];

			bool searchYear = false;
			int  searchStartIndex = -1;

			for (int i = 0; i < parts.Length; ++i)
			{
				int comparisonDateValue = 0;

				switch((Digits) i)
				{
					case Digits.Year:	comparisonDateValue = current.Year; break;
					case Digits.Month:	comparisonDateValue = current.Month; break;
					case Digits.Day:	comparisonDateValue = current.Day; break;
					case Digits.Hour:	comparisonDateValue = current.Hour; break;
					case Digits.Minute: comparisonDateValue = current.Minute; break;
					case Digits.Second: comparisonDateValue = current.Second; break;
				}

				// Before the first fixed field that differs from now, '*' copies the current
				// value; after it, '*' drops to the minimum, so "* * * 10 * *" at 08:45:10 gives
				// 10:00:00 today.
				if (parts[i].Equals("*"))
				{
					if (!searchYear)
					{
						dateParts[i] = comparisonDateValue;
					}
					else
					{
						switch ((Digits)i)
						{
							case Digits.Year:	dateParts[i] = DateTime.MinValue.Year; break;
							case Digits.Month:	dateParts[i] = DateTime.MinValue.Month; break;
							case Digits.Day:	dateParts[i] = DateTime.MinValue.Day; break;
							case Digits.Hour:	dateParts[i] = DateTime.MinValue.Hour; break;
							case Digits.Minute: dateParts[i] = DateTime.MinValue.Minute; break;
							case Digits.Second: dateParts[i] = DateTime.MinValue.Second; break;
						}
					}
				}
				else
				{
					Int32.TryParse(parts[i], out dateParts[i]);

					if (!searchYear)
					{
						// Only the first fixed field that differs from now is recorded, and only
						// when it is below now; "* * * * 30 00" at 08:45:10 records the minute,
						// giving 08:30:00, which is then carried to 09:30:00.
						searchStartIndex = dateParts[i] < comparisonDateValue ? i : -1;

						searchYear = dateParts[i] != comparisonDateValue;
					}
				}
			}

			// Throws ArgumentOutOfRangeException when the fields form no real date, such as day 31
			// in a 30-day month.
			DateTime next = new DateTime(dateParts[0], dateParts[1], dateParts[2], dateParts[3], dateParts[4], dateParts[5], DateTimeKind.Utc);

			// The carry goes to the nearest '*' field above the fixed fields equal to now.
			while (searchStartIndex > 0 && !parts[searchStartIndex - 1].Equals("*"))
			{
				--searchStartIndex;
			}

			// Index 0 (year) is excluded, so a fixed year already in the past is returned
			// unchanged, as is a pattern with no '*' field above the carry.
			if(searchStartIndex > 0)
			{
				switch((Digits) searchStartIndex)
				{
					// Rolls forward one unit of the '*' field, e.g. fixed hour 05 at 08:00
					// becomes 05:00 tomorrow.
					case Digits.Month: next = next.AddYears(1); break;
					case Digits.Day: next = next.AddMonths(1); break;
					case Digits.Hour: next = next.AddDays(1); break;
					case Digits.Minute: next = next.AddHours(1); break;
					case Digits.Second: next = next.AddMinutes(1); break;
				}			 
			}

			return DateTimeExtensions.ToTimestamp(next);
		}

		public static DateTime NextDateTime(DateTime currentDateTime, string format)
		{
			// The round trip through milliseconds drops sub-millisecond ticks, and the result has
			// UTC kind.
			long currentTimestamp = DateTimeExtensions.ToTimestamp(currentDateTime);
			long nextTimestamp = NextTimestamp(currentTimestamp, format);

			DateTime nextDateTime = DateTimeExtensions.FromTimestamp(nextTimestamp);

			return nextDateTime;
		}

		#endregion
	}
}
