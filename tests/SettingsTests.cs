using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings panel: the debug tools of a debug build.
/// </summary>
public class SettingsTests
{
	[Fact]
	public void DebugBuildOpensTheDebugLayerFromSettings()
	{
		if (FreshGame.Run(this)) return;
		// A debug build: a copy of the game's resources with the settings file's debug flag on;
		// its bundles come from the debug address.
		string build = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(Path.Combine(GameSession.Root, "src", "Resources"), "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(build, Path.GetRelativePath(GameSession.Root, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		string settings = Path.Combine(build, "src", "Resources", "PluginParams", "PluginParameters.xml");
		File.WriteAllText(settings, File.ReadAllText(settings).Replace("<isDebugBuild>false", "<isDebugBuild>true"));
		Directory.CreateDirectory(Path.Combine(build, "stubs", "web"));
		Directory.CreateSymbolicLink(Path.Combine(build, "stubs", "web", "debug.example"), Path.Combine(GameSession.Root, "stubs", "web", "cdn.example"));
		Environment.SetEnvironmentVariable("ENGINE_ROOT", build);
		try
		{
			Assert.True(OpenDebugLayerFromSettings());
		}
		finally
		{
			Environment.SetEnvironmentVariable("ENGINE_ROOT", null);
		}
	}

	[Fact]
	public void ShippedBuildKeepsTheDebugLayerClosed()
	{
		if (FreshGame.Run(this)) return;
		Assert.False(OpenDebugLayerFromSettings());
	}

	/// <summary>
	/// Settings, then its debug button: whether the debug layer opened; the test-mode button shows
	/// in the same builds.
	/// </summary>
	private static bool OpenDebugLayerFromSettings()
	{
		GameSession.Start();
		GameSession.LogIn();
		EngineDriver.TapHandler("NavigationLayer", "OnButtonSettings");
		EngineDriver.RunFor(1f);
		bool testMode = EngineDriver.Screen().Contains("test_mode [button]");
		EngineDriver.TapHandler("SettingsLayer", "OnButtonDebug");
		EngineDriver.RunFor(0.5f);
		Assert.Equal(testMode, BaseLayer.IsDisplayed<DebugLayer>());
		return BaseLayer.IsDisplayed<DebugLayer>();
	}
}
