/*
 * Creates and cancels notifications through methods on the current Android Unity player activity.
 * The using blocks dispose the Java wrappers after each call. Register sends the date as epoch
 * milliseconds, and the current UTC epoch is computed only for logging.
 */
using UnityEngine;
using System;

public static class NotificationManager
{
	public static void Register( Notification _notification, bool isHalfTimeMessage)
	{
		Debug.LogWarning( string.Format("[NotificationManager.RegisterNotification] Notification: {0}", _notification));
		TimeSpan epochTime = SystemUtils.ComputeEpochTime (_notification.date);
		TimeSpan epochUtcNow = SystemUtils.ComputeEpochTime (DateTime.UtcNow);
		Debug.Log (epochUtcNow);
		Debug.Log (epochTime);
		using ( AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer") )
		{
			using ( AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity") )
			{
				// The argument order and types must match the activity's createNotification
				// method, with the date passed as a long.
				jo.Call ("createNotification", _notification.id, _notification.title, _notification.summary, _notification.message, (long) epochTime.TotalMilliseconds, isHalfTimeMessage);
			}
		}
	}

	public static void CancelNotifications()
	{
		Debug.LogWarning( string.Format("[NotificationManager.CancelNotifications]"));
		using ( AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer") )
		{
			using ( AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity") )
			{
				jo.Call ("cancelNotification");
			}
		}
	}
}
