/*
 * Drives the multiplayer flows the server leads, by replaying recorded session files and by
 * pushing single server messages. It then checks the send_message_to_game_activity commands the
 * game answered with. Sent looks for one such command type among the recorded requests. Pushes
 * pulls the push lines out of a session file, so a test can stop playback early and send those
 * messages one at a time. Each test starts a fresh session and logs in first.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The multiplayer modes the game server drives with its pushes: the random battle and the
/// tournament, from its point on the map.
/// </summary>
public class MultiplayerTests
{
	private static bool Sent(string gameActivityCommand)
	{
		// True as soon as any recorded request is a game-activity message of that type; the order
		// and number of such messages are ignored.
		return GameServer.requests.Any(r => r.command == "send_message_to_game_activity" && r.parameters["command_type"] == gameActivityCommand);
	}

	/// <summary>
	/// The pushes of a session file of stubs/GameServer (the README's player input).
	/// </summary>
	private static string[] Pushes(string file)
	{
		// Cutting the five characters of the push prefix leaves the same message text that
		// GameSession.Play would push for that line.
		return File.ReadAllLines(Path.Combine(GameSession.Root, "stubs", "GameServer", file))
			.Where(line => line.StartsWith("push ")).Select(line => line.Substring(5)).ToArray();
	}

	[Fact]
	public void TheRandomPointLeadsThroughTheGridToTheFoundOpponentsBattle()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();

		// Playback stops before the first line holding new_battle, so the opponent must already be
		// on the grid while the battle has not begun. The file's last push is sent by hand further
		// down.
		GameSession.Play("stubs/GameServer/random_battle.txt", "new_battle");

		Assert.Equal("Multiplayer_0", GameServer.requests.Single(r => r.command == "start_map_point").parameters["point_id"]);
		Assert.True(Sent("ready_to_find_opponent"));
		Assert.True(Sent("ready_to_start_battle"));
		Assert.Equal("Quintus", RandomBattleGridLayer.instance.flagComponent2.playerNameText.text);
		// The ribbon's text is spread over child Text components; joined in child order they must
		// spell the title.
		Assert.Equal("Recruit", string.Concat(RandomBattleGridLayer.instance.flagComponent2.titleRibbonScript.textObject.GetComponentsInChildren<UnityEngine.UI.Text>().Select(letter => letter.text)));

		GameServer.Push(Pushes("random_battle.txt").Last());
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>() && BattleLayer.instance.IsPlayerTurn, 10f);
		Assert.False(BaseLayer.IsDisplayed<RandomBattleGridLayer>());
		Assert.True(Battle.currentBattle.isRealPlayer);
		Assert.Equal("Quintus", Battle.currentBattle.enemy.alias);
	}

	[Fact]
	public void TheTournamentPointShowsItsOpponentsAndLeavingAsksFirst()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		GameSession.Play("stubs/GameServer/tournament.txt", "start_tournament");
		Assert.Equal("Tournament_0", GameServer.requests.Single(r => r.command == "start_map_point").parameters["point_id"]);
		// Playback stopped before start_tournament, and the file's first push is then sent alone,
		// so the tournament menu and its opponents can be checked before anything else arrives.
		GameServer.Push(Pushes("tournament.txt")[0]);
		EngineDriver.RunFor(0.5f);
		Assert.True(BaseMenu.current_menu is TournamentMenuNew);
		string[] names = Object.FindObjectsOfType<GuardianFlagComponent>().Select(flag => flag.playerNameText.text).ToArray();
		Assert.Equal(new[] { "Decimus", "Gaius" }, names);

		// Escape on the tournament must only open the leave dialog over the grid. No exit message
		// is sent until the leave is confirmed.
		EngineDriver.PressKey(KeyCode.Escape);
		EngineDriver.RunFor(0.5f);
		Assert.True(BaseLayer.IsDisplayed<LeaveFromTournamentDialogLayer>());
		Assert.True(BaseLayer.IsDisplayed<TournamentGridLayer>());
		Assert.False(Sent("player_want_exit_from_tournament"));

		EngineDriver.TapHandler("LeaveFromTournamentDialogLayer", "OnConfirmLeave");
		EngineDriver.RunFor(0.5f);
		Assert.True(Sent("player_want_exit_from_tournament"));
	}

	[Fact]
	public void ThePushedTournamentPresentationTurnsTheMapToItsPoint()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		// The presentation is started by pushing back_to_main_menu with its flag set. Five seconds
		// of frames leave time for the presentation layer to open.
		GameServer.Push("{\"command_parameters\": {\"command_type\": \"back_to_main_menu\", \"data\": {\"is_need_present_tournament_mode\": true}}}");
		EngineDriver.RunFor(5f);
		Assert.True(BaseLayer.IsDisplayed<GuideTournamentModePresentLayer>());

		EngineDriver.TapHandler("GuideTournamentModePresentLayer", "OnCloseButtonClick");
		EngineDriver.RunFor(3f);
		Assert.False(BaseLayer.IsDisplayed<GuideTournamentModePresentLayer>());
		Assert.Equal(2, PlayerData.Guides["TournamentModePresentation"]);
		// Unity's == on Vector3 allows tiny float differences, so a marker that settles very close
		// to unit scale still passes.
		Assert.True(MapController.GetMarkerObject("Tournament_0").transform.localScale == Vector3.one);
	}

	[Fact]
	public void TheGuardianPointsFightWaitsForTheServerWithItsButtonsHiddenAndClosesOnItsAnswer()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		EngineDriver.Tap("MapPoint_Guardian_0");
		EngineDriver.RunFor(2f);
		// The fight button must be visible before the tap, so that its hiding afterwards can be
		// traced to the tap while the request is in flight.
		Assert.True(MapGuardianDialogLayer.instance.fightButtonObject.activeSelf);

		EngineDriver.TapHandler("MapGuardianDialogLayer", "OnFightButtonClick");
		EngineDriver.RunFor(1f);
		Assert.Equal("Guardian_0", GameServer.requests.Single(r => r.command == "start_map_point").parameters["point_id"]);
		Assert.False(MapGuardianDialogLayer.instance.fightButtonObject.activeSelf);
		// One more second lets the server's answer arrive, and the dialog must then be closed.
		EngineDriver.RunFor(1f);
		Assert.False(BaseLayer.IsDisplayed<MapGuardianDialogLayer>());
	}

	[Fact]
	public void TheNextBattleFromTheWheelScreenSearchesForAnOpponentAgain()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		GameSession.Play("stubs/GameServer/random_battle.txt", "new_battle");

		// The wheel screen of a lost battle, then the next battle's search.
		GameServer.Push("{\"command_parameters\":{\"command_type\":\"start_multiplayer_layer\",\"data\":{\"state\":3,\"new_glory\":1}}}");
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("RandomBattleGridLayer", "OnStartNextBattleClick");
		// The search's first push follows the tap at once and the second comes two seconds later.
		// Eight more seconds are then run before the checks.
		GameServer.Push(Pushes("random_battle.txt")[0]);
		EngineDriver.RunFor(2f);
		GameServer.Push(Pushes("random_battle.txt")[1]);
		EngineDriver.RunFor(8f);

		Assert.True(Sent("on_player_want_next_battle"));
		// A count of 2 means the search ran again: one ready_to_start_battle from the played file
		// and one from this next battle.
		Assert.Equal(2, GameServer.requests.Count(r => r.command == "send_message_to_game_activity" && r.parameters["command_type"] == "ready_to_start_battle"));
	}
}
