// Stand-in for the AppsFlyer attribution plugin: not available here. The plugin has no instance
// (not initialised), the device id and install referrer are empty, and events are accepted and
// go nowhere.
using System;

public class AppsFlyerComponent
{
	public static AppsFlyerComponent instance = null;

	public bool isPluginInicialized = false;

	/// <summary>
	/// Kept but never called: the plugin never initialises here.
	/// </summary>
	public static Action onFinishInitialize;

	public static string UID
	{
		get { return string.Empty; }
	}

	public static string INSTALL_REFERRER
	{
		get { return string.Empty; }
	}

	public static void SendTutorialComplete()
	{
	}
}
