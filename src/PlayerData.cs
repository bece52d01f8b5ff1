using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The signed-in player (preferences): name, title, money, lives, equipment, skills, map progress
/// and guides, filled from the server's player info (SetPlayerInfo) and kept up to date by the
/// server's answers. Lives regenerate and timers run out locally (UpdateTimers, every frame).
/// </summary>
public class PlayerData
{
	private const string TIME_STAMP_FORMAT = "MM/dd/yyyy HH:mm:ss";

	public static PlayerData preferences;

	/// <summary>
	/// Set when the saved preferences belong to a player who already played (GamePreferences).
	/// </summary>
	public static bool isOldUserPrefs = false;

	public string playerName = string.Empty;
	public int level = 1;
	public int step = 0;
	public int isMale = 1;
	public AvatarData avatarData = new AvatarData();
	public int flagId = 0;
	public int flagColor = 0;
	public int balanceId = 0;

	public int clanId = -1;
	public Clan clan = null;

	public int leaderBoardScore = 0;
	public int countWins = 0;
	public int countLoses = 0;
	public int tournamentWins = 0;
	public int tournamentCount = 0;
	public int mainBoardScorePerTitle = 0;
	public int winCountPerTitle = 0;
	public int loseCountPerTitle = 0;
	public int wheelGlory = 0;

	public int goldCount = 0;
	public int crystallsCount = 0;

	public int availableLives = 0;
	public int additionalLives = 0;
	public int livesForGift = 0;
	public int healthSubscription = 0;
	public int daysToEndHealth = 0;
	/// <summary>
	/// When the last life began to regenerate.
	/// </summary>
	public DateTime timeStamp = DateTime.Now;

	public bool isHaveAnyPurchase = false;
	public bool isPlayerInvited = false;
	public AvailabilityStatus onlineStatus = AvailabilityStatus.Online;

	public Guides guides = new Guides();

	public Dictionary<int, InventoryHelper.ItemInfo> weaponsInfo = new Dictionary<int, InventoryHelper.ItemInfo>();
	public Dictionary<int, InventoryHelper.ItemInfo> shieldsInfo = new Dictionary<int, InventoryHelper.ItemInfo>();
	public Dictionary<int, InventoryHelper.ItemInfo> armorsInfo = new Dictionary<int, InventoryHelper.ItemInfo>();
	public Dictionary<int, InventoryHelper.ItemInfo> skillsInfo = new Dictionary<int, InventoryHelper.ItemInfo>();
	public Dictionary<int, InventoryHelper.ItemInfo> skinsInfo = new Dictionary<int, InventoryHelper.ItemInfo>();

	/// <summary>
	/// Catalog positions of the equipped items; equippedSkin is -1 without a full skin.
	/// </summary>
	public int equippedWeapon = 0;
	public int equippedShield = 0;
	public int equippedArmor = 0;
	public int equippedSkin = -1;
	public int weaponDurabilityLevel = 0;
	public int shieldDurabilityLevel = 0;
	public SkinManager skins = new SkinManager();

	/// <summary>
	/// The skill ids in the three battle slots; 0 is an empty slot.
	/// </summary>
	public int[] activeSkills = new int[3];
	public int openedSkills = 0;

	/// <summary>
	/// Ids of the artefacts the player holds.
	/// </summary>
	public List<int> artifacts = new List<int>();

	/// <summary>
	/// Boosters taken, by booster level (from 1): their positions on that level.
	/// </summary>
	public Dictionary<int, List<int>> boostersInfo = new Dictionary<int, List<int>>();

	public Dictionary<string, MapInfo.Progress> mapProgress = new Dictionary<string, MapInfo.Progress>();
	/// <summary>
	/// When each map point's cooldown ends; an entry is dropped once its time has passed.
	/// </summary>
	public Dictionary<string, DateTime> mapTimers = new Dictionary<string, DateTime>();
	/// <summary>
	/// How far the map's progress animation got at each point, kept between starts in the
	/// preferences of this account.
	/// </summary>
	public Dictionary<string, int> mapProgressAnimationState = new Dictionary<string, int>();

