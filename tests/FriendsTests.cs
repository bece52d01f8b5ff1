/*
 * Checks the friends list built from the served friends, battle invitations sent and received,
 * accepting a battle with only bought lives, adding a friend by id, and an invitation turned down
 * during a random search. OpenFriends starts the game, logs in, and goes through the navigation
 * and multiplayer layers to the friends layer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The friends screen with the served friends: invitations both ways, a friend request by id.
/// </summary>
public class FriendsTests
{
	private static void OpenFriends()
	{
		GameSession.Start();
		GameSession.LogIn();
		EngineDriver.TapHandler("NavigationLayer", "OnButtonFriends");
		EngineDriver.RunFor(0.5f);
		EngineDriver.TapHandler("MultiplayerLayer", "OnButtonFriends");
		EngineDriver.RunFor(0.5f);
	}

	[Fact]
	public void ServedFriendsAreListedABusyFriendIsShownSoAndAPushedInvitationIsOffered()
	{
		if (FreshGame.Run(this)) return;
		OpenFriends();
		Assert.Contains("text_name \"Marcus\"", EngineDriver.Screen());
		Assert.Contains("text_name \"Livia\"", EngineDriver.Screen());

		// The row at index 2 is Livia's, 2002; she is busy, so the answer is a waiting message
		// rather than a battle.
		EngineDriver.TapHandler("FriendScrollElement", "OnButtonAction", null, 2);
		EngineDriver.RunFor(0.5f);
		Assert.Equal("2002", GameServer.requests.Last(r => r.command == "invite_friend_for_battle").parameters["friend_id"]);
		Assert.Contains("\"Busy now: the invitation waits\"", EngineDriver.Screen());

		// A push holding only opponent_id 2001 is an invitation from Marcus. His entry,
		// friendsData[0], turns to NotificationConfirm, and its row action then confirms the
		// invitation.
		GameServer.Push("{\"opponent_id\": 2001}");
		EngineDriver.RunFor(0.5f);
		Assert.Equal(FriendData.RowMode.NotificationConfirm, FriendsManager.friendsData[0].GetRowMode());
		Assert.Contains("\"Invites you to a battle\"", EngineDriver.Screen());
		EngineDriver.TapHandler("FriendScrollElement", "OnButtonAction", null, 1);
		EngineDriver.RunFor(0.5f);
		Assert.Contains(GameServer.requests, r => r.command == "invite_friend_for_battle_confirm" && r.parameters["opponent_id"] == "2001");
	}

	[Fact]
	public void AFriendsBattleIsAcceptedWithBoughtLivesAlone()
	{
		if (FreshGame.Run(this)) return;
		OpenFriends();
		// Pushes zero current and two additional lives, stamped with the current time in a fixed
		// format under the invariant culture, so the text does not change with the machine's
		// settings.
		GameServer.Push("{\"command_parameters\":{\"command_type\":\"update_lives\",\"live_data\":{\"current_lives\":0,\"additional_lives\":2,\"live_time_stamp\":\""
			+ System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "\"}}}");
		GameServer.Push("{\"opponent_id\": 2001}");
		EngineDriver.RunFor(0.5f);

		// Accepting still sends the confirm and shows no not-enough-battles dialog, so the two
		// additional lives are enough.
		EngineDriver.TapHandler("FriendScrollElement", "OnButtonAction", null, 1);
		EngineDriver.RunFor(0.5f);
		Assert.Contains(GameServer.requests, r => r.command == "invite_friend_for_battle_confirm" && r.parameters["opponent_id"] == "2001");
		Assert.False(BaseLayer.IsDisplayed<NotEnoughBattlesDialogLayer>());
	}

	[Fact]
	public void AFriendRequestByIdShowsTheServersAnswerAndTheNewListKeepsTheInvitation()
	{
		if (FreshGame.Run(this)) return;
		OpenFriends();
		// The invitation arrives before the friend list changes, so the new list below can be
		// checked for it.
		GameServer.Push("{\"opponent_id\": 2001}");

		Assert.True(EngineDriver.Type("FriendsLayer/friendIdInput", "2001"));
		EngineDriver.TapHandler("FriendsLayer", "OnAddFriendClick");
		EngineDriver.TapHandler("AddFriendDialogLayer", "ConfirmAddFriend");
		EngineDriver.RunFor(0.5f);
		// 2001 is already a friend, and the dialog's result text says so.
		Assert.Equal("Already in your friends", AddFriendDialogLayer.instance.operationResultText.text);
		EngineDriver.RunFor(3f);

		EngineDriver.Type("FriendsLayer/friendIdInput", "3003");
		EngineDriver.TapHandler("FriendsLayer", "OnAddFriendClick");
		EngineDriver.TapHandler("AddFriendDialogLayer", "ConfirmAddFriend");
		EngineDriver.RunFor(0.5f);
		Assert.Equal("The friend is added", AddFriendDialogLayer.instance.operationResultText.text);
		Assert.True(FriendsManager.isServerFriend(3003));
		// The new list's entry of the same server id keeps the invitation.
		Assert.Equal(FriendData.RowMode.NotificationConfirm, FriendsManager.friendsData[0].GetRowMode());
		// The added 3003 makes a third row.
		Assert.Equal(3, Object.FindObjectsOfType<FriendScrollElement>().Length);
	}

	[Fact]
	public void AnInvitationWhileLookingForARandomOpponentIsTurnedDown()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		GameServer.Push("{\"command_parameters\":{\"command_type\":\"start_multiplayer_layer\",\"data\":{\"state\":0}}}");
		EngineDriver.RunFor(0.5f);

		// With the multiplayer layer started by the push above, the invitation is answered at once
		// with confirm_invite 0, and the friend's notification is left as not received.
		GameServer.Push("{\"opponent_id\": 2001}");
		EngineDriver.RunFor(0.5f);

		Assert.Equal("0", GameServer.requests.Last(r => r.command == "invite_confirm").parameters["confirm_invite"]);
		Assert.Equal(FriendData.NotificationStatus.NotReceived, FriendsManager.friendsData[0].notificationState);
	}
}
