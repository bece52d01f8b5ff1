/*
 * Checks the leaderboard layer against the served boards. Each test opens the board through
 * OpenLeaderboards, then switches tabs with the layer's OnTabClick handler, passing a tab index as
 * text. A second of frames follows each switch, and the test reads either the screen dump or the
 * tab components. Row order is judged by comparing where the quoted names sit in the screen text.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Leaderboards: the served boards in their tabs, the player's own row.
/// </summary>
public class LeaderboardTests
{
	[Fact]
	public void BoardShowsThePlayersInTheServersOrderAndAnotherTabItsOwn()
	{
		if (FreshGame.Run(this)) return;
		OpenLeaderboards();
		string screen = EngineDriver.Screen();
		// The quotes around each name make the match hit the name's own text field in the dump
		// rather than any longer text that contains it.
		Assert.True(screen.IndexOf("\"Marcus\"") < screen.IndexOf("\"Livia\"") && screen.IndexOf("\"Livia\"") < screen.IndexOf("\"Rufus\""));

		EngineDriver.TapHandler("LeaderBoardLayer", "OnTabClick", "2");
		EngineDriver.RunFor(1f);

		// Tab index 2 must ask for board_type 3, so for this tab the index and the server's board
		// type differ by one.
		Assert.Equal("3", GameServer.requests.FindLast(r => r.command == "get_leader_board").parameters["board_type"]);
		screen = EngineDriver.Screen();
		Assert.True(screen.IndexOf("\"Brutus\"") < screen.IndexOf("\"Player 1001\"") && screen.IndexOf("\"Player 1001\"") < screen.IndexOf("\"Marcus\""));
		Assert.DoesNotContain("\"Rufus\"", screen);
	}

	[Fact]
	public void PlayersOwnRowIsPinnedWithItsPlaceOnlyWhenHeIsNotAmongTheRows()
	{
		if (FreshGame.Run(this)) return;
		OpenLeaderboards();
		LeaderboardTabComponent periodTab = LeaderBoardLayer.instance.leaderboardTabs[0];
		// The period tab pins the player's own row with place 57 while none of its listed rows is
		// his, which is the case where pinning is wanted.
		Assert.Equal(57, periodTab.pinnedRowParent.GetChild(0).GetComponent<LeaderboardShortRowComponent>().position);
		Assert.DoesNotContain(periodTab.tabRecords, row => row.isPlayer);

		EngineDriver.TapHandler("LeaderBoardLayer", "OnTabClick", "2");
		EngineDriver.RunFor(1f);

		LeaderboardTabComponent allTimeTab = LeaderBoardLayer.instance.leaderboardTabs[2];
		// On the all-time tab the player is the second listed row, so the pinned row's first child
		// is hidden and the listed row's highlight is shown instead.
		Assert.False(allTimeTab.pinnedRowParent.GetChild(0).gameObject.activeSelf);
		Assert.True(allTimeTab.tabRecords[1].isPlayer);
		Assert.True(allTimeTab.tabRecords[1].playerHighlight.activeSelf);

		// The friends' board holds his row below the view.
		EngineDriver.TapHandler("LeaderBoardLayer", "OnTabClick", "1");
		EngineDriver.RunFor(1f);
		// The tab components are indexed by the same number passed to OnTabClick: 1 here, 2 above.
		Assert.True(LeaderBoardLayer.instance.leaderboardTabs[1].pinnedRowParent.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void AnotherPlayersBoardsOpenOnTheFirstTabWithoutTheFriendsOne()
	{
		if (FreshGame.Run(this)) return;
		OpenLeaderboards();
		EngineDriver.TapHandler("LeaderBoardLayer", "OnTabClick", "1");
		EngineDriver.RunFor(1f);

		EngineDriver.TapHandler("NavigationLayer", "OnButtonBack");
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("MultiplayerLayer", "OnButtonFriends");
		EngineDriver.RunFor(0.5f);
		// The same row tap in ProfileTests opens the profile whose add_friend request carries
		// 3003, the user_id this board request must carry.
		EngineDriver.TapHandler("FriendScrollElement", "OnButtonProfile", null, 3);
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("OtherPlayerProfileLayer", "OnLeaderboardsDetailClick");
		EngineDriver.RunFor(1f);

		GameServer.Received board = GameServer.requests.FindLast(r => r.command == "get_leader_board");
		Assert.Equal("3003", board.parameters["user_id"]);
		// board_type 1 is expected even though the friends' tab was the last one chosen on the
		// player's own board.
		Assert.Equal("1", board.parameters["board_type"]);
	}

	/// <summary>
	/// Shared opening: a fresh session, login to the map, then the friends navigation button and
	/// the leaderboards button, each followed by a second of frames. It fails the test at once if
	/// the leaderboard layer did not appear.
	/// </summary>
	private static void OpenLeaderboards()
	{
		GameSession.Start();
		GameSession.LogIn();
		EngineDriver.TapHandler("NavigationLayer", "OnButtonFriends");
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("MultiplayerLayer", "OnButtonLeaderboards");
		EngineDriver.RunFor(1f);
		Assert.True(BaseLayer.IsDisplayed<LeaderBoardLayer>());
	}
}
