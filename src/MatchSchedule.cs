using System;
using System.Globalization;

/// <summary>
/// One match of the schedule; schedules sort by kick-off time.
/// </summary>
public class MatchSchedule : IComparable<MatchSchedule>
{
	/// <summary>
	/// Rounds in the order of the table's ROUND names.
	/// </summary>
	public enum Round { NONE = -1, GROUP_STAGE, ROUND_16, QUARTER_FINAL, SEMI_FINAL, THIRD_PLACE, FINAL, MAX }

	/// <summary>
	/// How the table's dates read ("2027-06-12 18:00").
	/// </summary>
	public static readonly DateTimeFormatInfo dateTimeFormat = CultureInfo.InvariantCulture.DateTimeFormat;

	public int match;
	public Round round;
	public string[] teams;
	public DateTime dateTime;

	public int CompareTo(MatchSchedule _other)
	{
		return dateTime.ToUniversalTime().CompareTo(_other.dateTime.ToUniversalTime());
	}
}
