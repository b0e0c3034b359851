/*
 * Tests the game's time and text helpers with the process's local zone forced to UTC+9. This makes
 * any confusion between local and universal time change the numbers. The constructor sets TZ and
 * Dispose restores it, and each clears the cached zone data so TimeZoneInfo.Local follows the
 * change. Master date strings, ApiServerTime's text and midnight, and the live clock are checked
 * against worked values. StringExtention's number parsing and byte-limited cutting are checked row
 * by row.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// UnixTime, ApiServerTime's day and text forms, and StringExtention. The device clock is put in
/// Japan's zone (UTC+9) so that a mix-up of local and universal time shows.
/// </summary>
public class TimeAndTextTests : Host
{
	/// <summary>
	/// Holds null when TZ was unset. Setting it back to null in Dispose then removes the variable
	/// again.
	/// </summary>
	readonly string savedZone = Environment.GetEnvironmentVariable("TZ");

	public TimeAndTextTests()
	{
		Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
		// Without clearing the cache, TimeZoneInfo.Local would keep the zone it read before TZ
		// changed.
		TimeZoneInfo.ClearCachedData();
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("TZ", savedZone);
		TimeZoneInfo.ClearCachedData();
		base.Dispose();
	}

	[Fact]
	public void ServerTimeItsTextAndTheMastersDateStringsAgree()
	{
		// Confirms the zone change took effect, since every expected number below depends on it.
		Assert.Equal(9, TimeZoneInfo.Local.BaseUtcOffset.Hours);

		// A master date string is the device's local time.
		Assert.Equal(0, UnixTime.StrtoLong("1970-01-01 09:00:00"));
		// Worked example: 18:30:05 in Tokyo is 09:30:05 UTC. From 1970-01-01 that is 20800 days ×
		// 86400 = 1797120000 seconds, plus 34205 seconds, giving 1797154205.
		long t = UnixTime.StrtoLong("2026-12-13 18:30:05");
		Assert.Equal(1797154205, t);
		Assert.Equal(t, UnixTime.FromDateTime(UnixTime.FromUnixTime(t)));
		Assert.Equal(new DateTime(2026, 12, 13, 18, 30, 5), UnixTime.FromUnixTime(t));

		// The master's windows are compared with TimeString as text and with Time as numbers.
		ApiServerTime.Time = t;
		Assert.Equal("2026-12-13 18:30:05", ApiServerTime.TimeString);
		Assert.Equal(t, UnixTime.StrtoLong(ApiServerTime.TimeString));
	}

	/// <summary>
	/// The 08:59:59 row catches rounding by UTC days. That moment is 23:59:59 UTC on the 12th, so a
	/// UTC-day midnight would land on 12-12 09:00 local instead of 12-13 00:00.
	/// </summary>
	[Theory]
	[InlineData("2026-12-13 00:00:00", "2026-12-13 00:00:00")]
	[InlineData("2026-12-13 08:59:59", "2026-12-13 00:00:00")]
	[InlineData("2026-12-13 23:59:59", "2026-12-13 00:00:00")]
	[InlineData("2027-01-01 00:00:01", "2027-01-01 00:00:00")]
	public void TodayIsTheLocalMidnightOfTheServerTime(string now, string midnight)
	{
		ApiServerTime.Time = UnixTime.StrtoLong(now);
		Assert.Equal(UnixTime.StrtoLong(midnight), ApiServerTime.Today());
	}

	[Fact]
	public void ServerTimeRunsOnWithTheClockAndTodayTurnsAtMidnight()
	{
		long lastSecond = UnixTime.StrtoLong("2026-12-13 23:59:59");
		ApiServerTime.Time = lastSecond;
		long today = ApiServerTime.Today();

		// Waits until the clock moves Time past the last second of the day.
		RunUntil(() => ApiServerTime.Time > lastSecond, 120);

		// Time must step by exactly one second, not jump.
		Assert.Equal(lastSecond + 1, ApiServerTime.Time);
		// Today moves forward by exactly one day (86400 seconds) once local midnight passes.
		Assert.Equal(today + 86400, ApiServerTime.Today());
		Assert.Equal("2026-12-14 00:00:00", ApiServerTime.TimeString);
	}

	/// <summary>
	/// "99999999999" is larger than int's maximum of 2147483647, so ToInt gives 0. Decimals and
	/// trailing letters also give 0 rather than a partial number.
	/// </summary>
	[Theory]
	[InlineData("123", 123)]
	[InlineData("-7", -7)]
	[InlineData(null, 0)]
	[InlineData("12a", 0)]
	[InlineData("1.5", 0)]
	[InlineData("99999999999", 0)]
	public void ToIntGivesTheNumberOrZero(string text, int expected)
	{
		Assert.Equal(expected, text.ToInt());
	}

	[Theory]
	[InlineData("99999999999", 99999999999L)]
	[InlineData("damage", 0L)]
	public void ToLongGivesTheNumberOrZero(string text, long expected)
	{
		Assert.Equal(expected, text.ToLong());
	}

	/// <summary>
	/// Limits are counted in UTF-8 bytes. "あ" takes 3 bytes, so 7 bytes fit only "あい" (6 bytes).
	/// The emoji takes 4 bytes, so "a" plus the emoji needs 5; with 4 bytes only "a" remains and
	/// half a surrogate pair is never kept.
	/// </summary>
	[Theory]
	[InlineData("abcdef", 4, "abcd")]
	[InlineData("abc", 3, "abc")]
	[InlineData("あいう", 7, "あい")]
	[InlineData("aあ", 3, "a")]
	[InlineData("a\U0001F600b", 4, "a")]
	[InlineData("a\U0001F600b", 5, "a\U0001F600")]
	[InlineData("", 2, "")]
	public void SafeSubstringInByteKeepsWholeCharactersWithinTheBytes(string text, int maxBytes, string expected)
	{
		Assert.Equal(expected, StringExtention.SafeSubstringInByte(text, maxBytes));
	}
}
