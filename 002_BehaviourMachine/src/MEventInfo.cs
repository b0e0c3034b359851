/*
 * Looks up the event's term record by term_id on every call and hands remaining-time and
 * within-date checks to that record.
 */
using System;

[Serializable]
public class MEventInfo : BaseMEventInfo
{
	public void GetRemainTime (out double aDay, out double aHour, out double aMin) {
		MTerms term = DatabaseHelper.GetMTerms(term_id);
		term.GetRemainTime(out aDay, out aHour, out aMin);
	}
	public bool IsWithInDateTimeTo () {
		MTerms term = DatabaseHelper.GetMTerms(term_id);
		return term.IsWithInDateTimeTo();
	}
}
