/*
 * Compares the term's from_at and to_at strings, parsed with DateTime.Parse, against the current
 * server time taken from ApiServerTime.Time.
 */
using System;
using UnityEngine;

[Serializable]
public class MTerms : BaseMTerms
{
    public MTerms()
    {
    }


    /// <summary>
    /// Gives the components of to_at minus now, not totals. For example, 1 day 3 h 20 min left
    /// yields 1, 3, 20, and an end already passed gives negative values.
    /// </summary>
    public void GetRemainTime(out double aDay, out double aHour, out double aMin)
    {
        var nowJst = UnixTime.FromUnixTime(ApiServerTime.Time);
        var termTo = DateTime.Parse(to_at);
        var nowTosa = termTo - nowJst;

        aDay = nowTosa.Days;
        aHour = nowTosa.Hours;
        aMin = nowTosa.Minutes;
    }

    public bool IsWithInDateTimeTo()
    {
        var now = UnixTime.FromUnixTime(ApiServerTime.Time);
        var term = DateTime.Parse(to_at);

        if (now.CompareTo(term) < 0)
        {
            return true;
        }

        return false;
    }

    public bool CheckWithinTerm()
    {
        return CheckWithinTerm(from_at, to_at);
    }
    /// <summary>
    /// Both bounds are exclusive, so a time equal to from_at or to_at counts as outside the term.
    /// </summary>
    static public bool CheckWithinTerm(string from_at, string to_at)
    {
        var now = UnixTime.FromUnixTime(ApiServerTime.Time);
        var fromTerms = DateTime.Parse(from_at);
        var tooTerm = DateTime.Parse(to_at);

        if (now.CompareTo(fromTerms) > 0 && now.CompareTo(tooTerm) < 0)
        {
            return true;
        }

        return false;
    }
}
