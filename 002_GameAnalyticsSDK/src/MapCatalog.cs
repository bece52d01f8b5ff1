/*
 * Builds the game's static map from catalog data. LoadAllCatalog turns a decoded dictionary of
 * point id to point data into MapPoint objects, skipping any point whose "ver" is above the client
 * version. It sorts the points by level and then sublevel, and publishes them in points. While
 * loading it also fills fbPosts from fb_post blocks and sets currentLordsCount. It raises each
 * point's wins_to_complete to the largest win count any condition asks of it. GetPoint,
 * IsMapPointExist and GetFbPost only read these statics, so before a successful load they return a
 * blank point, false or a default post. Condition checks unlock rules against
 * PlayerData.preferences and supplies progress numbers and text for display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapCatalog
{
	public enum IconType
	{
		Knight,
		Monster,
		Tournament,
		Lord,
		Gold,
		Crystals,
		Chest,
		Wheel,
		GuideBattle,
		GuardianBattle,
		RandomBattle,
		KnightTournament,
		Battle,
		Default
	}

	/// <summary>
	/// One map location built by LoadAllCatalog; the constructor's values are also what GetPoint
	/// hands back when no id matches.
	/// </summary>
	public class MapPoint
	{
		public string id;

		public MapInfo.MapPointsType type;

		public IconType icon;

		public Color iconColor;

		public Vector3 position;

		public int count;

		public float delay;

		public int awardCount;

		public int loseCount;

		public Dictionary<string, Condition> conditions;

		/// <summary>
		/// Not read from the point's own data: LoadAllCatalog sets it to the highest win_count
		/// among conditions (on any point) whose id equals this point's id, and it stays 0 when no
		/// condition refers to it.
		/// </summary>
		public int wins_to_complete;

		public int level;

		public int sublevel;

		public int titleNeeded;

		public int maxTitle;

		public int requiredStep;

		/// <summary>
		/// ShieldCatalog and WeaponCatalog read this on the point "Master_" + (player level - 1)
		/// and hold an item back while this value is at or below the item's requiredStep.
		/// </summary>
		public int actualMapStep;

		public int difficulty;

		public bool isNeedShowByGuide;

		public string showGuide = string.Empty;

		/// <summary>
		/// Stays null unless the point data carries an "avatar" block.
		/// </summary>
		public AvatarData? avatar;

		public string nameKey = string.Empty;

		public MapPoint()
		{
			id = string.Empty;
			icon = IconType.Knight;
			iconColor = Color.white;
			type = MapInfo.MapPointsType.RandomBattle;
			// Vector2.zero converts implicitly to a Vector3 whose z is 0.
			position = Vector2.zero;
			count = 0;
			awardCount = 0;
			loseCount = 0;
			requiredStep = 0;
		}

		/// <summary>
		/// All conditions must hold and the loop stops at the first failure; a point with null
		/// conditions counts as satisfied.
		/// </summary>
		public bool PlayerSatisfiesTheConditions()
		{
			if (conditions != null)
			{
				foreach (KeyValuePair<string, Condition> entry in conditions)
				{
					Condition condition = entry.Value;
					// The dictionary key is passed rather than condition.id; LoadAllCatalog stores
					// both as the same string.
					if (!condition.IsSatisfied(entry.Key))
					{
						return false;
					}
				}
			}
			return true;
		}

		public bool haveConditions()
		{
			// Separates an empty conditions block from a missing one, which
			// PlayerSatisfiesTheConditions treats alike.
			return conditions != null && conditions.Count > 0;
		}
	}

	/// <summary>
	/// One requirement attached to a map point, keyed by the id of another point or by one of the
	/// special ids Skill1 to Skill9.
	/// </summary>
	public struct Condition
	{
		public string id;

		public string parentId;

		public int needWinCount;

		public int needLoseCount;

		public string localeId;

		public string ru;

		public string en;

		/// <summary>
		/// Skill1–Skill9 form a 3×3 grid: the level floor is 1, 2 or 3 and the required card count
		/// is 1, 2 or 3. For example, Skill5 asks for two active skill cards at level 2 or more.
		/// Any other key is treated as a map point id and checked against the player's win and loss
		/// progress there.
		/// </summary>
		public bool IsSatisfied(string key)
		{
			if (key == "Skill1")
			{
				return GetActiveSkillCardCount() >= 1;
			}
			if (key == "Skill2")
			{
				return GetActiveSkillCardCount() >= 2;
			}
			if (key == "Skill3")
			{
				return GetActiveSkillCardCount() >= 3;
			}
			if (key == "Skill4")
			{
				return GetActiveSkillCardCount(2) >= 1;
			}
			if (key == "Skill5")
			{
				return GetActiveSkillCardCount(2) >= 2;
			}
			if (key == "Skill6")
			{
				return GetActiveSkillCardCount(2) >= 3;
			}
			if (key == "Skill7")
			{
				return GetActiveSkillCardCount(3) >= 1;
			}
			if (key == "Skill8")
			{
				return GetActiveSkillCardCount(3) >= 2;
			}
			if (key == "Skill9")
			{
				return GetActiveSkillCardCount(3) >= 3;
			}
			// A positive guide counter that already meets needWinCount satisfies the condition on
			// its own, bypassing the win and loss progress checks below.
			if (PlayerData.preferences.guides[key] > 0 && PlayerData.preferences.guides[key] >= needWinCount)
			{
				return true;
			}
			// Both thresholds must be met. With needWinCount 3 and needLoseCount 0, a point
			// showing 3 wins and 0 losses passes.
			if (PlayerData.preferences.MapPointProgress(key).winCount < needWinCount)
			{
				return false;
			}
			if (PlayerData.preferences.MapPointProgress(key).loseCount < needLoseCount)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Counts active skill ids that are positive, known in skillsInfo and at least needLevel;
		/// an id listed twice in activeSkills is counted twice.
		/// </summary>
		private int GetActiveSkillCardCount(int needLevel = 1)
		{
			int activeCount = 0;
			foreach (int activeSkill in PlayerData.preferences.activeSkills)
			{
				if (activeSkill > 0 && PlayerData.preferences.skillsInfo.ContainsKey(activeSkill))
				{
					InventoryHelper.ItemInfo itemInfo = PlayerData.preferences.skillsInfo[activeSkill];
					if (itemInfo.level >= needLevel)
					{
						activeCount++;
					}
				}
			}
			return activeCount;
		}

		/// <summary>
		/// Gives the target shown with GetFillCount, matching the thresholds IsSatisfied uses for
		/// the Skill ids.
		/// </summary>
		public int GetNeedCount()
		{
			if (id == "Skill1")
			{
				return 1;
			}
			if (id == "Skill2")
			{
				return 2;
			}
			if (id == "Skill3")
			{
				return 3;
			}
			if (id == "Skill4")
			{
				return 1;
			}
			if (id == "Skill5")
			{
				return 2;
			}
			if (id == "Skill6")
			{
				return 3;
			}
			if (id == "Skill7")
			{
				return 1;
			}
			if (id == "Skill8")
			{
				return 2;
			}
			if (id == "Skill9")
			{
				return 3;
			}
			// When a condition sets both counts, only the loss target is reported.
			if (needLoseCount > 0)
			{
				return needLoseCount;
			}
			return needWinCount;
		}

		/// <summary>
		/// Clamps current progress to the target so a bar never overfills; 5 wins against a win
		/// target of 3 returns 3.
		/// </summary>
		public int GetFillCount()
		{
			if (id == "Skill1")
			{
				return Mathf.Min(GetActiveSkillCardCount(), 1);
			}
			if (id == "Skill2")
			{
				return Mathf.Min(GetActiveSkillCardCount(), 2);
			}
			if (id == "Skill3")
			{
				return Mathf.Min(GetActiveSkillCardCount(), 3);
			}
			if (id == "Skill4")
			{
				return Mathf.Min(GetActiveSkillCardCount(2), 1);
			}
			if (id == "Skill5")
			{
				return Mathf.Min(GetActiveSkillCardCount(2), 2);
			}
			if (id == "Skill6")
			{
				return Mathf.Min(GetActiveSkillCardCount(2), 3);
			}
			if (id == "Skill7")
			{
				return Mathf.Min(GetActiveSkillCardCount(3), 1);
			}
			if (id == "Skill8")
			{
				return Mathf.Min(GetActiveSkillCardCount(3), 2);
			}
			if (id == "Skill9")
			{
				return Mathf.Min(GetActiveSkillCardCount(3), 3);
			}
			if (needLoseCount > 0)
			{
				return Mathf.Min(PlayerData.preferences.MapPointProgress(id).loseCount, needLoseCount);
			}
			return Mathf.Min(PlayerData.preferences.MapPointProgress(id).winCount, needWinCount);
		}

		public int GetProgressAnimState()
		{
			// Missing entries read as state 0.
			if (PlayerData.preferences.mapProgressAnimationState.ContainsKey(id))
			{
				return PlayerData.preferences.mapProgressAnimationState[id];
			}
			return 0;
		}

		/// <summary>
		/// Tries, in order, the explicit locale key, the inline ru or en text for the current
		/// language, and finally a key built from balance id, parent point and condition id.
		/// </summary>
		public string ConditionLocalizedDescription()
		{
			if (localeId != string.Empty)
			{
				return Localizations.GetString(localeId, 0, true);
			}
			if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian && !string.IsNullOrEmpty(ru))
			{
				return ru;
			}
			if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.English && !string.IsNullOrEmpty(en))
			{
				return en;
			}
			// With balanceId 2, parentId "Master_3" and id "Monster_1_0" this looks up
			// "c2_Master_3_Monster_1_0".
			return Localizations.GetString("c" + PlayerData.preferences.balanceId + "_" + parentId + "_" + id, 0, true);
		}
	}

	public struct FbPost
	{
		public string localeId;

		public string ru;

		public string en;

		public string ogId;

		/// <summary>
		/// Kept as the raw decoded "desc" dictionary; it stays null when the post has no "desc".
		/// </summary>
		public IDictionary description;

		/// <summary>
		/// Same lookup order as ConditionLocalizedDescription, but with an empty string as the last
		/// resort instead of a built key.
		/// </summary>
		public string LocalizedDescription()
		{
			if (localeId != string.Empty)
			{
				return Localizations.GetString(localeId, 0, true);
			}
			if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian && !string.IsNullOrEmpty(ru))
			{
				return ru;
			}
			if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.English && !string.IsNullOrEmpty(en))
			{
				return en;
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Sorted by level, then sublevel; replaced as a whole only at the end of a successful load.
	/// </summary>
	public static MapPoint[] points;

	/// <summary>
	/// Holds 16 until a load counts the ids containing "Master_".
	/// </summary>
	public static int currentLordsCount;

	public static List<int> female_lords;

	/// <summary>
	/// Keyed by lord point id or by condition id; the first post parsed for a key wins.
	/// </summary>
	public static Dictionary<string, FbPost> fbPosts;

	static MapCatalog()
	{
		currentLordsCount = 16;
		female_lords = new List<int>();
	}

	/// <summary>
	/// Never returns null, so callers who must tell a miss from a hit use IsMapPointExist or check
	/// for an empty id.
	/// </summary>
	public static MapPoint GetPoint(string id)
	{
		if (points != null)
		{
			foreach (MapPoint mapPoint in points)
			{
				if (mapPoint.id == id)
				{
					return mapPoint;
				}
			}
		}
		return new MapPoint();
	}

	public static bool IsMapPointExist(string id)
	{
		if (points != null)
		{
			for (int i = 0; i < points.Length; i++)
			{
				if (points[i].id == id)
				{
					return true;
				}
			}
		}
		return false;
	}

	public static FbPost GetFbPost(int stageIndex, MapInfo.MapPointsType type)
	{
		// The key joins the type's string form with the stage number, so stage 3 of a type whose
		// string is T becomes "T3".
		string postKey = MapInfo.MapPointsTypeString(type) + stageIndex;
		if (fbPosts != null && fbPosts.ContainsKey(postKey))
		{
			return fbPosts[postKey];
		}
		Debug.Log("Failed to find FbPost:" + postKey);
		return default(FbPost);
	}

	private static float GetMapY(float normalizedY)
	{
		// Maps the stored y linearly: 0 gives -1.2, 0.5 gives 1.2 and 1 gives 3.6.
		return normalizedY * 4.8f + -1.2f;
	}

	/// <summary>
	/// Any exception aborts the load and returns false. Because points is assigned last, it keeps
	/// its previous array, but fbPosts has already been cleared and currentLordsCount may already
	/// be updated.
	/// </summary>
	public static bool LoadAllCatalog(object catalogData)
	{
		try
		{
			List<MapPoint> loadedPoints = new List<MapPoint>();
			IDictionary catalog = (IDictionary)catalogData;
			int lordsCount = 0;
			if (fbPosts != null)
			{
				fbPosts.Clear();
			}
			else
			{
				fbPosts = new Dictionary<string, FbPost>();
			}
			foreach (string pointId in catalog.Keys)
			{
				IDictionary pointData = (IDictionary)catalog[pointId];
				int pointVersion = Catalogs.GetIntField(pointData, "ver", 0);
				// Skipped points are not counted as lords and contribute no fb posts.
				if (pointVersion > MainInterface.clientVersion)
				{
					continue;
				}
				MapPoint mapPoint = new MapPoint();
				mapPoint.id = pointId;
				// Contains matches "Master_" anywhere in the id, not only as a prefix.
				if (mapPoint.id.Contains("Master_"))
				{
					lordsCount++;
				}
				mapPoint.type = (MapInfo.MapPointsType)Catalogs.GetIntField(pointData, "type", 10);
				if (mapPoint.type == MapInfo.MapPointsType.LordBattle)
				{
					ParseFbPostIfExist(mapPoint.id, pointData);
				}
				float x = Catalogs.GetFloatField(pointData, "x", 0f);
				float mapY = GetMapY(Catalogs.GetFloatField(pointData, "y", 0f));
				float z = Catalogs.GetFloatField(pointData, "z", 0f);
				mapPoint.position = new Vector3(x, mapY, z);
				mapPoint.level = Catalogs.GetIntField(pointData, "level", mapPoint.level);
				mapPoint.titleNeeded = Catalogs.GetIntField(pointData, "title", 0);
				mapPoint.maxTitle = Catalogs.GetIntField(pointData, "max_title", -1);
				mapPoint.count = Catalogs.GetIntField(pointData, "count", 0);
				mapPoint.awardCount = Catalogs.GetIntField(pointData, "award_count", 0);
				mapPoint.loseCount = Catalogs.GetIntField(pointData, "lose_count", 0);
				mapPoint.icon = (IconType)Catalogs.GetIntField(pointData, "icon", 0);
				mapPoint.sublevel = Catalogs.GetIntField(pointData, "sub", 0);
				mapPoint.requiredStep = Catalogs.GetIntField(pointData, "need_step", 0);
				mapPoint.actualMapStep = Catalogs.GetIntField(pointData, "step", 0);
				if (Catalogs.GetStringField(pointData, "need_guide", string.Empty) != string.Empty)
				{
					mapPoint.showGuide = Catalogs.GetStringField(pointData, "need_guide", string.Empty);
					mapPoint.isNeedShowByGuide = true;
				}
				if (pointData.Contains("color"))
				{
					IDictionary colorData = (IDictionary)pointData["color"];
					if (colorData.Contains("r") && colorData.Contains("g") && colorData.Contains("b"))
					{
						// Each channel must be boxed as a double or the unboxing throws; 255
						// becomes 1.0 and 128 about 0.5.
						mapPoint.iconColor = new Color((float)(double)colorData["r"] / 255f, (float)(double)colorData["g"] / 255f, (float)(double)colorData["b"] / 255f);
					}
				}
				if (pointData.Contains("avatar"))
				{
					mapPoint.avatar = new AvatarData((IDictionary)pointData["avatar"]);
				}
				mapPoint.nameKey = Catalogs.GetStringField(pointData, "loc_name", string.Empty);
				mapPoint.delay = Catalogs.GetFloatField(pointData, "delay", 0f);
				// Reset explicitly so haveConditions reports false for points without a
				// "conditions" block.
				mapPoint.conditions = null;
				if (pointData.Contains("conditions"))
				{
					IDictionary conditionsData = (IDictionary)pointData["conditions"];
					mapPoint.conditions = new Dictionary<string, Condition>();
					foreach (string conditionId in conditionsData.Keys)
					{
						IDictionary conditionData = (IDictionary)conditionsData[conditionId];
						Condition condition = default(Condition);
						condition.id = conditionId;
						condition.needWinCount = Catalogs.GetIntField(conditionData, "win_count", 0);
						condition.needLoseCount = Catalogs.GetIntField(conditionData, "lose_count", 0);
						condition.localeId = Catalogs.GetStringField(conditionData, "loc_id", string.Empty);
						condition.ru = Catalogs.GetStringField(conditionData, "ru", string.Empty);
						condition.en = Catalogs.GetStringField(conditionData, "en", string.Empty);
						condition.parentId = mapPoint.id;
						// Posts on conditions share fbPosts with lord posts, under the condition
						// id as key.
						ParseFbPostIfExist(conditionId, conditionData);
						mapPoint.conditions.Add(conditionId, condition);
					}
				}
				mapPoint.difficulty = Catalogs.GetIntField(pointData, "w", -1);
				loadedPoints.Add(mapPoint);
			}
			// Set before sorting, so it already holds the new count if a later step throws.
			currentLordsCount = lordsCount;
			// Gnome sort: step forward while a pair is in order, otherwise swap and step back.
			// Levels/sublevels (2,0),(1,3),(1,1) end as (1,1),(1,3),(2,0), and points that tie
			// keep their load order.
			int j = 1;
			do
			{
				if (loadedPoints[j].level >= loadedPoints[j - 1].level && (loadedPoints[j].level != loadedPoints[j - 1].level || loadedPoints[j].sublevel >= loadedPoints[j - 1].sublevel))
				{
					j++;
					continue;
				}
				MapPoint swapped = loadedPoints[j];
				loadedPoints[j] = loadedPoints[j - 1];
				loadedPoints[j - 1] = swapped;
				// Index never drops below 1, so loadedPoints[j - 1] stays in range.
				if (j > 1)
				{
					j--;
				}
			}
			while (j < loadedPoints.Count);
			// After sorting, every condition raises the matching point's wins_to_complete to its
			// needWinCount. Two conditions needing 2 and 5 wins on the same point leave it at 5.
			for (int i = 0; i < loadedPoints.Count; i++)
			{
				if (loadedPoints[i].conditions == null)
				{
					continue;
				}
				foreach (KeyValuePair<string, Condition> conditionEntry in loadedPoints[i].conditions)
				{
					Condition condition = conditionEntry.Value;
					for (j = 0; j < loadedPoints.Count; j++)
					{
						if (condition.id.Equals(loadedPoints[j].id) && loadedPoints[j].wins_to_complete < condition.needWinCount)
						{
							loadedPoints[j].wins_to_complete = condition.needWinCount;
						}
					}
				}
			}
			points = loadedPoints.ToArray();
		}
		catch
		{
			Debug.LogError("MapCatalog load error");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Adds to fbPosts, which LoadAllCatalog creates or clears before parsing; a key already
	/// present keeps its earlier post.
	/// </summary>
	public static void ParseFbPostIfExist(string key, IDictionary data)
	{
		if (!data.Contains("fb_post"))
		{
			return;
		}
		IDictionary postData = data["fb_post"] as IDictionary;
		FbPost post = default(FbPost);
		post.localeId = Catalogs.GetStringField(postData, "loc_id", string.Empty);
		post.ru = Catalogs.GetStringField(postData, "ru", string.Empty);
		post.en = Catalogs.GetStringField(postData, "en", string.Empty);
		post.ogId = Catalogs.GetStringField(postData, "ogId", string.Empty);
		if (postData.Contains("desc"))
		{
			post.description = (IDictionary)postData["desc"];
		}
		if (!fbPosts.ContainsKey(key))
		{
			fbPosts.Add(key, post);
		}
	}
}
