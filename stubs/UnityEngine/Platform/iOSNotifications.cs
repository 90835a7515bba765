// Stands in for UnityEngine.iOS local notifications (LocalNotification, NotificationServices): what is scheduled is kept in persistentDataPath/local-notifications.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine.iOS
{
	[Flags]
	public enum NotificationType { None = 0, Badge = 1, Sound = 2, Alert = 4 }

	public class LocalNotification
	{
		public DateTime fireDate { get; set; }
		public string alertBody { get; set; }
		public string soundName { get; set; }
	}

	public static class NotificationServices
	{
		static string ScheduledFile => Path.Combine(Application.persistentDataPath, "local-notifications.txt");

		// The user's permission is asked once by the OS; here it is granted.
		public static void RegisterForNotifications(NotificationType types)
		{
			Debug.Log("[iOS] RegisterForNotifications " + types);
		}

		// One line per scheduled notification: fire date (local, ISO), sound name, alert body.
		public static void ScheduleLocalNotification(LocalNotification notification)
		{
			string line = notification.fireDate.ToString("s", CultureInfo.InvariantCulture) + "\t" + notification.soundName + "\t" + notification.alertBody;
			File.AppendAllLines(ScheduledFile, new List<string> { line });
			Debug.Log("[iOS] ScheduleLocalNotification " + line.Replace('\t', ' '));
		}

		public static void CancelAllLocalNotifications()
		{
			File.Delete(ScheduledFile);
		}
	}
}