	public static Guides Guides
	{
		get { return preferences.guides; }
	}

	public string clanName
	{
		get { return clan != null ? clan.name : string.Empty; }
	}

	public int LivesCount
	{
		get { return availableLives + additionalLives; }
	}

	/// <summary>
	/// Takes the player info the server sends after sign-in.
	/// </summary>
	public void SetPlayerInfo(IDictionary data)
	{
		playerName = Catalogs.GetStringField(data, "name", playerName);
		level = Catalogs.GetIntField(data, "title_id", level);
		step = Catalogs.GetIntField(data, "step", step);
		isMale = Catalogs.GetIntField(data, "is_male", isMale);
		if (data.Contains("avatar_data"))
		{
			avatarData = new AvatarData((IDictionary)data["avatar_data"]);
		}
		flagId = Catalogs.GetIntField(data, "flag_id", flagId);
		flagColor = Catalogs.GetIntField(data, "flag_color", flagColor);
		balanceId = Catalogs.GetIntField(data, "balance_id", balanceId);
		clanId = Catalogs.GetIntField(data, "clan_id", -1);
		clan = data.Contains("clan") ? new Clan().SetInfo((IDictionary)data["clan"]) : null;

		leaderBoardScore = Catalogs.GetIntField(data, "leaderboard_score", leaderBoardScore);
		ParseWinStatistic(data);
		mainBoardScorePerTitle = Catalogs.GetIntField(data, "score_per_title", mainBoardScorePerTitle);
		winCountPerTitle = Catalogs.GetIntField(data, "win_count_per_title", winCountPerTitle);
		loseCountPerTitle = Catalogs.GetIntField(data, "defeat_count_per_title", loseCountPerTitle);
		wheelGlory = Catalogs.GetIntField(data, "wheel_glory", wheelGlory);
		isHaveAnyPurchase = Catalogs.GetBoolField(data, "is_have_any_purchase", isHaveAnyPurchase);

		goldCount = Catalogs.GetIntField(data, "gold_count", goldCount);
		crystallsCount = Catalogs.GetIntField(data, "crystal_count", crystallsCount);
		healthSubscription = Catalogs.GetIntField(data, "health_subscription", healthSubscription);
		daysToEndHealth = Catalogs.GetIntField(data, "days_to_end_health", daysToEndHealth);
		if (data.Contains("live_data"))
		{
			ParseLiveData((IDictionary)data["live_data"]);
		}

		GetGuides(data);
		// The daily quest the server has for the player, and the day (from 0) of a daily reward due.
		if (data.Contains("daily_quest"))
		{
			DailyQuestMenu.ParseQuestData((IDictionary)data["daily_quest"]);
		}
		DailyRewardControl.is_reward_due = data.Contains("daily_reward_day");
		DailyRewardControl.current_day = Catalogs.GetIntField(data, "daily_reward_day", DailyRewardControl.current_day);
		if (data.Contains("achievements"))
		{
			Achievements.ParseProgress(Achievements.achievement_list, (IList)data["achievements"], false);
		}
		GetArtifacts(data, false);
		GetMapProgress(data);
		GetBoosters(data);
		if (data.Contains("map_timers"))
		{
			IDictionary timers = (IDictionary)data["map_timers"];
			foreach (string pointId in timers.Keys)
			{
				mapTimers[pointId] = DateTime.Now.AddSeconds((double)timers[pointId]);
			}
		}

		InventoryHelper.ParseItemsAndSkillsData(data);
		equippedWeapon = Catalogs.GetIntField(data, "equipped_weapon", equippedWeapon);
		equippedShield = Catalogs.GetIntField(data, "equipped_shield", equippedShield);
		equippedArmor = Catalogs.GetIntField(data, "equipped_armor", equippedArmor);
		equippedSkin = Catalogs.GetIntField(data, "equipped_skin", equippedSkin);
		weaponDurabilityLevel = Catalogs.GetIntField(data, "weapon_level", weaponDurabilityLevel);
		shieldDurabilityLevel = Catalogs.GetIntField(data, "shield_level", shieldDurabilityLevel);
		skins = data.Contains("skin_data") ? new SkinManager((IDictionary)data["skin_data"]) : new SkinManager(-1, isMale);
		openedSkills = Catalogs.GetIntField(data, "open_skill", openedSkills);
		if (data.Contains("active_skills"))
		{
			// Sent as update_active_skills sends it: "id;id;id".
			string[] slots = ((string)data["active_skills"]).Split(';');
			for (int i = 0; i < activeSkills.Length && i < slots.Length; i++)
			{
				activeSkills[i] = int.Parse(slots[i]);
			}
		}

		// The progress animation saved on this device is kept only for the same account.
		if (GamePreferences.gamePreferences.server_id == ConnectionManager.ClientToken)
		{
			for (int i = 0; i < GamePreferences.gamePreferences.map_points.Count && i < GamePreferences.gamePreferences.point_wins.Count; i++)
			{
				mapProgressAnimationState[GamePreferences.gamePreferences.map_points[i]] = GamePreferences.gamePreferences.point_wins[i];
			}
		}
	}

