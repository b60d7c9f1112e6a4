using System;
using ZenvaVio;

/// <summary>
/// Asks the phone to notify the player of each match still to come, at its kick-off in local time.
/// </summary>
public class MatchNotification : Singleton<MatchNotification>
{
	public void RegisterAllNotifications()
	{
		MatchSchedule[] schedules = MatchScheduleDb.instance.schedules;
		if (null == schedules) {
			return;
		}

		foreach (MatchSchedule schedule in schedules) {
			if (schedule.dateTime.ToUniversalTime() <= DateTime.UtcNow) {
				continue;
			}
			string title = Localization.TryGet("NOTIF_MATCH_TITLE");
			string summary = schedule.teams[0] + " - " + schedule.teams[1];
			string message = string.Format(Localization.TryGet("NOTIF_MATCH_MESSAGE"), schedule.teams[0], schedule.teams[1]);
			NotificationManager.Register(new Notification(schedule.match, title, summary, message, schedule.dateTime.ToLocalTime()), false);
		}
	}

	public void CancelNotifications()
	{
		NotificationManager.CancelNotifications();
	}
}
