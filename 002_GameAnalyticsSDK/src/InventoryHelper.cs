/*
 * Runs inventory upgrades against the game server and applies the results to the shared
 * PlayerData.preferences state. Each public server call sends one request and decodes the JSON
 * reply. It then passes the reply to ParseItemsAndSkillsData, which rebuilds the per-category
 * upgrade tables and, when the reply lists finished upgrades, hands them to EquipNewInventory.
 * That method equips better items, queues popups, cancels the matching local pushes, rebuilds the
 * menu avatar and refreshes shop panels through UpdateItemsUIContent. GetTimeCrystallCost prices
 * skipping a running timer, and ItemInfo.CheckTimer asks the server for fresh data once a timer
 * runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryHelper
{
	// Server api methods for inventory realted actions.
	private const string UPGRADE_ITEM = "upgrade_item";
	private const string UPGRADE_SKILL = "upgrade_skill";
	private const string BUY_SKIN = "buy_skin";
	private const string SPEED_UP_ITEM = "speed_up_item_upgrade";
	private const string SPEED_UP_SKILL = "speed_up_skill_upgrade";
	private const string SPEED_UP_SKIN = "speed_up_skin_upgrade";

	// Constants for tranfer crystalls to time and otherwise
	private const float minute = 60.0f;
	/// <summary>
	/// All four values are seconds: minute 60, hour 3600, day 86400, week 604800. They mark the
	/// tier boundaries used by the crystal cost interpolation below.
	/// </summary>
	private const float hour = 60 * minute;
	private const float day = 24 * hour;
	private const float week = 7 * day;

	// Sort equipment items in upgrade menu
	public static int[] items_layout = new int[] {
		0, 13, 14, 15, 16, 17, 18, 
		1, 2, 3, 4, 5, 6,
		10, 11, 12, 7, 8, 9,
		19, 20, 21, 22, 23, 24
	};

	// Base damage parameters
	public static int weaponBaseDamage = 2000;	
	/// <summary>
	/// Each level above 1 adds this fraction of weaponBaseDamage, rounded to an int.
	/// </summary>
	private static float baseDamageLevelStep = 0.05f;
	
	/// <summary>
	/// Grows linearly with level. For example, level 1 gives 2000, and level 3 gives 2000 +
	/// round(2000 * 0.10) = 2200. Level 0 or below yields less than the base.
	/// </summary>
	public static int GetBaseWeaponDamage(int level = 1)
	{
		return weaponBaseDamage + Mathf.RoundToInt(weaponBaseDamage * (baseDamageLevelStep * (level - 1)));
	}
	
	public static int GetWeaponDurabilityStates()
	{
		return 3;
	}
	
	public static int GetShieldDurabilityStates()
	{
		return 3;
	}
	
	public static bool UnEquipSkin()
	{
		// equippedSkin of -1 means no skin is worn. In that case nothing changes and false is
		// returned, so callers can use the result as a "look changed" flag.
		if (PlayerData.preferences.equippedSkin > -1)
		{
			// The skin slots revert to the body model matching the player's gender flag, where 1
			// selects the male model.
			if (PlayerData.preferences.isMale == 1)
			{
				PlayerData.preferences.skins.armorSkin.modelType = ModelType.Man;
				PlayerData.preferences.skins.helmetSkin.modelType = ModelType.Man;
				PlayerData.preferences.skins.shieldSkin.modelType = ModelType.Man;
				PlayerData.preferences.skins.weaponSkin.modelType = ModelType.Man;
			}
			else
			{
				PlayerData.preferences.skins.armorSkin.modelType = ModelType.Woman;
				PlayerData.preferences.skins.helmetSkin.modelType = ModelType.Woman;
				PlayerData.preferences.skins.shieldSkin.modelType = ModelType.Woman;
				PlayerData.preferences.skins.weaponSkin.modelType = ModelType.Woman;
			}
			
			// Each slot gets back the skin number and color of the item currently equipped in that
			// category. The helmet is taken from the equipped armor's catalog entry, since no
			// separate helmet index is kept.
			PlayerData.preferences.skins.weaponSkin.skinNumber = WeaponCatalog.catalog[PlayerData.preferences.equippedWeapon].skin;
			PlayerData.preferences.skins.weaponSkin.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Weapon, PlayerData.preferences.equippedWeapon);
			PlayerData.preferences.skins.shieldSkin.skinNumber = ShieldCatalog.catalog[PlayerData.preferences.equippedShield].skin;
			PlayerData.preferences.skins.shieldSkin.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Shield, PlayerData.preferences.equippedShield);
			PlayerData.preferences.skins.armorSkin.skinNumber = ArmorCatalog.catalog[PlayerData.preferences.equippedArmor].skin;
			PlayerData.preferences.skins.helmetSkin.skinNumber = ArmorCatalog.catalog[PlayerData.preferences.equippedArmor].helmetSkin;
			PlayerData.preferences.skins.armorSkin.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Armor, PlayerData.preferences.equippedArmor);
			PlayerData.preferences.skins.helmetSkin.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Armor, PlayerData.preferences.equippedArmor);
			
			// This is reset only after all slots have been rebuilt, marking that no skin is worn.
			PlayerData.preferences.equippedSkin = -1;
			return true;
		}
		return false;
	}
	
	/* Equip items and skins after received new inventory for user.
	 * Shows all changes in upgrades effects.
	 */
	public static void EquipNewInventory(IList upgradeItemsInfo)
	{
		// The *Equiped flags decide whether the avatar is rebuilt and which effects play after the
		// loop.
		bool weaponEquiped = false;
		bool shieldEquiped = false;
		bool armorEquiped = false;
		bool skinEquiped = false;

		// The *ContainsInUpgradeInfo flags record which categories appeared at all, even when
		// nothing was equipped. They select which shop panels are refreshed at the end.
		bool weaponContainsInUpgradeInfo = false;
		bool shieldContainsInUpgradeInfo = false;
		bool armorContainsInUpgradeInfo = false;
		bool skillContainsInUpgradeInfo = false;
		bool skinContainsInUpgradeInfo = false;
		// Each entry shows one popup and calls its done callback when closed. ShowInTurn is given
		// the whole list after the loop, so popups appear in the order the server listed the
		// items.
		List<Action<Action>> popups = new List<Action<Action>>();
		
		foreach (IDictionary upgradeInfo in upgradeItemsInfo)
		{
			if (upgradeInfo.Contains("item_type") && upgradeInfo.Contains("item_id"))
			{
				// JSON numbers arrive boxed as double. Unboxing straight to int would throw, so
				// each value is unboxed to double first and then truncated.
				int itemType = (int)(double)upgradeInfo["item_type"];
				int itemId = (int)(double)upgradeInfo["item_id"];
				switch (itemType)
				{
				case 0:
					weaponContainsInUpgradeInfo = true;
					EquipmentData sword = EquipmentData.DataForSword(itemId);
					// The sword local is captured by the lambda. Its skinColor is set below before
					// ShowInTurn runs, so the popup sees the final data.
					popups.Add(done => NotificationPopupLayer.ShowWithEquipment(sword, sword.itemLevel, done));
					// The new sword is equipped only if it sits later in the catalog than the
					// current weapon. An upgrade of an equal or lower index just refreshes the
					// weapon's composition.
					if (sword.catalogIndex > PlayerData.preferences.equippedWeapon)
					{
						// Taking off a worn skin is treated as an armor change, so the armor
						// effect plays later. The result replaces any earlier value of
						// armorEquiped.
						armorEquiped = UnEquipSkin();
						// The color is read from the weapon equipped before EquipSkin runs, so the
						// new sword keeps the current item's color.
						sword.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Weapon, PlayerData.preferences.equippedWeapon);
						PlayerData.preferences.EquipSkin(sword);
						// A newly equipped weapon starts at durability level 0, which matches the
						// repair effect played below.
						PlayerData.preferences.weaponDurabilityLevel = 0;
						weaponEquiped = true;
					}
					else
					{
						PlayerData.OnWeaponCompositionUpdate();
					}
					break;
				case 1:
					shieldContainsInUpgradeInfo = true;
					EquipmentData shield = EquipmentData.DataForShield(itemId);
					popups.Add(done => NotificationPopupLayer.ShowWithEquipment(shield, shield.itemLevel, done));
					// Follows the same rule as weapons: only a higher catalog index is equipped,
					// and durability is reset. Unlike the weapon case, no composition update runs
					// otherwise.
					if (shield.catalogIndex > PlayerData.preferences.equippedShield)
					{
						armorEquiped = UnEquipSkin();
						shield.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Shield, PlayerData.preferences.equippedShield);
						PlayerData.preferences.EquipSkin(shield);
						PlayerData.preferences.shieldDurabilityLevel = 0;
						shieldEquiped = true;
					}
					break;
				case 2:
					armorContainsInUpgradeInfo = true;
					EquipmentData armor = EquipmentData.DataForArmor(itemId, 0);
					popups.Add(done => NotificationPopupLayer.ShowWithEquipment(armor, armor.itemLevel, done));
					// Armor is equipped without calling UnEquipSkin, so a worn skin stays in
					// place.
					if (armor.catalogIndex > PlayerData.preferences.equippedArmor)
					{
						armor.skinColor = EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Armor, PlayerData.preferences.equippedArmor);
						PlayerData.preferences.EquipSkin(armor);
						armorEquiped = true;
					}
					else
					{
						PlayerData.OnArmorCompositionUpdate();
					}
					break;
				case 3:
					skillContainsInUpgradeInfo = true;
					// Skills only produce a popup. Slot assignment happens in BuyOrUpgradeSkill.
					EquipmentData skill = EquipmentData.DataForSkill(itemId);
					popups.Add(done => NotificationPopupLayer.ShowWithEquipment(skill, skill.itemLevel, done));
					break;
				case 4:
					skinContainsInUpgradeInfo = true;
					// Skins are equipped with no popup and no catalog index check.
					PlayerData.preferences.EquipSkin(EquipmentData.DataForSkin(itemId));
					skinEquiped = true;
					break;
				default:
					break;
				}
				// Removes the local push scheduled for this upgrade. The label and code are built
				// the same way as in BuyOrUpgradeSkill, so the pair identifies the same
				// notification. Entries of unknown type still reach this call.
				ParsePushNotifications.Cancel(GetUpgradeLabel(itemType, itemId), GetRequestCode(itemType, itemId));
			}
		}
		NotificationPopupLayer.ShowInTurn(popups);
		
		if (weaponEquiped || shieldEquiped || armorEquiped || skinEquiped)
		{
			// The avatar is rebuilt only while the model menu is visible. It is skipped when the
			// info menu is showing another player, whose model must not be replaced by ours.
			if (PlayerModelMenu.isShowed)
			{
				if (!(PlayerInfoMenu.isMenuShowed && PlayerInfoMenu.isMenuInOtherPlayerMode))
				{
					// Rebuilding the model resets its rotation, so the angle is saved here and
					// restored afterwards.
					float playerModelAngle = AvatarRotationController.Angle;
					PlayerModelMenu.InstantiatePlayerModel(PlayerData.preferences.skins, 
					                                       PlayerData.preferences.weaponDurabilityLevel, 
					                                       PlayerData.preferences.shieldDurabilityLevel,
					                                       true,
					                                       false);
					AvatarRotationController.Angle = playerModelAngle;			
					if (armorEquiped || skinEquiped)
					{
						ApplyUpgradeArmorEffect();
					}
					if (weaponEquiped)
					{
						// This runs on the freshly instantiated model, after
						// InstantiatePlayerModel has replaced it.
						CharacterInMainMenu.OnSwordRepair(PlayerModelMenu.playerModel.Weapon);
					}
					if (shieldEquiped)
					{
						CharacterInMainMenu.OnShieldRepair(PlayerModelMenu.playerModel.Shield);
					}
				}
			}
		}
		
		UpdateItemsUIContent(weaponContainsInUpgradeInfo, shieldContainsInUpgradeInfo,
		                     armorContainsInUpgradeInfo, skillContainsInUpgradeInfo, skinContainsInUpgradeInfo);		
	}
	
	/// <summary>
	/// Builds text of the form "&lt;upgrade title&gt;. &lt;item name&gt;." Names are found by
	/// adding itemId to the first localization key of each category, so ids are zero-based offsets
	/// from the *_name_1 entry. Types outside 0 to 4 get the fixed fallback string.
	/// </summary>
	public static string GetUpgradeLabel(int itemType, int itemId)
	{
		if (itemType == 0)
		{
			string lname = Localizations.GetString(LocalizationEnum.weapon_name_1 + itemId, 0);
			return Localizations.GetString(LocalizationEnum.menu_upgrade, 0) + ". " + lname + ".";
		}
		else if (itemType == 1)
		{
			string lname = Localizations.GetString(LocalizationEnum.shield_name_1 + itemId, 0);
			return Localizations.GetString(LocalizationEnum.shield_upgrade, 0) + ". " + lname + ".";
		}
		else if (itemType == 2)
		{
			string lname = Localizations.GetString(LocalizationEnum.armor_name_1 + itemId, 0);
			return Localizations.GetString(LocalizationEnum.armor_upgrade, 0) + ". " + lname + ".";
		}
		else if (itemType == 3)
		{
			string lname = BaseSkill.GetSkillName((BaseSkill.SkillsNames)itemId);
			return Localizations.GetString(LocalizationEnum.cards_upgrade, 0) + ". " + lname + ".";
		}
		else if (itemType == 4)
		{
			string lname = Localizations.GetString(LocalizationEnum.armor_name_1 + itemId, 0);
			return Localizations.GetString(LocalizationEnum.armor_upgrade, 0) + ". " + lname + ".";
		}
		return "Sword vs Sword";
	}
	
	/// <summary>
	/// Gives each item a numeric id for local pushes. For example, type 3 with id 5 gives 300 + 300
	/// + 5 = 605. Codes of different types stay distinct only while itemId is between 0 and 99.
	/// </summary>
	public static int GetRequestCode(int itemType, int itemId)
	{
		return 300 + itemType * 100 + itemId;
	}
	
	private static void ApplyUpgradeArmorEffect()
	{
		// Loads the prefab by Resources path each time it is called. The instance is parented to
		// the current menu model at zero local position and rotation, so it plays centered on the
		// avatar.
		GameObject updateArmorParticles = UnityEngine.Object.Instantiate(Resources.Load("Effects/Prefabs/ArmorUpdate")) as GameObject;
		updateArmorParticles.transform.parent = PlayerModelMenu.playerModel.transform;
		updateArmorParticles.transform.localPosition = Vector3.zero;
		updateArmorParticles.transform.localEulerAngles = Vector3.zero;
		// The instance removes itself after 3 seconds, so repeated upgrades do not pile up
		// particle objects.
		UnityEngine.Object.Destroy(updateArmorParticles, 3.0f);
	}
	
	/// <summary>
	/// Every category is optional in the reply. A present category fully replaces its table, while
	/// a missing one leaves the old data untouched. A null argument changes nothing and skips the
	/// save.
	/// </summary>
	public static void ParseItemsAndSkillsData(IDictionary additionalData)
	{
		if (additionalData != null)
		{
			// Weapons
			if (additionalData.Contains("weapon_upgrade_info"))
			{
				// Weapons, shields and armors are keyed by the id parsed inside ItemInfo. Skills
				// and skins below are keyed by their raw item_id, which comes out the same value.
				PlayerData.preferences.weaponsInfo.Clear();
				IDictionary weaponsInfo = (IDictionary)additionalData["weapon_upgrade_info"];
				foreach (IDictionary weaponInfo in weaponsInfo.Values)
				{
					ItemInfo newWeaponInfo = new ItemInfo(weaponInfo);
					PlayerData.preferences.weaponsInfo.Add(newWeaponInfo.id, newWeaponInfo);
				}
			}
			// Shields
			if (additionalData.Contains("shield_upgrade_info"))
			{
				PlayerData.preferences.shieldsInfo.Clear();
				IDictionary shieldsInfo = (IDictionary)additionalData["shield_upgrade_info"];
				foreach(IDictionary shieldInfo in shieldsInfo.Values)
				{
					ItemInfo newShieldInfo = new ItemInfo(shieldInfo);
					PlayerData.preferences.shieldsInfo.Add(newShieldInfo.id, newShieldInfo);
				}
			}
			// Armors
			if (additionalData.Contains("armor_upgrade_info"))
			{
				PlayerData.preferences.armorsInfo.Clear();
				IDictionary armorsInfo = (IDictionary)additionalData["armor_upgrade_info"];
				foreach(IDictionary armorInfo in armorsInfo.Values)
				{
					ItemInfo newArmorInfo = new ItemInfo(armorInfo);
					PlayerData.preferences.armorsInfo.Add(newArmorInfo.id, newArmorInfo);
				}
			}
			// Skills
			if (additionalData.Contains("skills_upgrade_info"))
			{

				PlayerData.preferences.skillsInfo.Clear();
			
				IDictionary skillsInfo = (IDictionary)additionalData["skills_upgrade_info"];
				
				foreach (IDictionary skillInfo in skillsInfo.Values)
				{
					PlayerData.preferences.skillsInfo.Add((int)(double)skillInfo["item_id"], new ItemInfo(skillInfo));
				}
			}
			// Skins
			if (additionalData.Contains("skins_upgrade_info"))
			{
				PlayerData.preferences.skinsInfo.Clear();
				IDictionary skinsInfo = (IDictionary)additionalData["skins_upgrade_info"];
			
				foreach (IDictionary skinInfo in skinsInfo.Values)
				{
					PlayerData.preferences.skinsInfo.Add((int)(double)skinInfo["item_id"], new ItemInfo(skinInfo));
				}
			}
			
			// The non-generic indexer returns null for a missing key rather than throwing. That
			// lets this null check cover replies without upgrade_info.
			IList upgradeItemsInfo = (IList)additionalData["upgrade_info"];
			if (upgradeItemsInfo != null)
			{
				if (upgradeItemsInfo.Count > 0)
				{
					EquipNewInventory(upgradeItemsInfo);
				}
			}

			// This runs after the tables and equipment are updated, so available content, the
			// saved file and the new-content badges all reflect the reply.
			GamePreferences.UpdateAvailableContent();
			GamePreferences.SavePreferences();
			GamePreferences.UpdateNewContentUIBadges();
		}
	}
	
	// Server API calls section
	
	public static void CheckInventoryUpdates(ResultAction action = null)
	{
		// Unlike the other calls, the callback runs only on success. A failed request leaves local
		// data as it was and never calls action.
		ConnectionManager.CallServerApi("get_items_upgrade_params", new string[] {},
		                                new string[] {}, 
		                                delegate(string result, bool success) {
			if(success) {
				Debug.Log("Inventory Updates: " + result);
				IDictionary data = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(data);
				PlayerData.preferences.ParseGoldAndCrystals(data);
				if (action != null)
				{
					action();
				}
			}
		});
	}
	
	/// <summary>
	/// itemIndex is sent alongside type and id for the server's use. On success, the composition of
	/// the upgraded category is refreshed only when the reply confirms is_item_upgraded. action
	/// runs whether or not the request succeeded.
	/// </summary>
	public static void UpdateItem(int itemType, int itemId, int itemIndex, ResultAction action = null)
	{
		ConnectionManager.CallServerApi(UPGRADE_ITEM, new string[] {"type", "id", "index"},
		                                new string[] { itemType.ToString(), itemId.ToString(), itemIndex.ToString() }, 
		                                delegate(string result, bool success) {
			if(success) {
				IDictionary data = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(data);
				PlayerData.preferences.ParseGoldAndCrystals(data);				
				
				if (data.Contains("is_item_upgraded") && ((bool)data["is_item_upgraded"]))
				{
					if (itemType == 0) PlayerData.OnWeaponCompositionUpdate();
					else if (itemType == 1) PlayerData.OnShieldCompositionUpdate();
					else if (itemType == 2) PlayerData.OnArmorCompositionUpdate();
				}
			}
			if (action != null)
			{
				action();
			}
		});
	}
	
	/// <summary>
	/// Buys a skill or starts its upgrade. The tables are parsed first, so the checks below read
	/// the server's new state.
	/// </summary>
	public static void BuyOrUpgradeSkill(int skillId, ResultAction action = null)
	{
		ConnectionManager.CallServerApi(UPGRADE_SKILL, new string[] {"skill_id"},
		                                new string[] { skillId.ToString() }, 
		                                delegate(string result, bool success) {
			if(success) {
				IDictionary data = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				PlayerData.preferences.ParseGoldAndCrystals(data);
				ParseItemsAndSkillsData(data);
				
				// A running timer schedules a local push. Its delay comes from the catalog entry
				// for the skill's new level, not from the server's remaining seconds.
				// EquipNewInventory cancels it with the same label and code.
				if (PlayerData.preferences.skillsInfo.ContainsKey(skillId) && (PlayerData.preferences.skillsInfo[skillId].secondsToUpgrade > 0))
				{
					ParsePushNotifications.SendLocalPush(GetUpgradeLabel(3, skillId), 
					                                     GetRequestCode(3, skillId), 
					                                     CardsCatalog.cards[skillId].levels[PlayerData.preferences.skillsInfo[skillId].level].secondsToUpgrade); 
				}
				
				// Once the skills guide is over, an owned skill that is not yet in any of the
				// three slots is placed in the first empty slot, where 0 marks empty. If all three
				// are taken, the slots are left as they are.
				if (GuideManager.IsSkillsGuideEnded())
				{
					if (PlayerData.preferences.skillsInfo.ContainsKey(skillId) && 
					    PlayerData.preferences.skillsInfo[skillId].itemsCount > 0 
					    && PlayerData.preferences.activeSkills[0] != skillId
					    && PlayerData.preferences.activeSkills[1] != skillId
					    && PlayerData.preferences.activeSkills[2] != skillId)
					{
						for (int i = 0; i < 3; i++)
						{
							if (PlayerData.preferences.activeSkills[i] == 0)
							{
								PlayerData.SetSkillInSlot(i, skillId);
								break;
							}
						}
					}				
				}
				
			}
			if (action != null)
			{
				action();
			}
		});
	}
	
	/// <summary>
	/// The purchase result is applied only through the parsed reply. action runs on both success
	/// and failure.
	/// </summary>
	public static void BuySkin(int skinId, ResultAction action = null)
	{
		Debug.Log("Buy skin: " + skinId);
		
		ConnectionManager.CallServerApi(BUY_SKIN, new string[] {"skin_id"},
		                                new string[] { skinId.ToString() }, 
		                                delegate(string result, bool success) {
			if(success) {
				IDictionary data = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(data);
				PlayerData.preferences.ParseGoldAndCrystals(data);
			}
			if (action != null)
			{
				action();
			}
		});
	}
	
	/// <summary>
	/// The three speed-up calls share one pattern: send the item id, apply the reply's tables and
	/// currencies on success, then always call action.
	/// </summary>
	public static void SpeedUpItem(int itemType, int itemId, ResultAction action = null)
	{
		ConnectionManager.CallServerApi(SPEED_UP_ITEM, new string[] {"type", "id"},
		                                new string[] { itemType.ToString(), itemId.ToString() }, 
		                                delegate(string result, bool success) {
			if(success) {
				IDictionary data = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(data);
				PlayerData.preferences.ParseGoldAndCrystals(data);
			}
			if (action != null)
			{
				action();
			}
		});
	}
	
	public static void SpeedUpSkill(int skillId, ResultAction action = null)
	{
		ConnectionManager.CallServerApi(SPEED_UP_SKILL, new string[] {"skill_id"},
		                                new string[] { skillId.ToString() }, 
		                                delegate(string result, bool success) {
			if(success) {
				IDictionary data = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(data);
				PlayerData.preferences.ParseGoldAndCrystals(data);
			}
			if (action != null)
			{
				action();
			}
		});
	}
	
	public static void SpeedUpSkin(int skinId, ResultAction action = null)
	{
		ConnectionManager.CallServerApi(SPEED_UP_SKIN, new string[] {"skin_id"},
		                                new string[] { skinId.ToString() }, 
		                                delegate(string result, bool success) {
			if(success) {
				IDictionary data = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				ParseItemsAndSkillsData(data);
				PlayerData.preferences.ParseGoldAndCrystals(data);
			}
			if (action != null)
			{
				action();
			}
		});
	}
	
	// Count crystall cost 
	
	private static float GetHourCost(float fullCrystalCost, float fullTimeInSeconds)
	{
		float partCost = ((fullTimeInSeconds - minute) * (MainCatalog.portionForHour - MainCatalog.portionForMinute) / (hour - minute) + MainCatalog.portionForMinute);

		return fullCrystalCost / partCost;
	}
	
	/// <summary>
	/// Does the same as GetHourCost, but between the hour and day anchors, for full times up to a
	/// day.
	/// </summary>
	private static float GetDayCost(float fullCrystalCost, float fullTimeInSeconds)
	{
		float partCost = ((fullTimeInSeconds - hour) * (MainCatalog.portionForDay - MainCatalog.portionForHour) / (day - hour) + MainCatalog.portionForHour);

		return fullCrystalCost / partCost;
	}

	/// <summary>
	/// Does the same between the day and week anchors. Full times above a week extrapolate past
	/// portionForWeek.
	/// </summary>
	private static float GetWeekCost(float fullCrystalCost, float fullTimeInSeconds)
	{
		float partCost = ((fullTimeInSeconds - day) * (MainCatalog.portionForWeek - MainCatalog.portionForDay) / (week - day) + MainCatalog.portionForDay);

		return fullCrystalCost / partCost;
	}
	
	/// <summary>
	/// Finds the full price and full duration of the item's current upgrade, then prices its
	/// remaining seconds. Equipment ids are mapped to catalog indexes through
	/// EquipmentSlider.itemsInversOfsset. Skills use their current level's entry, and skins are
	/// looked up by item.level. An unknown type keeps both values at 0 and so costs 0.
	/// </summary>
	public static int GetTimeCrystallCost(ItemInfo item)
	{
		float fullCrystalCost = 0;
		float fullTimeInSeconds = 0;
		
		switch (item.type)
		{
		case ItemType.Weapon:
			fullCrystalCost = WeaponCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].crystalsToUpgrade;
			fullTimeInSeconds = WeaponCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].secondsToUpgrade;
			break;
		case ItemType.Shield:
			fullCrystalCost = ShieldCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].crystalsToUpgrade;
			fullTimeInSeconds = ShieldCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].secondsToUpgrade;
			break;
		case ItemType.Armor:
			fullCrystalCost = ArmorCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].crystalsToUpgrade;
			fullTimeInSeconds = ArmorCatalog.catalog[EquipmentSlider.itemsInversOfsset[item.id]].secondsToUpgrade;
			break;
		case ItemType.Skill:
			CardsCatalog.CardLevelParameter[] levels = CardsCatalog.cards[item.id].levels;
			fullCrystalCost = levels[item.level].crystalsToUpgrade;
			fullTimeInSeconds = levels[item.level].secondsToUpgrade;
			break;
		case ItemType.Skin:
			fullCrystalCost = SkinCatalog.catalog[item.level].crystalsToUpgrade;
			fullTimeInSeconds = SkinCatalog.catalog[item.level].secondsToUpgrade;
			break;
		default:
			break;
		}
		
		return GetTimeCrystallCost(fullCrystalCost, fullTimeInSeconds, item.secondsToUpgrade);
	}
	
	/// <summary>
	/// Turns remaining seconds into crystals along a piecewise-linear curve. A zero full time is
	/// free, which also avoids dividing by zero in the rate helpers.
	/// </summary>
	public static int GetTimeCrystallCost(float fullCrystalCost, float fullTimeInSeconds, float remainSeconds)
	{
		if (fullTimeInSeconds == 0)
		{
			return 0;
		}
		
		// The tier is chosen by the full duration, not the remaining time. This makes the curve
		// pass through fullCrystalCost at remainSeconds equal to fullTimeInSeconds.
		float coeff = 1.0f;
		
		if (fullTimeInSeconds <= hour)
		{
			coeff = GetHourCost(fullCrystalCost, fullTimeInSeconds);
		}
		else if (fullTimeInSeconds <= day)
		{
			coeff = GetDayCost(fullCrystalCost, fullTimeInSeconds);
		}
		else 
		{
			coeff = GetWeekCost(fullCrystalCost, fullTimeInSeconds);
		}
		
		// These are the four anchor prices, each rounded up to whole crystals. Segments between
		// them are linear.
		float minCost = Mathf.CeilToInt(coeff * MainCatalog.portionForMinute);
		float hourCost = Mathf.CeilToInt(coeff * MainCatalog.portionForHour);
		float dayCost = Mathf.CeilToInt(coeff * MainCatalog.portionForDay);
		float weekCost = Mathf.CeilToInt(coeff * MainCatalog.portionForWeek);
		
		// Anything under a minute costs the minute anchor, so a nearly finished timer is never
		// free.
		if (remainSeconds < minute)
		{				
			return Mathf.CeilToInt(minCost);
		}
		else if (remainSeconds < hour)
		{		
			// For example, 1830 s remaining is halfway from 60 to 3600. It therefore costs the
			// ceiling of the midpoint between minCost and hourCost.
			return Mathf.CeilToInt((hourCost - minCost) / (hour - minute) * (remainSeconds - minute) + minCost);
		}
		else if (remainSeconds < day)
		{
			return Mathf.CeilToInt((dayCost - hourCost) / (day - hour) * (remainSeconds - hour) + hourCost);		
		}
		else
		{
			// Remaining times over a week keep the same slope and extrapolate beyond weekCost.
			return Mathf.CeilToInt((weekCost - dayCost) / (week - day) * (remainSeconds - day) + dayCost);
		}
	}
	
	// Refresh shop and details UI for updated item groups
	
	public static void UpdateItemsUIContent(bool isWeaponUpdated = false, bool isShieldUpdated = false, bool isArmorUpdated = false, bool isSkillUpdated = false, bool isSkinUpdated = false)
	{
		if (isWeaponUpdated)
		{
			ShopSectionSwordsLayer.UpdateEquipmentState(-1);
		}
		if (isShieldUpdated)
		{
			ShopSectionShieldsLayer.UpdateEquipmentState(-1);
		}
		if (isArmorUpdated)
		{
			ShopSectionArmorLayer.UpdateEquipmentState(-1);
		}
		if (isSkinUpdated)
		{
			ShopSectionSkinsLayer.UpdateSkinsState(-1);
		}
		if (isWeaponUpdated || isShieldUpdated || isArmorUpdated || isSkinUpdated)
		{
			ItemDetailsLayer.UpdateItemState(null);
			ItemDetailsLayer.UpdateEquippedContent();
		}
		if (isSkillUpdated)
		{
			ShopSectionSkillsLayer.UpdateSkillState(-1);
			ItemSkillDeailsLayer.UpdateSkillState(null);
			SkillsSlotsLayer.UpdateStates();
		}
	}
	
	// Item upgrade info: contains all info about weapons, shields, armors, skills.
	
	public class ItemInfo
	{
		public ItemType type;
		public int id;
		public int level;
		public bool is_upgrading;
		public int secondsToUpgrade;						// Seconds to upgrade
		
		public DateTime time_finish;
		public int nextUpgradeCost;
		public int itemsCount;
		
		/// <summary>
		/// Requires item_id, item_level and seconds, all boxed doubles. Missing optional keys leave
		/// type, nextUpgradeCost and itemsCount at their defaults.
		/// </summary>
		public ItemInfo(IDictionary initData)
		{
			id = (int)(double)initData["item_id"];
			level = (int)(double)initData["item_level"];
			secondsToUpgrade = (int)(double)initData["seconds"];			
			if (initData.Contains("item_type"))
				type = (ItemType)(int)(double)initData["item_type"];
			if (initData.Contains("next_upgrade_cost"))
				nextUpgradeCost = (int)(double)initData["next_upgrade_cost"];
			is_upgrading = secondsToUpgrade > 0;			
			// The 1.1 seconds added to the server's count place the local finish slightly after
			// the server's. Combined with the truncating cast in CheckTimer, this delays the
			// refresh request to just past the server's end time.
			time_finish = System.DateTime.Now.AddSeconds(1.1 + secondsToUpgrade);			
			if (initData.Contains("items_count"))
				itemsCount = (int)(double)initData["items_count"];
		}
		
		/// <summary>
		/// The parameterless and id constructors both start at level 1 with one item and no timer.
		/// </summary>
		public ItemInfo()
		{
			id = 0;
			level = 1;
			itemsCount = 1;
		}
		
		public ItemInfo (int newId)
		{
			id = newId;
			level = 1;
			itemsCount = 1;
		}
		
		/// <summary>
		/// Meant to be polled. It recomputes the remaining whole seconds, truncated toward zero.
		/// When they reach zero it stops the timer before requesting fresh inventory, so the
		/// request is sent once rather than on every later poll.
		/// </summary>
		public void CheckTimer()
		{
			if (is_upgrading)
			{
				secondsToUpgrade = (int)time_finish.Subtract (System.DateTime.Now).TotalSeconds;
				if (secondsToUpgrade <= 0)
				{
					secondsToUpgrade = 0;
					is_upgrading = false;
					InventoryHelper.CheckInventoryUpdates(delegate() { });
				}
			}
		}
	}
}
