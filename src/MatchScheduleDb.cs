/*
 * Loads the match_schedule table once into a date-sorted array, numbering matches by row order,
 * mapping round names to the Round enum and reading dates as UTC. GetMatchSchedules converts each
 * date to local time and returns the matches that fall on the given local day.
 */
using System;
using System.Collections.Generic;
using ZenvaVio;

public class MatchScheduleDb : Singleton<MatchScheduleDb> {

	#region Constant

	private const string TABLE_NAME = "match_schedule";

	private const string ROUND_COL = "ROUND";
	private const string TEAM_A_COL = "TEAM_A";
	private const string TEAM_B_COL = "TEAM_B";
	private const string DATE_COL = "DATE_UTC";

	#endregion

	#region Property

	public MatchSchedule[] schedules { get; private set; }

	#endregion

	#region Member Function

	public MatchScheduleDb () {
		var table = Database.instance[TABLE_NAME];

		if (null == table) {
			return;
		}

		var list = new List<MatchSchedule>();

		for (int i = 0; i < table.rows.Length; ++i) {
			var schedule = new MatchSchedule();

			var rowKey = table.rows[i];

			// Match numbers are 1-based row positions, assigned before sorting.
			schedule.match = i + 1;
			schedule.round = ParseRound(table[rowKey, ROUND_COL]);
			schedule.teams = new string[2];
			schedule.teams[0] = table[rowKey, TEAM_A_COL];
			schedule.teams[1] = table[rowKey, TEAM_B_COL];
			schedule.dateTime = DateTime.Parse(table[rowKey, DATE_COL], MatchSchedule.dateTimeFormat);
			// Marking the parsed value as Utc makes the later ToLocalTime treat the stored text as
			// UTC.
			schedule.dateTime = DateTime.SpecifyKind(schedule.dateTime, DateTimeKind.Utc);

			list.Add(schedule);
		}

		// GetMatchSchedules stops at the first later day, so this sort must leave schedules in date
		// order.
		list.Sort();
		schedules = list.ToArray();
	}

	/// <summary>
	/// Index i is Round value i, so these entries must stay in enum order.
	/// </summary>
	static string[] ROUND_CONST = new string[] {
		"GROUP_STAGE",
		"ROUND_16",
		"QUATER_FINAL",
		"SEMI_FINAL",
		"3RD_PLACE",
		"FINAL",
	};

	static MatchSchedule.Round ParseRound (string _round) {
		// An unknown name, or an enum longer than this array (logged), returns Round.NONE.
		for (int i = 0; i < ((int)MatchSchedule.Round.MAX); ++i) {
			if (i >= ROUND_CONST.Length) {
				UnityEngine.Debug.LogWarning(string.Format("Array size mismatch. MatchSchedule.Round.MAX={0}, ROUND_CONST.Length={1}", (int)MatchSchedule.Round.MAX, ROUND_CONST.Length));
				break;
			}

			if (_round == ROUND_CONST[i]) {
				return (MatchSchedule.Round)i;
			}
		}

		return MatchSchedule.Round.NONE;
	}

	public MatchSchedule[] GetMatchSchedules (DateTime _date) {
		if (null == schedules) {
			UnityEngine.Debug.LogError("Schedules haven't been initialized yet.");
			return null;
		}

		// Utc and Unspecified inputs both go through ToLocalTime, which treats Unspecified as UTC.
		var date = _date.Kind == DateTimeKind.Local ? _date : _date.ToLocalTime();

		var list = new List<MatchSchedule>();

		for (int i = 0; i < schedules.Length; ++i) {
			var schedule = schedules[i];
			schedule.dateTime = schedule.dateTime.ToLocalTime();
			// The days are compared in local time, so a late-evening UTC match can fall on the
			// next local day.
			if (schedule.dateTime.Date > date.Date) {
				break;
			}
			
			if (schedule.dateTime.Date == date.Date) {
				UnityEngine.Debug.Log(schedule.dateTime.ToString("dd MMMM HH:mm"));
				list.Add(schedule);
			}
		}

		// Returns an empty array when no match falls on that day.
		return list.ToArray();
	}

	#endregion
}