	public void ParseGoldAndCrystals(IDictionary data)
	{
		if (data.Contains("gold_count"))
		{
			SetGoldWithAnimation(Catalogs.GetIntField(data, "gold_count"));
		}
		if (data.Contains("crystal_count"))
		{
			SetCrystalWithAnimation(Catalogs.GetIntField(data, "crystal_count"));
		}
	}

	public void SetGoldWithAnimation(int newGoldCount)
	{
		MoneyPanelLayer.SetGoldAnimated(goldCount, true, newGoldCount);
		goldCount = newGoldCount;
	}

	public void SetCrystalWithAnimation(int newCrystalCount)
	{
		MoneyPanelLayer.SetCrystalsAnimated(crystallsCount, true, newCrystalCount);
		crystallsCount = newCrystalCount;
	}

	/// <summary>
	/// The lives the server counts: current and additional lives, when the last one began to
	/// regenerate, and the health subscription.
	/// </summary>
	public void ParseLiveData(IDictionary liveData)
	{
		availableLives = Catalogs.GetIntField(liveData, "current_lives", availableLives);
		additionalLives = Catalogs.GetIntField(liveData, "additional_lives", additionalLives);
		livesForGift = Catalogs.GetIntField(liveData, "lives_for_gift", livesForGift);
		healthSubscription = Catalogs.GetIntField(liveData, "health_subscription", healthSubscription);
		daysToEndHealth = Catalogs.GetIntField(liveData, "days_to_end_health", daysToEndHealth);
		if (liveData.Contains("live_time_stamp"))
		{
			timeStamp = DateTime.ParseExact((string)liveData["live_time_stamp"], TIME_STAMP_FORMAT, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The time until the next life as "mm:ss"; "00:00" when the lives are full.
	/// </summary>
	public string GetTimeToRegenerateLive()
	{
		if (availableLives >= MainCatalog.maxLives)
		{
			return "00:00";
		}
		TimeSpan left = TimeSpan.FromSeconds(Math.Max(0, MainCatalog.liveRegenerationTime - (DateTime.Now - timeStamp).TotalSeconds));
		return ((int)left.TotalMinutes).ToString("00") + ":" + left.Seconds.ToString("00");
	}

	/// <summary>
	/// Every frame: regenerates lives, drops map cooldowns that are over and checks the upgrades in
	/// progress.
	/// </summary>
	public void UpdateTimers()
	{
		bool isLiveRegenerated = false;
		while (availableLives < MainCatalog.maxLives && (DateTime.Now - timeStamp).TotalSeconds >= MainCatalog.liveRegenerationTime)
		{
			availableLives++;
			timeStamp = timeStamp.AddSeconds(MainCatalog.liveRegenerationTime);
			isLiveRegenerated = true;
		}
		if (isLiveRegenerated)
		{
			MainInterface.UpdateTimeStampOnServer();
		}

		List<string> endedTimers = null;
		foreach (KeyValuePair<string, DateTime> timer in mapTimers)
		{
			if (timer.Value <= DateTime.Now)
			{
				if (endedTimers == null)
				{
					endedTimers = new List<string>();
				}
				endedTimers.Add(timer.Key);
			}
		}
		if (endedTimers != null)
		{
			foreach (string pointId in endedTimers)
			{
				mapTimers.Remove(pointId);
			}
		}

		CheckUpgradeTimers(weaponsInfo);
		CheckUpgradeTimers(shieldsInfo);
		CheckUpgradeTimers(armorsInfo);
		CheckUpgradeTimers(skillsInfo);
		CheckUpgradeTimers(skinsInfo);
	}

	private static void CheckUpgradeTimers(Dictionary<int, InventoryHelper.ItemInfo> items)
	{
		foreach (InventoryHelper.ItemInfo item in new List<InventoryHelper.ItemInfo>(items.Values))
		{
			item.CheckTimer();
		}
	}

	public void GetGuides(IDictionary data)
	{
		if (data.Contains("guide_data"))
		{
			guides.ParseData((IDictionary)data["guide_data"]);
		}
	}

	/// <summary>
	/// Takes the artefacts the server lists; those the player did not hold before are announced
	/// with the artefact dialog, one after another, once the screen the message leads to is open.
	/// </summary>
	public void GetArtifacts(IDictionary data, bool isNewAnnounced = true)
	{
		if (data.Contains("artifacts"))
		{
			List<int> held = artifacts;
			List<int> received = new List<int>();
			artifacts = new List<int>();
			foreach (object artifactId in (IList)data["artifacts"])
			{
				artifacts.Add((int)(double)artifactId);
				if (!held.Contains(artifacts[artifacts.Count - 1]))
				{
					received.Add(artifacts[artifacts.Count - 1]);
				}
			}
			if (isNewAnnounced && received.Count > 0)
			{
				Timer.Add(0f, delegate { AnnounceArtifacts(received); });
			}
		}
	}

	private static void AnnounceArtifacts(List<int> received)
	{
		if (received.Count > 0)
		{
			int artifactId = received[0];
			received.RemoveAt(0);
			GiveArtefactDialogLayer.GiveArtefact(artifactId, Localizations.GetString("Artifact_" + artifactId, 0, true),
				Localizations.GetString("artifact_desription_" + artifactId, 0, true), delegate { AnnounceArtifacts(received); });
		}
	}

	public void GetMapProgress(IDictionary data)
	{
		if (data.Contains("map_progress"))
		{
			mapProgress = MapInfo.ParseMapProgress((IDictionary)data["map_progress"]);
		}
	}

	/// <summary>
	/// The boosters taken: "boosters" maps a booster level to the positions taken on it.
	/// </summary>
	public void GetBoosters(IDictionary data)
	{
		if (data.Contains("boosters"))
		{
			boostersInfo.Clear();
			IDictionary levels = (IDictionary)data["boosters"];
			foreach (string boosterLevel in levels.Keys)
			{
				List<int> taken = new List<int>();
				foreach (object index in (IList)levels[boosterLevel])
				{
					taken.Add((int)(double)index);
				}
				boostersInfo[int.Parse(boosterLevel)] = taken;
			}
		}
	}

	public bool IsHaveBooster(int boosterLevel, int boosterIndex)
	{
		return boostersInfo.ContainsKey(boosterLevel) && boostersInfo[boosterLevel].Contains(boosterIndex);
	}

	/// <summary>
	/// True once as many boosters are taken on the level as its catalog entry allows.
	/// </summary>
	public bool IsAllBoostersTaken(int boosterLevel)
	{
		int taken = boostersInfo.ContainsKey(boosterLevel) ? boostersInfo[boosterLevel].Count : 0;
		return boosterLevel > 0 && boosterLevel - 1 < BoostersCatalog.boostersTable.Count
			&& taken >= BoostersCatalog.boostersTable[boosterLevel - 1].maxAvailableBoostersToPick;
	}

	/// <summary>
	/// Asks the server for the battle statistics after a battle.
	/// </summary>
	public void GetWinStatistic()
	{
		ServerOperations.CallUniversallCommand("get_win_statistic", new string[0], new string[0], (string response) =>
		{
			IDictionary data = MiniJSON_dortador.jsonDecode(response) as IDictionary;
			if (data != null)
			{
				ParseWinStatistic(data);
				leaderBoardScore = Catalogs.GetIntField(data, "leaderboard_score", leaderBoardScore);
			}
		});
	}

	/// <summary>
	/// The keys update_win_count sends.
	/// </summary>
	private void ParseWinStatistic(IDictionary data)
	{
		countWins = Catalogs.GetIntField(data, "win_count", countWins);
		countLoses = Catalogs.GetIntField(data, "defeat_count", countLoses);
		tournamentWins = Catalogs.GetIntField(data, "tournament_wins", tournamentWins);
		tournamentCount = Catalogs.GetIntField(data, "tournament_count", tournamentCount);
	}

	public MapInfo.Progress MapPointProgress(string pointId)
	{
		MapInfo.Progress progress;
		mapProgress.TryGetValue(pointId, out progress);
		return progress;
	}

	public void MapProgressAnimationStateSave()
	{
		GamePreferences.gamePreferences.server_id = ConnectionManager.ClientToken;
		GamePreferences.gamePreferences.map_points = new List<string>(mapProgressAnimationState.Keys);
		GamePreferences.gamePreferences.point_wins = new List<int>(mapProgressAnimationState.Values);
		GamePreferences.SavePreferences();
	}

	/// <summary>
	/// Puts on an item (weapon, shield, armour: its look follows the item) or a full skin, and tells
	/// the server.
	/// </summary>
	public void EquipSkin(EquipmentData item)
	{
		if (item.modelType == ModelType.Man || item.modelType == ModelType.Woman)
		{
			switch (item.modelPart)
			{
			case ModelPart.Weapon:
				equippedWeapon = item.catalogIndex;
				skins.weaponSkin.skinNumber = item.skinNumber;
				skins.weaponSkin.skinColor = item.skinColor;
				break;
			case ModelPart.Shield:
				equippedShield = item.catalogIndex;
				skins.shieldSkin.skinNumber = item.skinNumber;
				skins.shieldSkin.skinColor = item.skinColor;
				break;
			case ModelPart.Armor:
			case ModelPart.Helmet:
				// An armour comes as its helmet (EquipmentData.DataForArmor).
				equippedArmor = item.catalogIndex;
				skins.armorSkin.skinNumber = ArmorCatalog.catalog[item.catalogIndex].skin;
				skins.helmetSkin.skinNumber = ArmorCatalog.catalog[item.catalogIndex].helmetSkin;
				skins.armorSkin.skinColor = item.skinColor;
				skins.helmetSkin.skinColor = item.skinColor;
				break;
			}
		}
		else
		{
			// A full skin replaces the whole look.
			equippedSkin = item.catalogIndex;
			skins.armorSkin.modelType = item.modelType;
			skins.helmetSkin.modelType = item.modelType;
			skins.weaponSkin.modelType = item.modelType;
			skins.shieldSkin.modelType = item.modelType;
		}
		RefreshShownModel();
		InventoryHelper.UpdateItemsUIContent(item.itemType == ItemType.Weapon, item.itemType == ItemType.Shield, item.itemType == ItemType.Armor, false, item.isSkin);
		SendCharacterInfo(null);
	}

	/// <summary>
	/// Sends the equipment and the look to the server.
	/// </summary>
	public void SendCharacterInfo(ServerResponseDelegate onSent)
	{
		ServerOperations.CallUniversallCommand(ServerOperations.EQUIP_ITEM,
			new string[] { "equipped_weapon", "equipped_shield", "equipped_armor", "equipped_skin", "skin_data" },
			new string[] { equippedWeapon.ToString(), equippedShield.ToString(), equippedArmor.ToString(), equippedSkin.ToString(), skins.GetJsonSkinData() },
			onSent);
	}

	public static void SetSkillInSlot(int slot, int skillId)
	{
		// A skill sits in one slot at most.
		for (int i = 0; i < preferences.activeSkills.Length; i++)
		{
			if (skillId != 0 && preferences.activeSkills[i] == skillId)
			{
				preferences.activeSkills[i] = 0;
			}
		}
		preferences.activeSkills[slot] = skillId;
		InventoryHelper.UpdateItemsUIContent(false, false, false, true, false);
		ServerOperations.UpdateActiveSkills();
	}

	public static bool IsSkillActive(int skillId)
	{
		return Array.IndexOf(preferences.activeSkills, skillId) >= 0;
	}

	/// <summary>
	/// The strength the map compares its points' difficulty with: the levels of all the weapons,
	/// shields and armours the player holds (an item at level 1 counts 1).
	/// </summary>
	public static int GetPlayerPower()
	{
		int power = 0;
		foreach (InventoryHelper.ItemInfo item in preferences.weaponsInfo.Values)
		{
			power += item.level;
		}
		foreach (InventoryHelper.ItemInfo item in preferences.shieldsInfo.Values)
		{
			power += item.level;
		}
		foreach (InventoryHelper.ItemInfo item in preferences.armorsInfo.Values)
		{
			power += item.level;
		}
		return power;
	}

	/// <summary>
	/// Easy below the player's power, hard above it; nothing for a point without a difficulty (-1).
	/// </summary>
	public static string GetDifficultyLevelText(MapCatalog.MapPoint point)
	{
		if (point.difficulty == -1)
		{
			return string.Empty;
		}
		int power = GetPlayerPower();
		if (point.difficulty < power)
		{
			return Localizations.GetString(LocalizationEnum.easy);
		}
		if (point.difficulty > power)
		{
			return Localizations.GetString(LocalizationEnum.hard);
		}
		return Localizations.GetString(LocalizationEnum.AveragePowerLabel);
	}

	/// <summary>
	/// The colours of the map's shields (MapMarker): green easy, red hard, yellow even, grey none.
	/// </summary>
	public static Color GetDifficultyLevelColor(MapCatalog.MapPoint point)
	{
		if (point.difficulty == -1)
		{
			return new Color(0.5f, 0.5f, 0.5f, 1f);
		}
		int power = GetPlayerPower();
		if (point.difficulty < power)
		{
			return Color.green;
		}
		if (point.difficulty > power)
		{
			return Color.red;
		}
		return Color.yellow;
	}

	/// <summary>
	/// A higher title opens new items in the shop.
	/// </summary>
	public static void OnTitleIncreased()
	{
		GooglePlayServiceEvents.OnTitleIncrease();
		UpdateAvailableContent();
	}

	/// <summary>
	/// A new map step opens the items that wait for it.
	/// </summary>
	public static void OnStepIncreased()
	{
		UpdateAvailableContent();
	}

	private static void UpdateAvailableContent()
	{
		GamePreferences.UpdateAvailableContent();
		GamePreferences.SavePreferences();
		GamePreferences.UpdateNewContentUIBadges();
	}

	/// <summary>
	/// An equipped weapon was upgraded: the shown model is rebuilt.
	/// </summary>
	public static void OnWeaponCompositionUpdate()
	{
		RefreshShownModel();
	}

	public static void OnShieldCompositionUpdate()
	{
		RefreshShownModel();
	}

	public static void OnArmorCompositionUpdate()
	{
		RefreshShownModel();
	}

	private static void RefreshShownModel()
	{
		if (BaseLayer.IsDisplayed<PlayerModelInMainMenuLayer>())
		{
			PlayerModelInMainMenuLayer.StartShowingModel();
		}
	}
}
