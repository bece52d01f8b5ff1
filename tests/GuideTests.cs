/*
 * Plays a new player's first session from start to finish. The guide progress is removed from the
 * served character reply before login. The login is tapped by hand, the recorded input file is
 * played, and the test then checks the requests the game sent and the menu and guide layer it
 * ended on.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The guides of a new player (no guides done): stubs/GameServer/new_player.txt from the first step.
/// </summary>
public class GuideTests
{
	[Fact]
	public void ANewPlayerIsLedFromTheBossThroughTheShopAndHisBattleToTheSkills()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		// The regex empties the guide_data object, so the player counts as having done no guide.
		// [^}]* stops at the first closing brace, so the object must hold no nested braces. The
		// reply is written while the game is still loading, before the login tap.
		GameSession.SetReply("get_char_info", Regex.Replace(File.ReadAllText(Path.Combine(GameSession.Replies, "get_char_info.json")),
			"\"guide_data\": {[^}]*}", "\"guide_data\": {}"));
		// GameSession.LogIn is not used here because it waits for the battle map menu, while a new
		// player is expected to stop at the boss guide under the start menu.
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<LoginLayer>(), 60f);
		EngineDriver.TapHandler("LoginLayer", "OnButtonLogin");
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<GuideShowBossAndStartBattleLayer>(), 10f);
		Assert.True(BaseMenu.current_menu is StartMenu);
		EngineDriver.RunFor(4f);

		GameSession.Play("stubs/GameServer/new_player.txt");

		Assert.Contains(GameServer.requests, r => r.command == "update_guide_data" && r.parameters["guide_name"] == Guides.crixusAlertGuideName && r.parameters["guide_state"] == "1");
		Assert.Contains(GameServer.requests, r => r.command == "start_map_point" && r.parameters["point_id"] == "Master_0");
		string[] commands = GameServer.requests.Select(r => r.command).ToArray();
		Assert.Contains("upgrade_item", commands);
		Assert.Equal(2, commands.Count(c => c == "make_turn"));
		Assert.Equal(6, PlayerData.Guides[Guides.crixusAlertGuideName]);
		Assert.True(BaseMenu.current_menu is ShopSectionSkillsMenu);
		Assert.True(BaseLayer.IsDisplayed<GuidePurchaseSkillLayer>());
		Assert.Contains(GameServer.requests, r => r.command == "upgrade_skill" && r.parameters["skill_id"] == "13");
		Assert.Equal(13, GuidePurchaseSkillLayer.instance.movedSkillPicture.skillId);
	}
}
