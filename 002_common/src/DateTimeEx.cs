using System;

/// <summary>
/// date.ToUTCTime(): seconds since 1970-01-01, as TimeManager.ToUTCTime(date).
/// </summary>
public static class DateTimeEx
{
	public static long ToUTCTime(this DateTime date)
	{
		return TimeManager.ToUTCTime(date);
	}
}
