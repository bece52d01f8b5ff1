/*
 * Follows the start from the loader to the main menu under different served replies. The replies
 * are a character reply with changed money, a Russian device language, a removed character reply,
 * and a login refused for maintenance. Each test changes its replies right after Start, while the
 * loader is still running. It then taps login itself so it can check the screens in between, and
 * it ends with checks on the recorded requests and the screen dump.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// From the start to the main menu: bundle loader, localizations, login, catalogs, player data.
/// </summary>
public class StartTests
{
	[Fact]
	public void LoaderThenLoginThenMainMenuWithTheServedMoney()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		// Both Replace calls must match the served text exactly, spacing included. string.Replace
		// changes nothing when the text is absent, and the 777 and 33 checks below would then
		// fail.
		GameSession.SetReply("get_char_info", File.ReadAllText(Path.Combine(GameSession.Replies, "get_char_info.json"))
			.Replace("\"gold_count\": 500", "\"gold_count\": 777").Replace("\"crystal_count\": 10", "\"crystal_count\": 33"));

		// The loader's progress is detected as a quoted screen text ending in a percent sign, and
		// it must appear within five seconds.
		GameSession.RunUntil(() => EngineDriver.Screen().Contains("%\""), 5f);
		Assert.True(BaseLayer.IsDisplayed<AssetBundleLoaderLayer>());
		// Of the four tab component types, only the first is expected to exist at this point; the
		// test waits until its image is drawn fully white.
		GameSession.RunUntil(() => Object.FindObjectOfType<KarlTabComponent>().karlImage.workColor == Color.white, 10f);
		Assert.Null(Object.FindObjectOfType<GirlTabComponent>());
		Assert.Null(Object.FindObjectOfType<MonstrTabComponent>());
		Assert.Null(Object.FindObjectOfType<SkillTabComponent>());

		GameSession.RunUntil(() => BaseLayer.IsDisplayed<LoginLayer>(), 60f);
		Assert.True(MainInterface.isBundlesLoaded);
		Assert.False(BaseLayer.IsDisplayed<AssetBundleLoaderLayer>());

		EngineDriver.TapHandler("LoginLayer", "OnButtonLogin");
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<MoneyPanelLayer>(), 10f);
		EngineDriver.RunFor(1f);

		string screen = EngineDriver.Screen();
		Assert.True(BaseMenu.current_menu is BattleMapMenu);
		Assert.True(BaseLayer.IsDisplayed<NavigationLayer>());
		Assert.Contains("goldText \"777\"", screen);
		Assert.Contains("crystalsText \"33\"", screen);
		Assert.Contains(GameServer.requests, r => r.command == ServerOperations.GET_PLAYER_INFO);
	}

	[Fact]
	public void ServedTextsShowInTheDeviceLanguage()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start("Russian");
		// The wait is on the Russian text reaching the screen, so it covers the served
		// localization being shown, not only being requested.
		GameSession.RunUntil(() => EngineDriver.Screen().Contains("Кузнец Карл"), 30f);

		Assert.Equal("Кузнец Карл куёт мечи для чемпионов арены.", Localizations.GetString("LordDescKarl"));
		Assert.Contains(GameServer.requests, r => r.command == "get_preload_localizations" && r.parameters["lang_id"] == "ru");
		GameSession.LogIn();
		// A string read only after login must also come in Russian.
		Assert.Equal("Удалить вашего игрока с сервера?", Localizations.GetString("drop_user_question"));
	}

	[Fact]
	public void FailedPlayerInfoLeavesTheLoginScreen()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		// With the character reply removed, the login's player-info request gets no reply file.
		// Five seconds after the tap the game must still be on the login menu.
		GameSession.RemoveReply("get_char_info");
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<LoginLayer>(), 60f);

		EngineDriver.TapHandler("LoginLayer", "OnButtonLogin");
		EngineDriver.RunFor(5f);

		Assert.True(BaseMenu.current_menu is LoginMenuUI);
		Assert.True(BaseLayer.IsDisplayed<LoginLayer>());
		Assert.False(BaseLayer.IsDisplayed<MoneyPanelLayer>());
		Assert.Contains(GameServer.requests, r => r.command == ServerOperations.GET_PLAYER_INFO);
	}

	[Fact]
	public void LicenceCheckAskedAfterLoginIsReportedRefused()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();

		Assert.Contains(GameServer.requests, r => r.command == ServerOperations.NEED_CHECK_LICENCE);
		GameServer.Received report = GameServer.requests.Find(r => r.command == ServerOperations.SEND_LICENCE_RESULT);
		// The result is sent as the enum value's number in decimal text.
		Assert.Equal(((int)LicenseCheckComponent.LicenseStatus.NotLicensed).ToString(), report.parameters["result"]);
	}

	[Fact]
	public void LoginRefusedForTechnicalWorkShowsTheNoticeThenReconnects()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		// The normal login reply is kept here so it can be restored after the maintenance notice.
		string login = File.ReadAllText(Path.Combine(GameSession.Replies, "login.json"));
		GameSession.SetReply("login", "{ \"error\": \"TechnicalWork\" }");
		GameSession.RunUntil(() => BaseLayer.IsDisplayed<LoginLayer>(), 60f);

		EngineDriver.TapHandler("LoginLayer", "OnButtonLogin");
		EngineDriver.RunFor(1f);
		Assert.True(MainInterface.isTechnicalWorkOnServer);
		Assert.Contains("WorkTitle \"Maintenance\"", EngineDriver.Screen());
		// Escape on the notice opens the exit dialog, and cancelling it leaves the game to retry
		// on its own. Once the normal login reply is restored, the game must reach the map within
		// twelve seconds with the maintenance flag and notice gone.
		EngineDriver.PressKey(KeyCode.Escape);
		EngineDriver.RunFor(0.5f);
		Assert.True(BaseLayer.IsDisplayed<ExitDialogLayer>());
		EngineDriver.TapHandler("ExitDialogLayer", "OnCancelClick");

		GameSession.SetReply("login", login);
		GameSession.RunUntil(() => BaseMenu.current_menu is BattleMapMenu, 12f);
		Assert.False(MainInterface.isTechnicalWorkOnServer);
		Assert.DoesNotContain("WorkTitle", EngineDriver.Screen());
	}
}
