/*
 * Tests the shop and its dialogs, each starting a logged-in session and then opening a section or
 * pushing a server command. The private helpers wrap the driver. OpenSection goes from the
 * navigation layer through the shop entry to a section. Tap fires a handler on the nth matching
 * component and then runs two seconds of game time. Dialog reads the registered booster dialog.
 * PushBackToMainMenu sends a back_to_main_menu command with the given data. Results are read from
 * the screen text, PlayerData.preferences and the requests GameServer recorded.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop from the main menu: items and skills bought, upgraded, equipped and put in a slot, the
/// money shop's unpaid store, boosters and artefacts; the rules of prices and booster levels.
/// </summary>
public class ShopTests
{
	/// <summary>
	/// Runs a second of game time after each of the two taps, so the section's layer is displayed
	/// before the caller taps inside it.
	/// </summary>
	private static void OpenSection(string button)
	{
		EngineDriver.TapHandler("NavigationLayer", "OnButtonShop");
		EngineDriver.RunFor(1f);
		EngineDriver.Tap("ShopEntryLayer/" + button);
		EngineDriver.RunFor(1f);
	}

	/// <summary>
	/// nth picks which of several matching components gets the tap. For example, 2 targets the
	/// third sword element in the list.
	/// </summary>
	private static void Tap(string component, string method, int nth = 0)
	{
		EngineDriver.TapHandler(component, method, null, nth);
		EngineDriver.RunFor(2f);
	}

	/// <summary>
	/// Returns the registered instance itself, so tests can read its labels and buttons directly.
	/// </summary>
	private static BoosterViewDialogLayer Dialog()
	{
		return (BoosterViewDialogLayer)BaseLayer.registered_layers[typeof(BoosterViewDialogLayer)];
	}

	/// <summary>
	/// data is pasted into the JSON unquoted, so it must itself be a JSON value. For example,
	/// {"artifacts": [0, 1]} becomes the command's data object.
	/// </summary>
	private static void PushBackToMainMenu(string data)
	{
		GameServer.Push("{\"command_parameters\": {\"command_type\": \"back_to_main_menu\", \"data\": " + data + "}}");
		EngineDriver.RunFor(2f);
	}

	[Fact]
	public void SwordBoughtUpgradedAndEquippedInItsDetails()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		OpenSection("buttonSwords");

		Assert.True(EngineDriver.FindDisplayed("ShopAmmunitionScrollElement(Clone)#2").GetComponent<ShopAmmunitionScrollElement>().upgradeButtonObject.activeSelf);
		// The served character info holds 500 gold. The first upgrade costs 100 and the second
		// costs 50, giving the 400 and 350 checked below.
		Tap("ShopAmmunitionScrollElement", "OnTradeButton", 2);
		Tap("DialogLayer", "PressedOk");
		Assert.Contains("goldText \"400\"", EngineDriver.Screen());
		Tap("ShopAmmunitionScrollElement", "OnTradeButton", 2);
		Tap("DialogLayer", "PressedOk");
		Assert.Contains("goldText \"350\"", EngineDriver.Screen());
		Assert.Equal(2, PlayerData.preferences.weaponsInfo[2].level);
		Assert.Equal(2, GameServer.requests.Count(r => r.command == "upgrade_item" && r.parameters["id"] == "2"));

		// Tapping the element itself, rather than its trade button, opens the item details
		// captioned Iron sword.
		EngineDriver.Tap("ShopAmmunitionScrollElement(Clone)#2");
		EngineDriver.RunFor(1f);
		Assert.Contains("text_caption \"Iron sword\"", EngineDriver.Screen());
		Tap("ItemDetailsLayer", "OnEquipButton");
		// Equipping hides the equip button and sends EQUIP_ITEM with equipped_weapon 1.
		Assert.Equal(1, PlayerData.preferences.equippedWeapon);
		Assert.False(ItemDetailsLayer.instance.button_equip.gameObject.activeSelf);
		Assert.Contains(GameServer.requests, r => r.command == ServerOperations.EQUIP_ITEM && r.parameters["equipped_weapon"] == "1");
	}

	[Fact]
	public void SkillBoughtInItsPackDialogGoesIntoAFreeSlot()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		OpenSection("buttonSkills");

		EngineDriver.Tap("ShopSkillScrollElement(Clone)#1");
		EngineDriver.RunFor(1f);
		Tap("ItemSkillDeailsLayer", "OnTradeButton");
		Assert.True(BaseLayer.IsDisplayed<SkillsBuyDialogLayer>());
		Tap("SkillsBuyDialogLayer", "OnRestocClick");

		// Restocking gives five of skill 13 and puts it in the first of three active slots. The
		// server receives the slots joined by semicolons, with 0 for each empty slot.
		Assert.Equal(5, PlayerData.preferences.skillsInfo[13].itemsCount);
		Assert.Equal(13, PlayerData.preferences.activeSkills[0]);
		Assert.Contains(GameServer.requests, r => r.command == "update_active_skills" && r.parameters["active_skills"] == "13;0;0");
		string screen = EngineDriver.Screen();
		Assert.Contains("skill_description_0 \"Heal\"", screen);
		Assert.Contains("crystalsText \"3\"", screen);
	}

	[Fact]
	public void MoneyShopListsThePacksAndAPurchaseEndsUnpaid()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		OpenSection("buttonResources");
		EngineDriver.RunFor(1f);
		Assert.Contains("text_amount \"Battles for a week\"", EngineDriver.Screen());

		EngineDriver.Tap("MoneyScrollElement(Clone)#7");
		// The Buying label is checked before any game time runs. After a second the process dialog
		// is gone, the crystals are still 10, and nothing is left unprocessed or sent as
		// process_purchase.
		Assert.Contains("processLabel \"Buying...\"", EngineDriver.Screen());
		EngineDriver.RunFor(1f);

		Assert.False(BaseLayer.IsDisplayed<PurchaseProcessDialogLayer>());
		Assert.Equal(10, PlayerData.preferences.crystallsCount);
		Assert.Empty(GamePreferences.gamePreferences.unprocessedPurchases);
		Assert.DoesNotContain(GameServer.requests, r => r.command == "process_purchase");
	}

	[Fact]
	public void BoosterTakenShowsAsTaken()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		// Passing title_id 2 together with need_show_boosters opens BoostersMenu.
		PushBackToMainMenu("{\"title_id\": 2, \"guide_data\": {\"main_guide\": 8, \"StartSkillsGuide\": 6, \"need_show_boosters\": 1}}");
		Assert.True(BaseMenu.current_menu is BoostersMenu);

		Tap("BoosterComponent", "OnBoosterClick", 1);
		Assert.Equal("Gold booster", Dialog().titleLabel.text);
		Tap("BoosterViewDialogLayer", "OnAddBoosterButtonClick");

		Assert.True(PlayerData.preferences.IsHaveBooster(1, 0));
		// Taking the booster sends try_add_booster with level 1 and index 0 in the boster_index
		// field.
		Assert.Contains(GameServer.requests, r => r.command == "try_add_booster" && r.parameters["booster_level"] == "1" && r.parameters["boster_index"] == "0");
		string screen = EngineDriver.Screen();
		Assert.Contains("glow [sprite booster_glow]", screen);
		Assert.Contains("titleLabel \"You took all the boosters of this title\"", screen);
	}

	[Fact]
	public void OnlyANewArtefactIsAnnounced()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		Assert.False(BaseLayer.IsDisplayed<GiveArtefactDialogLayer>());

		// Two artefact ids are pushed, but the dialog names only Silver ring. Old coin shows up
		// only in the artefacts list.
		PushBackToMainMenu("{\"artifacts\": [0, 1]}");
		Assert.True(BaseLayer.IsDisplayed<GiveArtefactDialogLayer>());
		Assert.Equal("Silver ring", GiveArtefactDialogLayer.instance.titleText.text);
		Tap("GiveArtefactDialogLayer", "CloseDialog");
		Assert.False(BaseLayer.IsDisplayed<GiveArtefactDialogLayer>());

		Tap("NavigationLayer", "OnButtonArtefactsClick");
		Assert.Contains("text_name \"Old coin\"", EngineDriver.Screen());
	}

	[Fact]
	public void NotEnoughMoneyDialogNamesTheItemsCurrency()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		// The reply is set before LogIn, so the session starts with 40 gold instead of 500.
		GameSession.SetReply("get_char_info", File.ReadAllText(Path.Combine(GameSession.Replies, "get_char_info.json")).Replace("\"gold_count\": 500", "\"gold_count\": 40"));
		GameSession.LogIn();
		OpenSection("buttonSwords");

		Tap("ShopAmmunitionScrollElement", "OnTradeButton", 1);
		Assert.Contains("texts_0 \"Not enough gold\"", EngineDriver.Screen());
		// Two Escapes close the gold dialog and then leave the swords section, so the shop entry's
		// skins button can be tapped.
		EngineDriver.PressKey(KeyCode.Escape);
		EngineDriver.RunFor(1f);
		EngineDriver.PressKey(KeyCode.Escape);
		EngineDriver.RunFor(1f);
		EngineDriver.Tap("ShopEntryLayer/buttonSkins");
		EngineDriver.RunFor(1f);
		EngineDriver.Tap("ShopAmmunitionScrollElement(Clone)#2");
		EngineDriver.RunFor(1f);
		Tap("ItemDetailsLayer", "OnTradeButton");
		Assert.Contains("texts_0 \"Not enough crystals\"", EngineDriver.Screen());

		// Neither shortage sends any request to the server.
		Assert.DoesNotContain(GameServer.requests, r => r.command == "upgrade_item" || r.command == "buy_skin");
	}

	[Fact]
	public void TradePriceIsTheCatalogsThenTheNextUpgradesThenCrystalsWhileUpgrading()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		int costType;

		// Prices come from the catalog: 100 gold for sword 2 and 50 gold for sword 1.
		Assert.Equal(100, TradeOperation.GetTradeCost(EquipmentData.DataForSword(2), out costType));
		Assert.Equal(EquipmentData.CostType.Gold, costType);
		Assert.Equal(50, TradeOperation.GetTradeCost(EquipmentData.DataForSword(1), out costType));
		Assert.Equal(EquipmentData.CostType.Gold, costType);

		// The upgrade_item reply says sword 1 is upgrading with 600 seconds left. While it is, its
		// trade cost is in crystals.
		GameSession.SetReply("upgrade_item", "{ \"weapon_upgrade_info\": { \"1\": { \"item_id\": 1, \"item_level\": 2, \"seconds\": 600 } } }");
		InventoryHelper.UpdateItem(0, 1, 0);
		EngineDriver.RunFor(1f);
		TradeOperation.GetTradeCost(EquipmentData.DataForSword(1), out costType);
		Assert.Equal(EquipmentData.CostType.Crystals, costType);
	}

	[Fact]
	public void BoostersAboveThePlayersTitleOnlyShowThemselves()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		// The data has no title_id, so both served titles are above the player's.
		PushBackToMainMenu("{\"guide_data\": {\"main_guide\": 8, \"StartSkillsGuide\": 6, \"need_show_boosters\": 1}}");
		// Both served titles are above the player's, and each shows the same text.
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(EngineDriver.Screen(), "titleLabel \"Reach this title to take its boosters\"").Count);

		Tap("BoosterComponent", "OnBoosterClick", 1);
		Assert.True(Dialog().nextButton.activeSelf);
		Assert.False(Dialog().addButton.activeSelf);
		// The dialog's picture is dimmed as the locked booster in the list is.
		Assert.Contains("boosterImage [sprite booster_0 #999999]", EngineDriver.Screen().Split("BoosterViewDialogLayer")[1]);
		Assert.False(PlayerData.preferences.IsAllBoostersTaken(0));
		Assert.False(PlayerData.preferences.IsAllBoostersTaken(2));
	}
}
