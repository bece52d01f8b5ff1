// Stand-in for the VK plugin: sign-in is not available here. Never connected; login and a
// request box answer Fail at once.
using System;

public static class VKComponent
{
	public enum TransactionResult
	{
		Accepted,
		Fail
	}

	public static bool IsConnected()
	{
		return false;
	}

	public static void Login(Action<TransactionResult> callback)
	{
		callback(TransactionResult.Fail);
	}

	public static void Logout()
	{
	}

	public static void ShowRequestBox(string friendId, string message, string requestKey, Action<TransactionResult> callback)
	{
		callback(TransactionResult.Fail);
	}
}
