// Stand-in for the Xbox Live plugin: sign-in is not available here. The plugin has no instance
// (not initialised), it is never connected, and login, account switch, profile and invite requests
// answer false at once.
using System;

public class XboxLiveComponent
{
	public static XboxLiveComponent instance = null;

	public bool isPluginInicialized = false;

	public static bool isXboxConnected()
	{
		return false;
	}

	public static void Login(Action<bool> callback)
	{
		callback(false);
	}

	public static void SwitchAccount(Action<bool> callback)
	{
		callback(false);
	}

	public static void ShowXboxProfile(string userId, Action<bool> callback)
	{
		callback(false);
	}

	public static void SendInvite(string userId, Action<bool> callback)
	{
		callback(false);
	}
}
