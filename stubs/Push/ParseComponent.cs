// Stand-in for the Parse push notification plugin: no push message ever arrives here; the
// receiver is accepted and never called; local notifications are accepted and never shown.
using System;

public static class ParseComponent
{
	public static void SetPushReceiver(Action<string> receiver)
	{
	}

	public static void ScheduleLocalNotification(string message, int id, int delaySeconds)
	{
	}

	public static void CancelLocalNotification(int id)
	{
	}
}
