// Stand-in for the Parse push notification plugin: no push message ever arrives here; the
// receiver is accepted and never called.
using System;

public static class ParseComponent
{
	public static void SetPushReceiver(Action<string> receiver)
	{
	}
}
