/// <summary>
/// The build's plugin settings: which plugins the build carries, whether it is a debug build and
/// which store it sells through.
/// </summary>
public class PluginParameters
{
	/// <summary>
	/// Positions in enabledPlugins. MainInterface also reads position 29 (AppsFlyer) by number.
	/// </summary>
	public enum PluginType
	{
		PushNotifications = 2,
		Facebook = 5,
		VK = 6,
		OK = 7,
		Lansato = 8
	}

	public static PluginParameters pluginParameters = new PluginParameters();

	public bool[] enabledPlugins = new bool[30];

	public bool isDebugBuild = false;

	public PluginConstants.StoreNames usedStoreName = PluginConstants.StoreNames.GooglePlay;

	public PluginParameters()
	{
		// This Android build carries the Facebook plugin; the other sign-ins and pushes are off.
		enabledPlugins[(int)PluginType.Facebook] = true;
	}
}
