/*
 * Holds locally saved settings and guide progress, serialized to XML under short element names and
 * loaded into the static gamePreferences instance. The static content methods all read
 * gamePreferences, so LoadPreferences must run before them. Two arrays of five lists, indexed by
 * ItemType cast to int, track which content ids are available and which carry a "new" badge. The
 * av_ and bd_ properties expose each list to the serializer and write through
 * SetAvailableContentData and SetBadgesContentData. UpdateAvailableContent compares freshly
 * fetched ids with the stored ones and badges the ids that newly appear.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRootAttribute("a")]
public class GamePreferences
{
	/// <summary>
	/// One file name serves both loading and saving through DataProduce.
	/// </summary>
	private const string PREFS_FILE = "some.xml";

	/// <summary>
	/// The values of a guide state field such as friendMenuGuideState.
	/// </summary>
	public static class GuideState
	{
		public const int NotShowed = 0;
	}
	/// <summary>
	/// LoadPreferences sets this shared instance, and the static methods below read it.
	/// </summary>
	public static GamePreferences gamePreferences;

	/// <summary>
	/// Saved values are identified by the XML element names, not the field names. Renaming an
	/// element makes old saves load that field with the value the constructor sets.
	/// </summary>
	[XmlElementAttribute("q")] public bool  isMusicEnable;
	[XmlElementAttribute("r")] public bool  isSoundEnable;
	[XmlElementAttribute("sg")] public bool isFBAccountLinked;
	[XmlElementAttribute("sq")] public bool isVKAccountLinked;
	[XmlElementAttribute("ss")] public bool isOKAccountLinked;
	[XmlElementAttribute("gp_acc")] public bool isGPAccountLinked;
	[XmlElementAttribute("xbox")] public bool isXboxAccountLinked;
	[XmlElementAttribute("gcenter")] public bool isGameCenterLinked;
	[XmlElementAttribute("sf")] public int gameRateCount;
	[XmlElementAttribute("sk")] public int lastGameCountOnRateDialog;
	[XmlElementAttribute("sp")] public bool isQuestionaryShowed;
	[XmlElementAttribute("wwh")] public List<int> blackList;
	[XmlElementAttribute("wz")] public List<PurchaseHelper.GamePurchases> unprocessedPurchases;

	/// <summary>
	/// Starts as Logout, both here and in the constructor.
	/// </summary>
	[XmlElementAttribute("cu")]
	public ConnectionManager.LoginType loginTypeUsed = ConnectionManager.LoginType.Logout;

	[XmlElementAttribute("wwj")] public int equipmentMenuGuideState;
	[XmlElementAttribute("wwk")] public int skillsMenuGuideState;
	[XmlElementAttribute("wwz")] public int equipmentMenuForceGuideState;
	[XmlElementAttribute("wwx")] public int purchaseMenuHealthGuideState;
	[XmlElementAttribute("wwv")] public int purchaseMenuCrystalsGuideState;
	[XmlElementAttribute("wwb")] public int wheelGuideState;
	[XmlElementAttribute("mps")] public bool isMonsterPresentedGuide;
	[XmlElementAttribute("spg")] public bool isSwordPurchaseGuideShowed;
	[XmlElementAttribute("tps")] public bool isTournamentPresentedGuide;
	[XmlElementAttribute("wds")] public int skillHelpGuideState;
	[XmlElementAttribute("egm")] public int endGameMessage;
	[XmlElementAttribute("wws")] public int friendMenuGuideState;

	[XmlElementAttribute("slev")] public int oldLevel;

	[XmlElementAttribute("connection_id")] public int client_connection_id;

	/// <summary>
	/// Index 0 of availableContentData. The backing arrays are marked ignored, so the serializer
	/// reaches each list through these properties, with indexes 0 to 4 in the same order
	/// GetAvailableContentId fills them.
	/// </summary>
	[XmlElementAttribute("av_we")]
	public List<int> availableDataWeapons
	{
		get { return availableContentData[0]; }
		set { SetAvailableContentData(0, value); }
	}

	[XmlElementAttribute("av_sh")]
	public List<int> availableDataShields
	{
		get { return availableContentData[1]; }
		set { SetAvailableContentData(1, value); }
	}

	[XmlElementAttribute("av_ar")]
	public List<int> availableDataArmors
	{
		get { return availableContentData[2]; }
		set { SetAvailableContentData(2, value); }
	}

	[XmlElementAttribute("av_sl")]
	public List<int> availableDataSkills
	{
		get { return availableContentData[3]; }
		set { SetAvailableContentData(3, value); }
	}

	[XmlElementAttribute("av_sn")]
	public List<int> availableDataSkins
	{
		get { return availableContentData[4]; }
		set { SetAvailableContentData(4, value); }
	}

	[XmlElementAttribute("bd_we")]
	public List<int> badgesDataWeapons
	{
		get { return badgesContentData[0]; }
		set { SetBadgesContentData(0, value); }
	}

	[XmlElementAttribute("bd_sh")]
	public List<int> badgesDataShields
	{
		get { return badgesContentData[1]; }
		set { SetBadgesContentData(1, value); }
	}

	[XmlElementAttribute("bd_ar")]
	public List<int> badgesDataArmors
	{
		get { return badgesContentData[2]; }
		set { SetBadgesContentData(2, value); }
	}

	[XmlElementAttribute("bd_sl")]
	public List<int> badgesDataSkills
	{
		get { return badgesContentData[3]; }
		set { SetBadgesContentData(3, value); }
	}

	[XmlElementAttribute("bd_sn")]
	public List<int> badgesDataSkins
	{
		get { return badgesContentData[4]; }
		set { SetBadgesContentData(4, value); }
	}

	/// <summary>
	/// The initializer supplies five empty lists so that the getters work on a new instance.
	/// </summary>
	[XmlIgnoreAttribute]
	List<int>[] availableContentData = new List<int>[] {
		new List<int>(),
		new List<int>(),
		new List<int>(),
		new List<int>(),
		new List<int>()
	};

	[XmlIgnoreAttribute]
	List<int>[] badgesContentData = new List<int>[] {
		new List<int>(),
		new List<int>(),
		new List<int>(),
		new List<int>(),
		new List<int>()
	};

	[XmlElementAttribute("map_points")] public List<string> map_points;
	[XmlElementAttribute("point_wins")] public List<int> point_wins;
	[XmlElementAttribute("sid")] public int server_id;

	/// <summary>
	/// Sets defaults for a first run or a null load: music and sound on, no linked accounts, empty
	/// lists, guides and map state reset, and a random connection id from 0 to 999999.
	/// </summary>
	public GamePreferences()
	{
		isFBAccountLinked = false;
		isVKAccountLinked = false;
		isGPAccountLinked = false;
		isXboxAccountLinked = false;
		isGameCenterLinked = false;
		isOKAccountLinked = false;
		client_connection_id = UnityEngine.Random.Range(0, 1000000);
		gameRateCount = 0;
		lastGameCountOnRateDialog = 0;
		isMusicEnable = true;
		isSoundEnable = true;
		loginTypeUsed = ConnectionManager.LoginType.Logout;
		isQuestionaryShowed = false;
		blackList = new List<int>();
		unprocessedPurchases = new List<PurchaseHelper.GamePurchases>();
		ResetOptionalGuides();
		ResetMapProgressAnimationStates();
	}

	//----------------------------------------------------------------------------------------------
	public static void UpdateAvailableContent()
	{
		// Any fetched id missing from the stored list for its type is badged through
		// AddNewContent, and then all stored lists are replaced. Example: stored weapons {1,2} and
		// fetched {1,2,5} badge weapon 5. Ids that disappear leave the available list but keep any
		// badge they had.
		List<int>[] newContentData = GetAvailableContentId();

		for (int contentType = 0; contentType < newContentData.Length; contentType++)
			for (int index = 0; index < newContentData[contentType].Count; index++)
				if (!gamePreferences.availableContentData[contentType].Contains(newContentData[contentType][index]))
					AddNewContent((ItemType)contentType, newContentData[contentType][index]);

		gamePreferences.availableContentData = newContentData;
	}

	//----------------------------------------------------------------------------------------------
	public static void ClearAvailableContent()
	{
		// After this runs, the next UpdateAvailableContent badges every available id, while ids
		// already badged stay as single entries.
		gamePreferences.availableContentData = new List<int>[] {
			new List<int>(),
			new List<int>(),
			new List<int>(),
			new List<int>(),
			new List<int>()
		};
	}

	//----------------------------------------------------------------------------------------------
	static List<int>[] GetAvailableContentId()
	{
		// Slot 3 for skills is an empty list, so UpdateAvailableContent badges no skill id.
		return new List<int>[] {
			WeaponCatalog.GetAvailableWeaponIds(),
			ShieldCatalog.GetAvailableShieldsIds(),
			ArmorCatalog.GetAvailableArmorIds(),
			new List<int>(),
			SkinCatalog.GetAvailableSkinIds()
		};
	}

	//----------------------------------------------------------------------------------------------
	public static int NewContentCount()
	{
		// Counts content types that hold at least one badge, not the badges themselves. Three new
		// weapons and one new skin give 2.
		int count = 0;
		for (int contentType = 0; contentType < gamePreferences.badgesContentData.Length; contentType++)
			if (gamePreferences.badgesContentData[contentType].Count > 0)
				count++;

		return count;
	}

	//----------------------------------------------------------------------------------------------
	public static int NewContentCountFor(ItemType content_type)
	{
		return gamePreferences.badgesContentData[(int)content_type].Count;
	}

	//----------------------------------------------------------------------------------------------
	public static bool AddNewContent(ItemType content_type, int content_idx)
	{
		// Returns true only when the id had no badge before, so this method never adds a
		// duplicate.
		if (!IsNewContent(content_type, content_idx))
		{
			gamePreferences.badgesContentData[(int)content_type].Add(content_idx);
			return true;
		}

		return false;
	}

	//----------------------------------------------------------------------------------------------
	public static bool RemoveNewContent(ItemType content_type, int content_idx)
	{
		// Returns false when the id had no badge to remove.
		if (IsNewContent(content_type, content_idx))
		{
			gamePreferences.badgesContentData[(int)content_type].Remove(content_idx);
			return true;
		}

		return false;
	}

	//----------------------------------------------------------------------------------------------
	public static bool IsNewContent(ItemType content_type, int content_idx)
	{
		return gamePreferences.badgesContentData[(int)content_type].Contains(content_idx);
	}

	//----------------------------------------------------------------------------------------------
	public static void UpdateNewContentUIBadges()
	{
		// Refreshes each screen that shows badges, passing -1 to the update methods of the shop
		// sections.
		NavigationLayer.UpdateUIContent();
		ShopEntryLayer.UpdateUIContent();
		ShopSectionArmorLayer.UpdateEquipmentState(-1);
		ShopSectionShieldsLayer.UpdateEquipmentState(-1);
		ShopSectionSwordsLayer.UpdateEquipmentState(-1);
		ShopSectionSkinsLayer.UpdateSkinsState(-1);
	}

	/// <summary>
	/// Sets server_id to -1 and empties the map point and point win lists.
	/// </summary>
	void ResetMapProgressAnimationStates()
	{
		server_id = -1;
		map_points = new List<string>();
		point_wins = new List<int>();
	}

	/// <summary>
	/// friendMenuGuideState and endGameMessage are set to 0 directly, and the other int states use
	/// SkillState.NotStarted, which is also 0.
	/// </summary>
	public void ResetOptionalGuides()
	{
		equipmentMenuForceGuideState = (int)Guides.SkillState.NotStarted;
		purchaseMenuHealthGuideState = (int)Guides.SkillState.NotStarted;
		purchaseMenuCrystalsGuideState = (int)Guides.SkillState.NotStarted;
		friendMenuGuideState = 0;
		wheelGuideState = (int)Guides.SkillState.NotStarted;
		endGameMessage = 0;
		equipmentMenuGuideState = (int)Guides.SkillState.NotStarted;
		skillsMenuGuideState = (int)Guides.SkillState.NotStarted;
		skillHelpGuideState = (int)Guides.SkillState.NotStarted;
		isMonsterPresentedGuide = false;
		isTournamentPresentedGuide = false;
		isSwordPurchaseGuideShowed = false;
	}

	public static void LoadPreferences()
	{
		// A null result is replaced by a new instance that holds the constructor defaults.
		gamePreferences = DataProduce.LoadDataFromXMLFile<GamePreferences>(PREFS_FILE);

		if (gamePreferences == null)
		{
			gamePreferences = new GamePreferences();
		}

		string uniqueDeviceID = SystemInfo.deviceUniqueIdentifier;

		// In the editor, one fixed device identifier turns music and sound off. The change is
		// stored on disk only if SavePreferences runs later.
		if (Application.isEditor && uniqueDeviceID == "B02F017B-7BCD-58E8-928F-6DE595693676")
		{
			gamePreferences.isMusicEnable = false;
			gamePreferences.isSoundEnable = false;
		}

		// An oldLevel above 1 marks the player as an older user in PlayerData.
		if (gamePreferences.oldLevel > 1)
		{
			PlayerData.isOldUserPrefs = true;
		}
	}

	/// <summary>
	/// Writes the current gamePreferences. None of the methods in this class save on their own, so
	/// changes to fields or badges are lost unless this runs.
	/// </summary>
	public static void SavePreferences()
	{
		DataProduce.SaveDataToXMLFile<GamePreferences>(gamePreferences, PREFS_FILE);
	}

	//----------------------------------------------------------------------------------------------
	void SetBadgesContentData(int index, List<int> list)
	{
		// Rebuilds five empty lists when the array is null, then stores list at index, which must
		// be 0 to 4.
		if (badgesContentData == null)
		{
			badgesContentData = new List<int>[] {
				new List<int>(),
				new List<int>(),
				new List<int>(),
				new List<int>(),
				new List<int>()
			};
		}

		badgesContentData[index] = list;
	}

	//----------------------------------------------------------------------------------------------
	void SetAvailableContentData(int index, List<int> list)
	{
		if (availableContentData == null)
		{
			availableContentData = new List<int>[] {
				new List<int>(),
				new List<int>(),
				new List<int>(),
				new List<int>(),
				new List<int>()
			};
		}

		availableContentData[index] = list;
	}
}
