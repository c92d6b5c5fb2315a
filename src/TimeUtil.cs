using System;

/// <summary>
/// Responsible for time formatting.
/// </summary>
class TimeUtil
{
	/// <summary>
	/// Plural the specified value, singular and plural.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="singular">Singular.</param>
	/// <param name="plural">Plural.</param>
	private static string Plural(int value, string singular, string plural)
	{
		// Only exactly 1 uses the singular; any other count formats the plural, e.g. 3 gives "3
		// mins ago".
		return (value == 1) ? singular : string.Format(plural, value);
	}

	/// <summary>
	/// Given time, returns a string interpretation of how long it was ago
	/// </summary>
	/// <returns>The time span.</returns>
	public static string GetTimeSpan(DateTimeOffset timeStamp)
	{
		// A timestamp in the future gives a negative span and reads "moments ago".
		var timeSpan = DateTimeOffset.UtcNow - timeStamp;
		if (timeSpan.TotalSeconds < 1)
		{
			return "moments ago";
		}
		else if (timeSpan.TotalSeconds < 60)
		{
			return Plural((int)timeSpan.TotalSeconds, "1 sec ago", "{0} secs ago");
		}
		else if (timeSpan.TotalMinutes < 60)
		{
			return Plural((int)timeSpan.TotalMinutes, "1 min ago", "{0} mins ago");
		}
		else if (timeSpan.TotalHours < 24)
		{
			// Under a day, Hours equals the whole-hour count.
			return Plural(timeSpan.Hours, "1 hour ago", "{0} hours ago");
		}
		else if (timeSpan.TotalDays < 7)
		{
			return Plural((int)timeSpan.TotalDays, "1 day ago", "{0} days ago");
		}
		else if (timeSpan.TotalDays < 365)
		{
			// Integer division truncates: 20 days gives 2 weeks, and 364 days gives 52 weeks. 400
			// days gives 1 year below.
			int numWeeks = (int)timeSpan.TotalDays / 7;
			return Plural(numWeeks, "1 week ago", "{0} weeks ago");
		}
		else
		{
			int numYears = (int)timeSpan.TotalDays / 365;
			return Plural(numYears, "1 year ago", "{0} years ago");
		}
	}
}
