// Stand-in for the Tele2 operator game center plugin (sign-in and operator billing): not available
// here. The plugin has no instance (not initialised), nobody is logged in, and login and logout
// answer at once with the failure code "fail" and an empty signature.
using System;

public class Tele2GCComponent
{
	public static Tele2GCComponent instance = null;

	public bool isPluginInicialized = false;

	public static bool is_logged_in
	{
		get { return false; }
	}

	public static bool is_embryo
	{
		get { return false; }
	}

	public static void Login(bool isRegisteredUserOnly, Action<string, string> callback)
	{
		callback("fail", string.Empty);
	}

	public static void Logout(Action<string, string> callback)
	{
		callback("fail", string.Empty);
	}
}
