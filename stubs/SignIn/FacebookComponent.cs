// Stand-in for the Facebook SDK plugin: sign-in is not available here. Every request answers
// Fail at once, there is no session and no token, and no start intent data ever arrives.
using System;
using System.Collections.Generic;

public static class FacebookComponent
{
	public enum TransactionResult
	{
		Successful,
		Succeeded,
		Fail
	}

	public static void SetIntentDataHandler(Action<Dictionary<string, string>> handler)
	{
	}

	public static void OpenSessionWithLogin(Action<TransactionResult> callback, string[] permissions)
	{
		callback(TransactionResult.Fail);
	}

	public static void GetUserDataAsync(Action<TransactionResult> callback)
	{
		callback(TransactionResult.Fail);
	}

	public static void GetFriendsDataAsync(Action<TransactionResult> callback)
	{
		callback(TransactionResult.Fail);
	}

	public static void SortFriendsAlphabetically(bool isSorted)
	{
	}

	public static void SendRequestToFriend(string message, string friendId, Dictionary<string, string> data, Action<TransactionResult> callback)
	{
		callback(TransactionResult.Fail);
	}

	/// <summary>
	/// Publishing is not available: answers Fail at once.
	/// </summary>
	public static void PublishAction(string ogObjectId, string message, Action<TransactionResult> callback)
	{
		callback(TransactionResult.Fail);
	}

	public static void CloseSession()
	{
	}

	/// <summary>
	/// No token is stored: always empty.
	/// </summary>
	public static string getToken()
	{
		return string.Empty;
	}
}
