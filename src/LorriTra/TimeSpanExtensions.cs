/*
 * Formats a TimeSpan with string.Format, binding {0}-{3} to whole components and {4}-{7} to
 * totals.
 */
namespace LorriTra
{
	using System;

	/// <summary>
	///	Extensions for <see cref="TimeSpan"/> Objects.
	/// </summary>
	public static class TimeSpanExtensions
	{
		/// <summary>
		/// E.g. 26.5 hours with "{0}d {1}h" gives "1d 2h"; "{5}" gives "26.5".
		/// </summary>
		public static string ToFormattedString(this TimeSpan timeSpan, string format)
		{
			return string.Format(format, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds,
				timeSpan.TotalDays, timeSpan.TotalHours, timeSpan.TotalMinutes, timeSpan.TotalSeconds);
		}
	}
}
