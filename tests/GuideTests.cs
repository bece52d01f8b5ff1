using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The guides of a new player (no guides done), from the first step.
/// </summary>
public class GuideTests
{
	[Fact]
	public void ANewPlayerIsShownTheBossAndLedToItsPoint()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.SetReply("get_char_info", Regex.Replace(File.ReadAllText(Path.Combine(GameSession.Replies, "get_char_info.json")),
			"\"guide_data\": {[^}]*}", "\"guide_data\": {}"));
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<LoginLayer>(), 60f);
		EngineDriver.TapHandler("LoginLayer", "OnButtonLogin");
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<GuideShowBossAndStartBattleLayer>(), 10f);
		Assert.True(BaseMenu.current_menu is StartMenu);
		EngineDriver.RunFor(4f);

		EngineDriver.TapHandler("GuideShowBossAndStartBattleLayer", "OnCloseBossMarkerClick");
		EngineDriver.RunFor(2f);
		Assert.Contains("bossMarkerButton [button]", EngineDriver.Screen());
		EngineDriver.TapHandler("GuideShowBossAndStartBattleLayer", "OnBossMarkerClick");
		EngineDriver.RunFor(1f);

		Assert.False(BaseLayer.IsDisplayed<GuideShowBossAndStartBattleLayer>());
		Assert.True(BaseLayer.IsDisplayed<GuideMaster_0_overlay>());
		Assert.Contains(GameServer.requests, r => r.command == "update_guide_data" && r.parameters["guide_state"] == "42");
	}
}
