/*
 * Plays map-point scenarios after a normal login. The first test plays a quest point's recorded
 * battle in two parts, split at a marker line so the health bars can be read mid-battle. The
 * second pushes a lives update that turns a fight into the no-lives dialog. The third reads the
 * lightmap data on a gold point's marker models. Checks go to the requests the game sent as well
 * as to the screen dump and components.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The map's points: a quest point's dialog and the battle it leads to, the way out of lives, and
/// the markers' lightmaps.
/// </summary>
public class MapTests
{
	[Fact]
	public void QuestPointLeadsToAWonBattleWhoseAwardReachesTheMoneyPanel()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();

		// The marker text splits the file. This call stops before the first line holding it, and
		// the later call starts at that same line, so together the two calls play each line once.
		GameSession.Play("stubs/GameServer/battle.txt", "ActiveSkillsComponent");
		// Two rounds in, each bar shows its own player's health.
		Assert.Equal("690", BattleLayer.instance.playersUI[0].healthBar.barTextComponent.text);
		Assert.Equal("480", BattleLayer.instance.playersUI[1].healthBar.barTextComponent.text);
		GameSession.Play("stubs/GameServer/battle.txt", null, "ActiveSkillsComponent");

		Assert.Equal("Knight_0_0", GameServer.requests.Single(r => r.command == "start_map_point").parameters["point_id"]);
		Assert.Equal(3, GameServer.requests.Count(r => r.command == "make_turn"));
		Assert.Equal(new[] { "go_to_result_menu", "on_result_menu_close" },
			GameServer.requests.Where(r => r.command == "send_message_to_game_activity").Select(r => r.parameters["command_type"]));
		Assert.True(Battle.currentBattle.isBattleFinished);
		Assert.Equal("Player 1001", Battle.currentBattle.winnerName);
		Assert.Equal(1, PlayerData.preferences.MapPointProgress("Knight_0_0").winCount);
		Assert.True(BaseMenu.current_menu is BattleMapMenu);
		Assert.Contains("goldText \"600\"", EngineDriver.Screen());
	}

	[Fact]
	public void FightWithNoLivesOpensTheNoLivesDialogInsteadOfTheBattle()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		// The update sets lives to zero, stamped with the current local time. The stamp is
		// formatted month first with the invariant culture, so its text does not depend on the
		// machine's culture settings.
		GameServer.Push("{\"command_parameters\":{\"command_type\":\"update_lives\",\"live_data\":{\"current_lives\":0,\"live_time_stamp\":\""
			+ DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "\"}}}");

		Assert.True(EngineDriver.Tap("MapPoint_Knight_0_0"));
		EngineDriver.RunFor(1f);
		// Button 0 of the quest dialog is the fight attempt. With no lives it must open the
		// no-lives dialog and send no start_map_point.
		EngineDriver.TapHandler("MapQuestDialogLayer", "OnButtonClick", "0");
		EngineDriver.RunFor(1f);

		Assert.True(BaseLayer.IsDisplayed<NotEnoughBattlesDialogLayer>());
		Assert.DoesNotContain(GameServer.requests, r => r.command == "start_map_point");
		Assert.Contains("text_price \"19.99 USD\"", EngineDriver.Screen());
	}

	[Fact]
	public void LoadedMarkersCarryTheLightmapSavedUnderTheirName()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();

		LightmapMarker[] marked = MapController.GetMarkerObject("Gold_0").GetComponentsInChildren<LightmapMarker>(true);
		// Markers are searched among inactive children too, and picked by their lighmapMarker
		// field rather than by object name.
		Renderer first = marked.First(m => m.lighmapMarker == "marker_model_0").GetComponent<Renderer>();
		Renderer second = marked.First(m => m.lighmapMarker == "marker_model_1").GetComponent<Renderer>();
		Assert.Equal(0, first.lightmapIndex);
		// Model 0 takes lightmap 0 at half scale with no offset. Model 1 takes lightmap 1 at the
		// same scale, shifted by half along x.
		Assert.Equal(new Vector4(0.5f, 0.5f, 0f, 0f), first.lightmapScaleOffset);
		Assert.Equal(1, second.lightmapIndex);
		Assert.Equal(new Vector4(0.5f, 0.5f, 0.5f, 0f), second.lightmapScaleOffset);
	}
}
