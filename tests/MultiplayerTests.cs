using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The multiplayer modes the game server drives with its pushes: the random battle and the
/// tournament.
/// </summary>
public class MultiplayerTests
{
	private static bool Sent(string gameActivityCommand)
	{
		return GameServer.requests.Any(r => r.command == "send_message_to_game_activity" && r.parameters["command_type"] == gameActivityCommand);
	}

	[Fact]
	public void TheGridRollsToTheFoundOpponentAndTheBattleStarts()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		GameServer.Push("{\"command_parameters\":{\"command_type\":\"start_multiplayer_layer\",\"data\":{\"state\":0}}}");
		GameSession.RunUntil(() => Sent("ready_to_find_opponent"), 3f);

		GameServer.Push("{\"command_parameters\":{\"command_type\":\"update_enemy_avatar\",\"data\":{\"nickname\":\"Quintus\","
			+ "\"avatar_data\":{\"type\":0,\"id\":9},\"flag_form\":2,\"flag_color\":[40,90,200],\"flag_data\":{\"LeaderBoardScore\":\"120\","
			+ "\"WinCount\":\"8\",\"LoseCount\":\"3\",\"LeaderBoardScorePerTitle\":\"40\",\"WinCountPerTitle\":\"2\",\"LoseCountPerTitle\":\"1\"}}}}");
		GameSession.RunUntil(() => Sent("ready_to_start_battle"), 10f);
		Assert.Equal("Quintus", RandomBattleGridLayer.instance.flagComponent2.playerNameText.text);

		string newBattle = System.IO.File.ReadLines(System.IO.Path.Combine(GameSession.Root, "stubs", "GameServer", "battle.txt")).First().Substring(5);
		GameServer.Push(newBattle);
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>(), 10f);
		Assert.False(BaseLayer.IsDisplayed<RandomBattleGridLayer>());
	}

	[Fact]
	public void TheTournamentShowsItsOpponentsAndLeavingAsksFirst()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		GameServer.Push("{\"command_parameters\":{\"command_type\":\"start_tournament\",\"data\":{\"opponents\":["
			+ "{\"nickname\":\"Decimus\",\"title_id\":1,\"avatar_data\":{},\"flag_form\":1,\"flag_color\":[220,40,40],\"award\":30,\"is_award_in_gold\":true,\"state\":1},"
			+ "{\"nickname\":\"Gaius\",\"title_id\":2,\"avatar_data\":{},\"flag_form\":2,\"flag_color\":[40,150,60],\"award\":60,\"is_award_in_gold\":true,\"state\":0}]}}}");
		EngineDriver.RunFor(0.5f);
		Assert.True(BaseMenu.current_menu is TournamentMenuNew);
		string[] names = Object.FindObjectsOfType<GuardianFlagComponent>().Select(flag => flag.playerNameText.text).ToArray();
		Assert.Equal(new[] { "Decimus", "Gaius" }, names);

		EngineDriver.PressKey(KeyCode.Escape);
		EngineDriver.RunFor(0.5f);
		Assert.True(BaseLayer.IsDisplayed<LeaveFromTournamentDialogLayer>());
		Assert.True(BaseLayer.IsDisplayed<TournamentGridLayer>());
		Assert.False(Sent("player_want_exit_from_tournament"));

		EngineDriver.TapHandler("LeaveFromTournamentDialogLayer", "OnConfirmLeave");
		EngineDriver.RunFor(0.5f);
		Assert.True(Sent("player_want_exit_from_tournament"));
	}
}
