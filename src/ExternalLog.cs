using System.Text;
using UnityEngine;

/// <summary>
/// Collects the game's log while collection is on (a multiplayer session) and sends it to the
/// server when collection ends, so that problems in a session can be looked into there.
/// </summary>
public class ExternalLog
{
	private static StringBuilder collected = new StringBuilder();
	private static bool isCollecting = false;

	public static void SetCollection(bool isEnabled)
	{
		if (isEnabled == isCollecting)
		{
			return;
		}
		isCollecting = isEnabled;
		if (isEnabled)
		{
			collected.Length = 0;
			Application.logMessageReceived += OnLogMessage;
		}
		else
		{
			Application.logMessageReceived -= OnLogMessage;
			if (collected.Length > 0)
			{
				ServerOperations.SendExternalLog(collected.ToString());
				collected.Length = 0;
			}
		}
	}

	private static void OnLogMessage(string condition, string stackTrace, LogType type)
	{
		collected.Append(type).Append(": ").Append(condition).Append('\n');
	}
}
