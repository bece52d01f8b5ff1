// Stand-in for the Game Center plugin: sign-in is not available here. The plugin has no
// instance (not initialised), nobody is logged in, login and every request answer false at once,
// there is no user data and the friend list is empty.
using System;
using System.Collections.Generic;

public class GameCenterComponent
{
	public static GameCenterComponent instance = null;

	public bool isPluginInicialized = false;

	public static bool is_logined
	{
		get { return false; }
	}

	/// <summary>
	/// Null: nobody is logged in.
	/// </summary>
	public static SocialData user_data = null;

	public static List<SocialData> friends_data = new List<SocialData>();

	public static void Login(Action<bool> callback)
	{
		callback(false);
	}

	public static void Logout()
	{
	}

	public static void GetFriends(Action<bool> callback)
	{
		callback(false);
	}

	public static void LoadAchievements(Action<bool> callback)
	{
		if (callback != null)
		{
			callback(false);
		}
	}

	public static void SendFriendRequest(string friendId, string message, Action<bool> callback)
	{
		callback(false);
	}

	public static void SendFriendIvitation(string friendId, string message, Action<bool> callback)
	{
		callback(false);
	}
}
