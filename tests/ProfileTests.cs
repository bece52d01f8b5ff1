/*
 * Checks profile screens after a normal login. The first test opens another player's profile from
 * the friends list, with its battle details and the add-friend request. The other two type into
 * the name field of the player's own settings. OpenNameSettings holds the shared path to that
 * field, and each name test then reads the requests, the saved preferences and the screen dump.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Profiles: another player's as the server sends it, and the player's own name.
/// </summary>
public class ProfileTests
{
	[Fact]
	public void AFriendsProfileShowsThatPlayerAndAddingAPlayerSendsTheRequest()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		EngineDriver.TapHandler("NavigationLayer", "OnButtonFriends");
		EngineDriver.RunFor(0.5f);
		EngineDriver.TapHandler("MultiplayerLayer", "OnButtonFriends");
		EngineDriver.RunFor(0.5f);

		// The tap's last argument picks one of the friend rows. The profile it opens is the one
		// whose id, 3003, is checked in the add_friend request at the end.
		EngineDriver.TapHandler("FriendScrollElement", "OnButtonProfile", null, 3);
		EngineDriver.RunFor(1f);
		OtherPlayerProfileLayer profile = OtherPlayerProfileLayer.instance;
		Assert.Equal("Titus", profile.flagComponent.playerNameLabel.text);
		// The level is the title on the ribbon.
		Assert.Equal("Gladiator", string.Concat(profile.flagComponent.ribbonComponent.textObject
			.GetComponentsInChildren<UnityEngine.UI.Text>().Select(letter => letter.text)));
		Assert.Equal(AvatarComponent.flagColors[4], profile.flagComponent.color_rgb);
		Assert.True(profile.addFriendButton.activeSelf);

		EngineDriver.TapHandler("OtherPlayerProfileLayer", "OnBattlesDetailClick");
		EngineDriver.RunFor(0.5f);
		Assert.Contains("allWinsCount \"20\"", EngineDriver.Screen());
		// Back leaves the battle details and returns to the profile, whose add button is used
		// next.
		EngineDriver.TapHandler("NavigationLayer", "OnButtonBack");
		EngineDriver.RunFor(1f);

		EngineDriver.TapHandler("OtherPlayerProfileLayer", "OnAddToFriendsClick");
		// The dialog's confirm handler is called straight after the add tap, with no frames
		// between them, and the request is checked after half a second.
		EngineDriver.TapHandler("AddFriendDialogLayer", "ConfirmAddFriend");
		EngineDriver.RunFor(0.5f);
		Assert.Equal("3003", GameServer.requests.Last(r => r.command == "add_friend").parameters["friend_id"]);
	}

	[Fact]
	public void TheTypedNameIsSentKeptAndShownInTheProfile()
	{
		if (FreshGame.Run(this)) return;
		OpenNameSettings();

		// Typing into the field, with no button tap after it, is expected to send the name and
		// save it to the preferences.
		EngineDriver.Type("ProfileConfigLayer/inputField", "Aurelia");
		EngineDriver.RunFor(0.5f);
		Assert.Equal("Aurelia", GameServer.requests.Last(r => r.command == "change_name").parameters["name"]);
		Assert.Equal("Aurelia", PlayerData.preferences.playerName);

		EngineDriver.TapHandler("NavigationLayer", "OnButtonBack");
		EngineDriver.RunFor(1f);
		Assert.Contains("playerNameText \"Aurelia\"", EngineDriver.Screen());
	}

	[Fact]
	public void AnEmptyNameIsNotSentAndATakenNameIsRefusedWithTheBusyText()
	{
		if (FreshGame.Run(this)) return;
		OpenNameSettings();

		// A single space must count as no name: nothing is sent, and the field shows the current
		// name again.
		EngineDriver.Type("ProfileConfigLayer/inputField", " ");
		EngineDriver.RunFor(0.5f);
		Assert.DoesNotContain(GameServer.requests, r => r.command == "change_name");
		Assert.Contains("[input \"Player 1001\"]", EngineDriver.Screen());

		// A taken name shows the busy text, leaves the saved name as it was and puts the current
		// name back in the field.
		EngineDriver.Type("ProfileConfigLayer/inputField", "Marcus");
		EngineDriver.RunFor(0.5f);
		Assert.Contains("\"This name is taken\"", EngineDriver.Screen());
		Assert.Equal("Player 1001", PlayerData.preferences.playerName);
		Assert.Contains("[input \"Player 1001\"]", EngineDriver.Screen());
	}

	/// <summary>
	/// Starts a session and logs in, opens the profile from the navigation bar, then opens its
	/// settings button, leaving the name field on screen.
	/// </summary>
	private static void OpenNameSettings()
	{
		GameSession.Start();
		GameSession.LogIn();
		EngineDriver.TapHandler("NavigationLayer", "OnButtonProfile");
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("ProfileButtonsLayer", "OnConfigButtonClick");
		EngineDriver.RunFor(0.5f);
	}
}
