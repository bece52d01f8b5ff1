// Stand-in for the Google Analytics plugin: screens and timing events are accepted and go nowhere.
public static class GoogleAnalytics
{
	public static void SetScreen(string screenName)
	{
	}

	public static void StartTimingEvent(string category, string name)
	{
	}

	public static void EndTimingEvent(string category, string name, string label = "")
	{
	}
}
