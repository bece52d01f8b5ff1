/*
 * Keeps static flags and a pending post for Facebook actions to run later. FacebookLogic calls
 * SetLink or SetLogin, and SetLink hands off to SetLogin once Facebook is already logged in.
 */
#pragma warning disable 649
using UnityEngine;

public static class FacebookDelayedLogic {
	public static bool isNeedLogin = false;
	public static bool isNeedLink = false;
	public static bool isNeedPost = false;
	
	private static string prefsKey = "delayed_fb_logic";

	public struct Post
	{
		public static string ogId = string.Empty;
		public static string str = string.Empty;
	}

	public static void ParseDelayedLogic()
	{
	}
	
	public static void SetLink()
	{
		if (LoginManager.isFacebookLogined) {
			SetLogin();
			return;
		}
	}

	public static void SetLogin()
	{
	}

	public static void SetPost(string ogId, string str)
	{
	}
}
#pragma warning restore 649
