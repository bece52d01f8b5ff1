// Stand-in for the Google account (Google Play games) plugin: sign-in is not available here. The
// plugin has no instance (not initialised), nobody is logged in, login answers false and requests
// answer Fail at once; there is no user and the friend list is empty.
using System;
using System.Collections.Generic;

public class GoogleAccountComponent
{
	public enum TransactionResult
	{
		Accepted,
		Fail
	}

	public static GoogleAccountComponent instance = null;

	public bool isPluginInicialized = false;

	public static bool is_logged_in
	{
		get { return false; }
	}

	public static string user_id
	{
		get { return string.Empty; }
	}

	public static string user_name
	{
		get { return string.Empty; }
	}

	public static List<SocialData> userFriendsGooglePlusBaseInfo = new List<SocialData>();

	public static void Login(Action<bool> callback)
	{
		callback(false);
	}

	public static void Logout()
	{
	}

	public static void GetFriends(Action<TransactionResult> callback)
	{
		callback(TransactionResult.Fail);
	}

	public static void ClearRequests()
	{
	}

	public static void SendRequest(string friendId, Action<TransactionResult> callback)
	{
		callback(TransactionResult.Fail);
	}
}
