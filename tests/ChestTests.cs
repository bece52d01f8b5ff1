/*
 * Checks the chest offer from chests.txt in three ways: a full run with its messages and award, a
 * repeated tap, and an offer shown again. For the last two, the chest_menu line has its first five
 * characters dropped and is pushed as the server's message.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The chests the server offers (stubs/GameServer/chests.txt): picking them and their award.
/// </summary>
public class ChestTests
{
	[Fact]
	public void ChestPointOpensTwoChestsWhoseAwardsAreTalliedAndReported()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();

		GameSession.Play("stubs/GameServer/chests.txt", "back_to_main_menu");

		Assert.Equal("Chest_0", GameServer.requests.Single(r => r.command == "start_map_point").parameters["point_id"]);
		// Each chest_opened message carries every chest opened so far, [0] and then [0,2], and the
		// award request repeats the final list with the advert flag at 0.
		Assert.Equal(new[] { "chest_opened:{\"opened\":\"[0]\"}", "chest_opened:{\"opened\":\"[0,2]\"}", "chest_award_get:{\"is_advertise_viewed\":\"0\",\"opened\":\"[0,2]\"}" },
			GameServer.requests.Where(r => r.command == "send_message_to_game_activity").Select(r => r.parameters["command_type"] + ":" + r.parameters["data"]));
		// Single fails unless exactly one award component is active; that component's digit shows
		// 150.
		Assert.Equal(150, Object.FindObjectsOfType<ChestAwardComponent>().Single(award => award.gameObject.activeSelf).digit.number);
	}

	[Fact]
	public void SecondTapOnAnOpenedChestIsIgnored()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		GameServer.Push(File.ReadAllLines(Path.Combine(GameSession.Root, "stubs", "GameServer", "chests.txt")).First(line => line.Contains("chest_menu")).Substring(5));
		EngineDriver.RunFor(1f);

		EngineDriver.TapHandler("ChestController", "OnChestTap", "1");
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("ChestController", "OnChestTap", "1");
		EngineDriver.RunFor(1f);

		// The second tap on chest 1 sends no second message, and the count still says one chest
		// left, so the chest was opened only once.
		Assert.Single(GameServer.requests, r => r.command == "send_message_to_game_activity");
		Assert.Contains("chestCountText \"One chest left to open\"", EngineDriver.Screen());
	}

	[Fact]
	public void ChestsShownAgainStartWithNoneOpened()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		string chestMenu = File.ReadAllLines(Path.Combine(GameSession.Root, "stubs", "GameServer", "chests.txt")).First(line => line.Contains("chest_menu")).Substring(5);
		GameServer.Push(chestMenu);
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("ChestController", "OnChestTap", "1");
		EngineDriver.RunFor(1f);

		// Pushing the same offer again brings the count back to two, even though chest 1 was
		// opened before.
		GameServer.Push(chestMenu);
		EngineDriver.RunFor(1f);

		Assert.Contains("chestCountText \"Two chests left to open\"", EngineDriver.Screen());
	}
}
