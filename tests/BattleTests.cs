using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// A battle pushed by the game server (stubs/GameServer/battle.txt) through the battle screen with
/// the shipped prefab layouts.
/// </summary>
public class BattleTests
{
	[Fact]
	public void TwoRoundsWithTheFightButtonAliveAndEachBarShowingItsPlayer()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		string[] pushes = File.ReadAllLines(Path.Combine(GameSession.Root, "stubs", "GameServer", "battle.txt"))
			.Where(line => line.StartsWith("push ")).Select(line => line.Substring(5)).ToArray();

		GameServer.Push(pushes[0]);
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>() && BattleLayer.instance.IsPlayerTurn, 10f);
		UnityEngine.EngineDriver.RunFor(1f);
		Assert.Equal("800", BattleLayer.instance.playersUI[0].healthBar.barTextComponent.text);
		Assert.Equal("700", BattleLayer.instance.playersUI[1].healthBar.barTextComponent.text);

		for (int round = 1; round <= 2; round++)
		{
			UnityEngine.EngineDriver.TapHandler("BattleLayer", "OnFightButtonClick");
			UnityEngine.EngineDriver.RunFor(1f);
			Assert.Equal(round, GameServer.requests.Count(r => r.command == "make_turn"));
			GameServer.Push(pushes[round]);
			GameSession.RunUntil(() => BattleLayer.instance.IsPlayerTurn, 10f);
		}
		UnityEngine.EngineDriver.RunFor(1f);

		Assert.Equal(2, Battle.currentBattle.roundCount);
		Assert.Equal("690", BattleLayer.instance.playersUI[0].healthBar.barTextComponent.text);
		Assert.Equal("480", BattleLayer.instance.playersUI[1].healthBar.barTextComponent.text);
	}
}
