using System;
using System.Globalization;

/// <summary>
/// Unix time (seconds since 1970-01-01 UTC) and local DateTime conversions.
/// </summary>
public static class UnixTime
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long Now()
	{
		return FromDateTime(DateTime.UtcNow);
	}

	public static long NowMilliSeconds()
	{
		return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
	}

	/// <summary>Local time of a unix time.</summary>
	public static DateTime FromUnixTime(long unixTime)
	{
		return Epoch.AddSeconds(unixTime).ToLocalTime();
	}

	/// <summary>Unix time of a DateTime; an Unspecified kind counts as local time.</summary>
	public static long FromDateTime(DateTime dateTime)
	{
		return (long)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
	}

	/// <summary>Unix time of a date string such as "2017-04-01 12:00:00" (local time).</summary>
	public static long StrtoLong(string dateTime)
	{
		return FromDateTime(DateTime.Parse(dateTime, CultureInfo.InvariantCulture));
	}
}
