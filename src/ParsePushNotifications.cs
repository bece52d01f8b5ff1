/// <summary>
/// Push notifications: local ones the device shows later (a resource or an upgrade is ready) through
/// the push plugin, and pushes to another player sent through the game server.
/// </summary>
public class ParsePushNotifications
{
	public static bool IsCanSendPushes()
	{
		return PluginParameters.pluginParameters.enabledPlugins[(int)PluginParameters.PluginType.PushNotifications];
	}

	/// <summary>
	/// Shows the message on the device in delaySeconds; a later push with the same id replaces it.
	/// </summary>
	public static void SendLocalPush(string message, int id, int delaySeconds)
	{
		if (IsCanSendPushes())
		{
			ParseComponent.ScheduleLocalNotification(message, id, delaySeconds);
		}
	}

	public static void Cancel(string message, int id)
	{
		if (IsCanSendPushes())
		{
			ParseComponent.CancelLocalNotification(id);
		}
	}

	/// <summary>
	/// A push to the player with this server id; the reply is not needed.
	/// </summary>
	public static void Send(string receiverId, string message, int pushType, string senderId)
	{
		ServerOperations.CallUniversallCommand(ServerOperations.SEND_PUSH_NOTIFICATION, new string[] { "receiver_id", "message", "push_type", "sender_id" },
			new string[] { receiverId, message, pushType.ToString(), senderId }, null);
	}
}
