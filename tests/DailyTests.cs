/*
 * Checks the daily quest and the daily reward as the player info serves them at login, including
 * their start-awards screens and the single award request, and also tests DailyQuestMenu's parsing
 * on its own. Quest builds the quest message for a chosen win progress and lock. ServePlayerWith
 * adds keys to the stored player-info reply before login.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The daily quest and the daily reward: from the player info through the start awards.
/// </summary>
public class DailyTests
{
	/// <summary>
	/// Builds three quests with targets 3, 1 and 1, the last two already met, so whether all are
	/// done depends only on winProgress. money is pasted before the closing brace, so it must start
	/// with a comma.
	/// </summary>
	private static string Quest(int winProgress, bool isLocked, string money = "")
	{
		return "{ \"quests\": [ { \"localization_key\": \"QuestWinBattles\", \"current_progress\": " + winProgress + ", \"target_progress\": 3 }, "
			+ "{ \"localization_key\": \"QuestUpgradeItem\", \"current_progress\": 1, \"target_progress\": 1 }, "
			+ "{ \"localization_key\": \"QuestPlayFriend\", \"current_progress\": 1, \"target_progress\": 1 } ], "
			+ "\"award\": { \"gold_count\": 100 }, \"seconds_left\": 3600, \"is_locked\": " + (isLocked ? "true" : "false") + money + " }";
	}

	private static void ServePlayerWith(string keys)
	{
		// The keys go in just before the guide_data key, so they must be complete JSON members;
		// Replace leaves the reply unchanged if guide_data is missing.
		GameSession.SetReply("get_char_info", File.ReadAllText(Path.Combine(GameSession.Replies, "get_char_info.json"))
			.Replace("\"guide_data\"", keys + ", \"guide_data\""));
	}

	[Fact]
	public void AQuestNotSeenShowsAfterLoginAndOnceDoneItsAwardIsTaken()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		ServePlayerWith("\"daily_quest\": " + Quest(2, false));
		GameSession.LogIn();
		EngineDriver.RunFor(2f);

		Assert.True(BaseMenu.current_menu is StartAwardsMenu);
		string screen = EngineDriver.Screen();
		Assert.Contains("questDescriptions_0 \"Win battles\"", screen);
		Assert.Contains("\"2 / 3\"", screen);
		Assert.Contains("awardCountText_0 \"100\"", screen);
		// At 2 / 3 the award button stays hidden, and the 3 / 3 push below turns it on.
		Assert.False(DailyQuestLayer.instance.getAwardButton.activeSelf);

		GameServer.Push(Quest(3, false));
		EngineDriver.RunFor(2f);
		Assert.Contains("\"3 / 3\"", EngineDriver.Screen());
		Assert.True(DailyQuestLayer.instance.getAwardButton.activeSelf);

		EngineDriver.TapHandler("DailyQuestLayer", "OnGetAwardButtonClick");
		EngineDriver.RunFor(1f);
		Assert.Contains(GameServer.requests, r => r.command == "get_daily_award");
		// The locked quest pushed after the request carries gold_count 600, which the gold text
		// then shows, and the layer switches to its not-active part.
		GameServer.Push(Quest(3, true, ", \"gold_count\": 600"));
		EngineDriver.RunFor(2f);
		Assert.Contains("goldText \"600\"", EngineDriver.Screen());
		Assert.True(DailyQuestLayer.instance.questNotActiveMainObject.activeSelf);

		EngineDriver.TapHandler("DailyQuestLayer", "OnButtonBackClick");
		EngineDriver.RunFor(1f);
		Assert.True(BaseMenu.current_menu is BattleMapMenu);
	}

	[Fact]
	public void AQuestIsDoneOnlyAtItsTargetsAndIsNewWhenItsTasksChangeOrItsLockEnds()
	{
		if (FreshGame.Run(this)) return;
		DailyQuestMenu.ParseQuestData((IDictionary)MiniJSON_dortador.jsonDecode(Quest(2, false)));
		Assert.False(DailyQuestMenu.IsAllQuestsComplete(DailyQuestMenu.questInfo));
		// isFirstViewSuccess is set by hand so the test can see which later parses clear it.
		DailyQuestMenu.isFirstViewSuccess = true;

		DailyQuestMenu.ParseQuestData((IDictionary)MiniJSON_dortador.jsonDecode(Quest(3, false)));
		Assert.True(DailyQuestMenu.IsAllQuestsComplete(DailyQuestMenu.questInfo));
		Assert.True(DailyQuestMenu.isFirstViewSuccess);
		// Done means reaching exactly the target: 4 of 3 counts as not done.
		DailyQuestMenu.ParseQuestData((IDictionary)MiniJSON_dortador.jsonDecode(Quest(4, false)));
		Assert.False(DailyQuestMenu.IsAllQuestsComplete(DailyQuestMenu.questInfo));

		// A locked quest keeps the flag. The unlocked quest after it clears the flag, and so does
		// a quest list whose third task has a different key.
		DailyQuestMenu.ParseQuestData((IDictionary)MiniJSON_dortador.jsonDecode(Quest(3, true)));
		Assert.True(DailyQuestMenu.isFirstViewSuccess);
		DailyQuestMenu.ParseQuestData((IDictionary)MiniJSON_dortador.jsonDecode(Quest(0, false)));
		Assert.False(DailyQuestMenu.isFirstViewSuccess);
		DailyQuestMenu.isFirstViewSuccess = true;
		DailyQuestMenu.ParseQuestData((IDictionary)MiniJSON_dortador.jsonDecode(Quest(0, false).Replace("QuestPlayFriend", "QuestWinRandom")));
		Assert.False(DailyQuestMenu.isFirstViewSuccess);
	}

	[Fact]
	public void ARewardDueShowsAfterLoginWithTheDaysBeforeClaimedAndIsTakenOnce()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		ServePlayerWith("\"daily_reward_day\": 1");
		GameSession.LogIn();

		Assert.True(BaseLayer.IsDisplayed<DailyRewardDialogLayer>());
		string screen = EngineDriver.Screen();
		Assert.Contains("text_today \"TODAY\"", screen);
		Assert.Contains("text_day \"3 DAY\"", screen);
		DailyRewardCardComponent[] cards = Object.FindObjectOfType<DailyRewardDialogLayer>().cards;
		// With daily_reward_day 1, the first card shows as claimed and the second as today's.
		Assert.Equal(new[] { true, false, false }, cards.Select(c => c.image_checked.gameObject.activeSelf));
		Assert.Equal(new[] { false, true, false }, cards.Select(c => c.text_today.gameObject.activeSelf));
		Assert.Equal("5", Object.FindObjectOfType<DailyRewardDialogLayer>().text_reward_amount.text);

		// Two taps with no frames between them send one take_daily_reward, and the crystals go
		// from the served 10 to 15 with the reward's 5.
		EngineDriver.TapHandler("DailyRewardDialogLayer", "OnButtonTake");
		EngineDriver.TapHandler("DailyRewardDialogLayer", "OnButtonTake");
		EngineDriver.RunFor(2f);

		Assert.Single(GameServer.requests, r => r.command == "take_daily_reward");
		Assert.Equal(15, PlayerData.preferences.crystallsCount);
		Assert.False(BaseLayer.IsDisplayed<DailyRewardDialogLayer>());
		Assert.True(BaseMenu.current_menu is BattleMapMenu);
	}
}
