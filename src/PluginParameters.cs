using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The build's plugin settings: which plugins the build carries, whether it is a debug build and
/// which store it sells through. The build's settings file (PluginParams/PluginParameters, XML)
/// gives them; a debug build is built with its isDebugBuild on.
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

	public static PluginParameters pluginParameters = Load();

	public bool[] enabledPlugins = new bool[30];

	public bool isDebugBuild = false;

	public PluginConstants.StoreNames usedStoreName = PluginConstants.StoreNames.GooglePlay;

	public PluginParameters()
	{
		// This Android build carries the Facebook plugin; the other sign-ins and pushes are off.
		enabledPlugins[(int)PluginType.Facebook] = true;
	}

	private static PluginParameters Load()
	{
		TextAsset settings = Resources.Load("PluginParams/PluginParameters", typeof(TextAsset)) as TextAsset;
		using (Stream stream = new MemoryStream(settings.bytes))
		{
			return (PluginParameters)new XmlSerializer(typeof(PluginParameters)).Deserialize(stream);
		}
	}
}
