/*
 * Drives the logged-in game with taps, key presses and runs of game time, then checks menu and
 * layer state through BaseMenu.current_menu, BaseLayer.IsDisplayed, the EngineDriver.Screen() text
 * and the requests GameServer recorded. Each test calls GameSession.Start and then LogIn before it
 * navigates, and lets game time run after each input before it asserts.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Menus and layers: opening, stacking, going back.
/// </summary>
public class MenuTests
{
	[Fact]
	public void MenuOverMenuThenBackShowsTheFirstMenuAgain()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();

		EngineDriver.TapHandler("NavigationLayer", "OnButtonShop");
		EngineDriver.RunFor(0.5f);
		// The registered shop entry layer is kept here so that Assert.Same can show, after going
		// back, that the same object is still registered rather than a new one.
		BaseLayer entry = BaseLayer.registered_layers[typeof(ShopEntryLayer)];
		Assert.True(BaseMenu.current_menu is EquipMenu);
		Assert.False(BaseLayer.IsDisplayed<BattleMapLayer>());

		Assert.True(EngineDriver.Tap("ShopEntryLayer/buttonSwords"));
		EngineDriver.RunFor(0.5f);
		Assert.True(BaseMenu.current_menu is ShopSectionSwordsMenu);
		Assert.True(BaseLayer.IsDisplayed<ShopSectionSwordsLayer>());
		Assert.False(BaseLayer.IsDisplayed<ShopEntryLayer>());
		// A section stacked over the shop entry shows button_Back, and that button must be gone
		// again once the entry menu returns.
		Assert.Contains("button_Back [button]", EngineDriver.Screen());

		EngineDriver.TapHandler("NavigationLayer", "OnButtonBack");
		EngineDriver.RunFor(0.5f);

		Assert.True(BaseMenu.current_menu is EquipMenu);
		Assert.True(BaseLayer.IsDisplayed<ShopEntryLayer>());
		Assert.False(BaseLayer.IsDisplayed<ShopSectionSwordsLayer>());
		Assert.Same(entry, BaseLayer.registered_layers[typeof(ShopEntryLayer)]);
		Assert.Contains("buttonSwords [button]", EngineDriver.Screen());
		Assert.DoesNotContain("button_Back [button]", EngineDriver.Screen());
	}

	[Fact]
	public void BackKeyHidesTheDialogAndTheMenuStays()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();

		EngineDriver.TapHandler("NavigationLayer", "OnButtonSettings");
		EngineDriver.RunFor(1f);
		Assert.True(BaseLayer.IsDisplayed<SettingsLayer>());

		// Escape closes only the Settings dialog. The battle map menu under it stays, along with
		// its map and navigation layers.
		EngineDriver.PressKey(KeyCode.Escape);
		EngineDriver.RunFor(2f);

		Assert.False(BaseLayer.IsDisplayed<SettingsLayer>());
		Assert.True(BaseMenu.current_menu is BattleMapMenu);
		Assert.True(BaseLayer.IsDisplayed<BattleMapLayer>());
		Assert.True(BaseLayer.IsDisplayed<NavigationLayer>());
	}

	[Fact]
	public void GroundMenuLeavesNothingToGoBackTo()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		// ShowGround makes EquipMenu the bottom menu, so there is no earlier menu and back is
		// unavailable.
		BaseMenu.ShowGround<EquipMenu>();
		Assert.False(BaseMenu.IsBackactionAvailable());

		// Back with nothing to go back to changes nothing.
		BaseMenu.BackActionApply();
		Assert.True(BaseMenu.current_menu is EquipMenu);
		Assert.True(BaseLayer.IsDisplayed<ShopEntryLayer>());

		// Show stacks the money section over EquipMenu, which makes back available. A later
		// ShowGround drops that stack and hides the section's layer.
		BaseMenu.Show<ShopSectionMoneyMenu>();
		Assert.True(BaseMenu.IsBackactionAvailable());
		BaseMenu.ShowGround<EquipMenu>();
		Assert.False(BaseMenu.IsBackactionAvailable());
		Assert.False(BaseLayer.IsDisplayed<ShopSectionMoneyLayer>());
	}

	[Fact]
	public void LayerThatDeclinesTheBackActionPassesItToTheMenu()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		EngineDriver.TapHandler("NavigationLayer", "OnButtonShop");
		EngineDriver.RunFor(0.5f);
		EngineDriver.Tap("ShopEntryLayer/buttonSkills");
		EngineDriver.RunFor(0.5f);
		// The skills section's layer is the first one asked to handle back. After the Escape
		// below, EquipMenu is current and that layer is hidden, so the back action reached the
		// menu.
		Assert.Same(BaseLayer.registered_layers[typeof(ShopSectionSkillsLayer)], BaseLayer.BackHandleLayer());

		EngineDriver.PressKey(KeyCode.Escape);
		EngineDriver.RunFor(0.5f);

		Assert.True(BaseMenu.current_menu is EquipMenu);
		Assert.False(BaseLayer.IsDisplayed<ShopSectionSkillsLayer>());
	}

	[Fact]
	public void QueuedDialogNoticesShowInTurnAndThenWhatWaitsForThemRuns()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		bool finished = false;
		// Two notices are queued: a rate prompt, then a double-purchase notice for the week-lives
		// purchase. The callback is registered after the loop starts and must not run until both
		// are answered.
		InGameNotifications.AddToQueue(InGameNotifications.Type.RateItPrompt);
		InGameNotifications.AddToQueue(InGameNotifications.Type.DoublePurchase, (int)PurchaseHelper.GamePurchases.WeekLives, 1);
		InGameNotifications.CallNotificationLoop();
		InGameNotifications.CallWhenNotificationsFinished(() => finished = true);
		EngineDriver.RunFor(1f);

		EngineDriver.TapHandler("DialogLayer", "PressedOk");
		EngineDriver.RunFor(2f);
		// The first OK has answered the rate prompt and the queue has moved on to the
		// double-purchase dialog. The callback has not run yet.
		Assert.Contains("content_DoublePurchase", EngineDriver.Screen());
		Assert.False(finished);
		EngineDriver.TapHandler("DialogLayer", "PressedOk");
		EngineDriver.RunFor(2f);
		Assert.False(BaseLayer.IsDisplayed<DialogLayer>());
		Assert.True(finished);
	}

	[Fact]
	public void BackPressedAgainWhileADialogClosesAnswersItOnce()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		GameServer.Push("{\"command_parameters\": {\"command_type\": \"back_to_main_menu\", \"data\": {\"is_need_rate\": true}}}");
		EngineDriver.RunFor(2f);
		Assert.True(BaseLayer.IsDisplayed<DialogLayer>());

		// The second Escape comes one frame after the first, while the dialog may still be
		// closing. Exactly one log_stat with e equal to 163 may be sent.
		EngineDriver.PressKey(KeyCode.Escape);
		EngineDriver.Frame();
		EngineDriver.PressKey(KeyCode.Escape);
		EngineDriver.RunFor(2f);
		Assert.False(BaseLayer.IsDisplayed<DialogLayer>());
		Assert.Single(GameServer.requests, r => r.command == "log_stat" && r.parameters["e"] == "163");
	}

	[Fact]
	public void BackKeyOnTheMainMenuOffersToLeaveTheGame()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();

		// Escape on the main menu opens the exit dialog. Cancel closes it without a quit request,
		// and a second Escape followed by OK does request one.
		EngineDriver.PressKey(KeyCode.Escape);
		EngineDriver.RunFor(1f);
		Assert.True(BaseLayer.IsDisplayed<ExitDialogLayer>());
		EngineDriver.TapHandler("ExitDialogLayer", "OnCancelClick");
		EngineDriver.RunFor(1f);
		Assert.False(BaseLayer.IsDisplayed<ExitDialogLayer>());
		Assert.False(EngineDriver.QuitRequested);

		EngineDriver.PressKey(KeyCode.Escape);
		EngineDriver.RunFor(1f);
		EngineDriver.TapHandler("ExitDialogLayer", "OnOkClick");
		EngineDriver.RunFor(1f);
		Assert.True(EngineDriver.QuitRequested);
		EngineDriver.Quit();
		// After Quit, the last recorded request is the logout command.
		Assert.Equal(ConnectionManager.LOGOUT, GameServer.requests[GameServer.requests.Count - 1].command);
	}
}
