// Stand-in for the Odnoklassniki (OK) plugin: sign-in is not available here. Never logged in;
// login, requests, invitations and posts answer Fail at once with no ids.
using System;

public static class OKComponent
{
	public enum TransactionResult
	{
		Accepted,
		Fail
	}

	public static bool IsLoggedIn
	{
		get { return false; }
	}

	public static void Login(Action<TransactionResult> callback)
	{
		callback(TransactionResult.Fail);
	}

	public static void Logout()
	{
	}

	public static void SendRequestToFriend(string message, string friendId, Action<TransactionResult, string[]> callback)
	{
		callback(TransactionResult.Fail, new string[0]);
	}

	public static void InviteFriend(string message, string friendId, Action<TransactionResult, string[]> callback)
	{
		callback(TransactionResult.Fail, new string[0]);
	}

	/// <summary>
	/// Posting is not available: answers Fail at once.
	/// </summary>
	public static void PostMediaTopic(string attachmentId, string message, Action<TransactionResult> callback)
	{
		callback(TransactionResult.Fail);
	}
}
