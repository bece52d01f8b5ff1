// Stand-in for the Windows Phone plugin's debug log: the message goes to stderr.
using System;

namespace WinPlugin
{
	public static class WinDebug
	{
		public static void Log(string message)
		{
			Console.Error.WriteLine(message);
		}
	}
}
