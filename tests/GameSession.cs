using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game as the player does, on a fresh device (a new storage folder; the same one again
/// while <c>AppContext.SetData(GameSession.Device, folder)</c> holds, for a restart) with the main
/// scene; run it in a fresh copy of the game (FreshGame). The game server's replies can be changed
/// for one session.
/// </summary>
public static class GameSession
{
	public static readonly string Root = FindRoot();

	private static readonly string repliesSource = Path.Combine(Root, "stubs", "GameServer", "replies");

	public static string Replies;

	public const string Device = "GameSession.Device";

	public static void Start(string language = "English")
	{
		Environment.SetEnvironmentVariable("ENGINE_SYSTEM_LANGUAGE", language);
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		EngineDriver.Reset(AppContext.GetData(Device) as string ?? Path.Combine(folder, "device"));
		Replies = Path.Combine(folder, "replies");
		Directory.CreateDirectory(Replies);
		foreach (string file in Directory.GetFiles(repliesSource))
		{
			File.Copy(file, Path.Combine(Replies, Path.GetFileName(file)));
		}
		GameServer.repliesFolder = Replies;
		MainScene.Build();
	}

	/// <summary>
	/// From the start to the login screen, then the device login to the main menu.
	/// </summary>
	public static void LogIn()
	{
		RunUntil(() => BaseLayer.IsDisplayed<LoginLayer>(), 60f);
		EngineDriver.TapHandler("LoginLayer", "OnButtonLogin");
		RunUntil(() => BaseMenu.current_menu is BattleMapMenu && BaseLayer.IsDisplayed<MoneyPanelLayer>(), 10f);
		EngineDriver.RunFor(1f);
	}

	/// <summary>
	/// Plays the player's input lines of a file under the root (wait, push, tap PATH, tap
	/// COMPONENT.METHOD [ARG]), a frame after each, as the player does; with until, up to the
	/// first line that holds it; with from, from the first line that holds it on.
	/// </summary>
	public static void Play(string file, string until = null, string from = null)
	{
		foreach (string line in File.ReadAllLines(Path.Combine(Root, file)).SkipWhile(text => from != null && !text.Contains(from)))
		{
			if (until != null && line.Contains(until)) return;
			string[] parts = line.Split(' ', 3);
			if (parts[0] == "wait") EngineDriver.RunFor(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
			else if (parts[0] == "push") GameServer.Push(line.Substring(5));
			else if (parts[0] == "tap" && parts[1].Contains('.')) EngineDriver.TapHandler(parts[1].Split('.')[0], parts[1].Split('.')[1], parts.Length > 2 ? parts[2] : null);
			else if (parts[0] == "tap") EngineDriver.Tap(parts[1]);
			EngineDriver.Frame();
		}
	}

	public static void SetReply(string command, string json)
	{
		File.WriteAllText(Path.Combine(Replies, command + ".json"), json);
	}

	public static void RemoveReply(string command)
	{
		File.Delete(Path.Combine(Replies, command + ".json"));
	}

	public static void RunUntil(Func<bool> condition, float seconds)
	{
		for (float t = 0f; t < seconds && !condition(); t += EngineDriver.FrameTime)
		{
			EngineDriver.Frame();
		}
		if (!condition())
		{
			throw new TimeoutException("not reached in " + seconds + " s; the screen:\n" + EngineDriver.Screen());
		}
	}

	private static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.csproj")))
		{
			dir = Path.GetDirectoryName(dir);
		}
		return dir;
	}
}
