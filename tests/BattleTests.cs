/*
 * Checks one battle round, leaving a battle through its dialog, and the result screen's crystal
 * award. Each test pushes server messages into a logged-in session, then reads the battle layer or
 * the requests the game sent. The battle-start message is read from battle.txt, so the first two
 * tests follow that file's contents.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// A round's rules on the battle screen with the shipped prefab layouts (the whole battle of
/// stubs/GameServer/battle.txt is MapTests').
/// </summary>
public class BattleTests
{
	private static string NewBattle()
	{
		// Takes the first line that mentions new_battle and drops its first five characters; the
		// rest is pushed as the server's message.
		return File.ReadAllLines(Path.Combine(GameSession.Root, "stubs", "GameServer", "battle.txt")).First(line => line.Contains("new_battle")).Substring(5);
	}

	[Fact]
	public void RoundDealsTheServersDamagePlusThePlayedCardsAndEndsAtTheServersHealth()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		GameServer.Push(NewBattle());
		// Waits up to ten seconds for the battle layer and the player's turn, so the skill and
		// fight taps land on that turn.
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>() && BattleLayer.instance.IsPlayerTurn, 10f);
		UnityEngine.EngineDriver.RunFor(1f);

		UnityEngine.EngineDriver.TapHandler("ActiveSkillsComponent", "OnSkillPressed", "0");
		UnityEngine.EngineDriver.RunFor(1f);
		UnityEngine.EngineDriver.TapHandler("BattleLayer", "OnFightButtonClick");
		UnityEngine.EngineDriver.RunFor(1f);
		// The make_turn request carries the chosen skill inside its message JSON; the round_data
		// push that follows is the server's answer to that turn.
		Assert.Contains("\"activated_skill\":\"0\"", GameServer.requests.Last(r => r.command == "make_turn").parameters["message"]);
		GameServer.Push("{\"battle_command_type\":\"round_data\",\"data\":{\"is_first_player\":true,\"attack_animations\":[0,0],\"block_animations\":[0,0],\"receive_damage_animations\":[0,0],"
			+ "\"players\":[{\"skill_id\":0,\"defend_zones\":[0,1],\"attack_zones\":[2]},{\"skill_id\":-1,\"defend_zones\":[2,3],\"attack_zones\":[0]}],"
			+ "\"turn_dump\":{\"is_hit_success\":[true,true],\"is_player_win\":[false,false],\"hits\":[[{\"damage\":\"100\"},{}],[{},{\"damage\":\"40\"}]],\"on_round_end\":[{\"health\":\"790\"},{}]}}}");
		GameSession.RunUntil(() => BattleLayer.instance.IsPlayerTurn, 10f);
		UnityEngine.EngineDriver.RunFor(1f);

		// The thrust card adds its 50 to the server's 100; the player's 800 - 40 ends at the server's 790.
		Assert.Equal("550", BattleLayer.instance.playersUI[1].healthBar.barTextComponent.text);
		Assert.Equal("790", BattleLayer.instance.playersUI[0].healthBar.barTextComponent.text);
		// Using skill 0 in this round leaves its count at 1.
		Assert.Equal(1, Battle.currentBattle.player.activeSkills[0].skillsCount);
	}

	[Fact]
	public void YesInTheLeaveDialogLeavesTheBattle()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		GameServer.Push(NewBattle());
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>() && BattleLayer.instance.IsPlayerTurn, 10f);

		// Escape alone only opens the dialog, and no leave_from_battle goes out until the Yes
		// button is invoked. That button is found by its buttons_ name and its Text, and Single
		// fails unless exactly one button matches.
		UnityEngine.EngineDriver.PressKey(UnityEngine.KeyCode.Escape);
		UnityEngine.EngineDriver.RunFor(1f);
		Assert.DoesNotContain(GameServer.requests, r => r.command == "leave_from_battle");
		DialogLayer.instance.GetComponentsInChildren<UnityEngine.UI.Button>()
			.Single(button => button.name.StartsWith("buttons_") && button.GetComponentInChildren<UnityEngine.UI.Text>().text == "Yes").onClick.Invoke();
		UnityEngine.EngineDriver.RunFor(1f);
		Assert.Contains(GameServer.requests, r => r.command == "leave_from_battle");
	}

	[Fact]
	public void TheResultScreenShowsACrystalsAward()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		GameServer.Push("{\"command_parameters\":{\"command_type\":\"battle_result_menu\",\"data\":{\"is_win\":true,\"crystals\":{\"old_value\":10,\"new_value\":12}}}}");
		UnityEngine.EngineDriver.RunFor(1f);

		// The award is shown as the difference, 12 - 10 = 2.
		Assert.Contains("+2 crystals", UnityEngine.EngineDriver.Screen());
	}
}
