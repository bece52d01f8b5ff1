/*
 * Checks founding a clan through the confirm dialog, kicking a member, changing the description,
 * the clans' leaderboard, and the two checks that stop creation early. OpenCreation takes the
 * player from the navigation bar to the settings layer. ChangeReply edits one stored server reply
 * before login so that a single served value differs.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Clans: founding one and its checks, members, settings, the clans' leaderboard.
/// </summary>
public class ClanTests
{
	[Fact]
	public void ClanIsCreatedAMemberKickedAndItsSettingsStayChanged()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		OpenCreation();

		EngineDriver.TapHandler("ClanSettingsLayer", "OnCreateClanClick");
		EngineDriver.RunFor(0.5f);
		Assert.Contains("errorMessageText \"Enter the name of the clan\"", EngineDriver.Screen());
		Assert.DoesNotContain(GameServer.requests, r => r.command == "check_clan_name_is_free");

		EngineDriver.Type("clanName", "Iron Lions");
		// The error clears as soon as a name is typed, with no frames run in between.
		Assert.DoesNotContain("Enter the name of the clan", EngineDriver.Screen());
		EngineDriver.Type("clanCountry", "Spain");
		EngineDriver.TapHandler("ClanSettingsLayer", "OnCreateClanClick");
		EngineDriver.RunFor(1f);
		// Tap returns whether the path was found; buttons_0 of the two-button dialog goes on with
		// creation.
		Assert.True(EngineDriver.Tap("content_Text2Buttons(Clone)/buttons_0"));
		EngineDriver.RunFor(1f);
		Assert.Equal("Spain", GameServer.requests.FindLast(r => r.command == "create_clan").parameters["country"]);
		Assert.True(BaseLayer.IsDisplayed<ClanLayer>());
		// Neither the clan id 12 nor the member Mira was typed in the form.
		Assert.Equal(12, PlayerData.preferences.clanId);
		Assert.Contains("userNameText \"Mira\"", EngineDriver.Screen());

		// Kick on the row component at index 3, then buttons_1 in its dialog, sends
		// process_kick_player for user 1003, and Mira's row goes away.
		EngineDriver.TapHandler("ClanMemberRowComponent", "OnKickButtonClick", null, 3);
		EngineDriver.RunFor(1f);
		Assert.True(EngineDriver.Tap("content_Text2Buttons(Clone)/buttons_1"));
		EngineDriver.RunFor(1f);
		Assert.Equal("1003", GameServer.requests.FindLast(r => r.command == "process_kick_player").parameters["user_id"]);
		Assert.DoesNotContain("userNameText \"Mira\"", EngineDriver.Screen());

		EngineDriver.TapHandler("ClanLayer", "OnSettingsButtonClick");
		EngineDriver.RunFor(0.5f);
		EngineDriver.Type("clanDescription", "Lions never sleep");
		EngineDriver.TapHandler("ClanSettingsLayer", "OnChangeClanSettingsClick");
		EngineDriver.RunFor(1f);
		// The player goes to the battle tab and back, so the description is checked on a clan
		// layer that has been opened again.
		EngineDriver.TapHandler("NavigationLayer", "OnButtonBattle");
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("NavigationLayer", "OnButtonClansClick");
		EngineDriver.RunFor(1f);

		Assert.Equal("Lions never sleep", GameServer.requests.FindLast(r => r.command == "change_clan_info").parameters["description"]);
		Assert.Contains("clanDescriptionText \"Lions never sleep\"", EngineDriver.Screen());
		// The country shown is Portugal, not the Spain sent with create_clan.
		Assert.Contains("clanCountryText \"Portugal\"", EngineDriver.Screen());
	}

	[Fact]
	public void ClansLeaderboardListsTheServedClansInOrderAndOpensOnesProfile()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		EngineDriver.TapHandler("NavigationLayer", "OnButtonClansClick");
		EngineDriver.RunFor(1f);

		EngineDriver.TapHandler("NoClanLayer", "OnClanLeaderboardClick");
		EngineDriver.RunFor(1f);
		string screen = EngineDriver.Screen();
		// Comparing positions in the screen dump checks the listing order: Red Wolves, then Sea
		// Hawks, then Old Guard.
		Assert.True(screen.IndexOf("\"Red Wolves\"") < screen.IndexOf("\"Sea Hawks\"") && screen.IndexOf("\"Sea Hawks\"") < screen.IndexOf("\"Old Guard\""));

		// The row at index 1 opens Red Wolves, the first one listed, whose member list includes
		// Marcus.
		EngineDriver.TapHandler("ClanRowComponent", "OnClanProfileButtonClick", null, 1);
		EngineDriver.RunFor(1f);
		Assert.True(BaseLayer.IsDisplayed<ClanLayer>());
		Assert.Contains("clanNameText \"Red Wolves\"", EngineDriver.Screen());
		Assert.Contains("userNameText \"Marcus\"", EngineDriver.Screen());
	}

	[Fact]
	public void TitleBelowTheClansMinimumKeepsTheCreationClosed()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		// Only the served minimal_title changes, from 1 to 2, and that alone keeps CreateClanMenu
		// from opening.
		ChangeReply("get_catalogs", "\"minimal_title\": 1", "\"minimal_title\": 2");
		GameSession.LogIn();
		EngineDriver.TapHandler("NavigationLayer", "OnButtonClansClick");
		EngineDriver.RunFor(1f);

		EngineDriver.TapHandler("NoClanLayer", "OnCreateClanClick");
		EngineDriver.RunFor(1f);

		Assert.False(BaseMenu.current_menu is CreateClanMenu);
		Assert.Contains("\"Your title is too low to found a clan\"", EngineDriver.Screen());
	}

	[Fact]
	public void TooFewCrystalsForTheClanAsksNoNameCheck()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		// Being one crystal short of the served 10 stops creation at the crystals dialog, before
		// any name check is sent.
		ChangeReply("get_char_info", "\"crystal_count\": 10", "\"crystal_count\": 9");
		GameSession.LogIn();
		OpenCreation();

		EngineDriver.Type("clanName", "Iron Lions");
		EngineDriver.TapHandler("ClanSettingsLayer", "OnCreateClanClick");
		EngineDriver.RunFor(1f);

		Assert.True(BaseLayer.IsDisplayed<NotEnoughCrystalsDialogLayer>());
		Assert.DoesNotContain(GameServer.requests, r => r.command == "check_clan_name_is_free");
	}

	private static void OpenCreation()
	{
		EngineDriver.TapHandler("NavigationLayer", "OnButtonClansClick");
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("NoClanLayer", "OnCreateClanClick");
		EngineDriver.RunFor(0.5f);
		Assert.True(BaseLayer.IsDisplayed<ClanSettingsLayer>());
	}

	private static void ChangeReply(string command, string from, string to)
	{
		// Asserting that from is in the stored reply makes the test fail if the file no longer
		// contains it, rather than Replace silently changing nothing. The reply has to be set
		// before LogIn.
		string reply = File.ReadAllText(Path.Combine(GameSession.Replies, command + ".json"));
		Assert.Contains(from, reply);
		GameSession.SetReply(command, reply.Replace(from, to));
	}
}
