/*
 * Drives the game from a pushed achievements message to its popup, the profile's achievements list
 * and the reward request, and also checks AchievementEntity.SetProgress on its own with a
 * hand-made shape. Each game test starts and logs in, then follows every push or tap with
 * EngineDriver.RunFor so that frames pass before the screen or the requests are read.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements: the served progress, a level gained from the server's count, its reward.
/// </summary>
public class AchievementTests
{
	[Fact]
	public void ALevelReachedShowsThePopupAndItsRewardIsTakenOnceFromTheProfile()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();

		// The server sends a warrior progress of 5, and after one second of frames the popup shows
		// a caption and description that come from it.
		GameServer.Push("{ \"achievements\": [ { \"aid\": \"warrior\", \"progress\": 5 } ] }");
		EngineDriver.RunFor(1f);
		Assert.True(BaseLayer.IsDisplayed<NotificationPopupLayer>());
		Assert.Contains("text_caption \"Warrior\"", EngineDriver.Screen());
		Assert.Contains("text_description \"Won 5 battles\"", EngineDriver.Screen());

		EngineDriver.TapHandler("NavigationLayer", "OnButtonProfile");
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("ProfileButtonsLayer", "OnAchievementsClick");
		EngineDriver.RunFor(1f);
		Assert.Contains("text_name \"Warrior\"", EngineDriver.Screen());
		Assert.Contains("(500 gold to go)", EngineDriver.Screen());
		Assert.Contains("button_get [button]", EngineDriver.Screen());

		// Get is tapped twice on the element, with frames run between the taps; the single request
		// asserted below shows that the second tap sends nothing.
		EngineDriver.TapHandler("AchievementScrollElement", "OnGetClick", null, 1);
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("AchievementScrollElement", "OnGetClick", null, 1);
		EngineDriver.RunFor(1f);

		Assert.Single(GameServer.requests, r => r.command == ServerOperations.GET_ACHIEVEMENT_REWARD && r.parameters["fulfillment"] == "2");
		Assert.Equal(600, PlayerData.preferences.goldCount);
		Assert.DoesNotContain("button_get [button]", EngineDriver.Screen());
		Assert.True(BaseLayer.IsDisplayed<DialogLayer>());
	}

	[Fact]
	public void TwoLevelsReachedByOnePushShowTheirPopupsInTurn()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();

		GameServer.Push("{ \"achievements\": [ { \"aid\": \"warrior\", \"progress\": 5 }, { \"aid\": \"rich\", \"progress\": 1000 } ] }");
		EngineDriver.RunFor(1f);
		Assert.Contains("text_caption \"Warrior\"", EngineDriver.Screen());
		// The second popup waits for the first: at one second only Warrior is checked, and Rich
		// man shows 4.6 seconds later.
		EngineDriver.RunFor(4.6f);
		Assert.Contains("text_caption \"Rich man\"", EngineDriver.Screen());
	}

	[Fact]
	public void EachThresholdReachedIsALevelAndALevelWithoutOneIsNever()
	{
		AchievementsCatalog.AchievementShape shape = new AchievementsCatalog.AchievementShape();
		shape.thresholds = new[] { 1, 5, 0 };
		AchievementEntity achievement = new AchievementEntity(shape);

		// With thresholds 1, 5, 0: progress 0 reaches none; 1 reaches the first, level 1; 4 adds
		// nothing; 500 passes 5 for level 2, but the 0 threshold is never counted, so 501 gains
		// nothing.
		Assert.False(achievement.SetProgress(0));
		Assert.Equal(0, achievement.fulfillment);
		Assert.True(achievement.SetProgress(1));
		Assert.Equal(1, achievement.fulfillment);
		Assert.False(achievement.SetProgress(4));
		Assert.True(achievement.SetProgress(500));
		Assert.Equal(2, achievement.fulfillment);
		Assert.False(achievement.SetProgress(501));
	}
}
