using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings panel: its switches kept on the device, the drop-player dialog, the debug tools of a
/// debug build.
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
	public void MusicTurnedOffStaysOffAfterARestartAndOnlyYesDropsThePlayer()
	{
		AppContext.SetData(GameSession.Device, Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
		try
		{
			FreshGame.Run(this, nameof(TurnMusicOff));
			FreshGame.Run(this, nameof(RestartThenDropThePlayer));
		}
		finally
		{
			AppContext.SetData(GameSession.Device, null);
		}
	}

	/// <summary>
	/// The first run, in the shipped build: Settings has no debug tools; the music is turned off and
	/// the game is ended at once, so only the switch has saved it.
	/// </summary>
	private void TurnMusicOff()
	{
		Assert.False(OpenDebugLayerFromSettings());
		Assert.True(EngineDriver.TapHandler("SettingsLayer", "OnButtonMusic"));
	}

	/// <summary>
	/// The next run on the same device: the music is still off; twelve taps on the sound switch ask
	/// to delete the player, No sends nothing, Yes sends drop_me.
	/// </summary>
	private void RestartThenDropThePlayer()
	{
		GameSession.Start();
		GameSession.LogIn();
		EngineDriver.TapHandler("NavigationLayer", "OnButtonSettings");
		EngineDriver.RunFor(1f);
		Assert.Contains("music_slide_button [off]", EngineDriver.Screen());
		Assert.Contains("sound_slide_button [on]", EngineDriver.Screen());

		foreach (string answer in new[] { "left", "right" })
		{
			for (int i = 0; i < 12; i++)
			{
				EngineDriver.TapHandler("SettingsLayer", "OnButtonSound");
			}
			EngineDriver.RunFor(1f);
			Assert.DoesNotContain(GameServer.requests, r => r.command == "drop_me");
			Assert.True(EngineDriver.Tap("DeviceDialog/" + answer));
			EngineDriver.RunFor(1f);
		}
		Assert.Equal(new[] { "drop_me", ConnectionManager.LOGOUT }, GameServer.requests.Skip(GameServer.requests.Count - 2).Select(r => r.command));
		Assert.True(EngineDriver.QuitRequested);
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
