using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static catalog of map points built from server data; after a load, points are ordered by level,
/// then sublevel.
/// </summary>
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

		public int wins_to_complete;

		public int level;

		public int sublevel;

		public int titleNeeded;

		public int maxTitle;

		public int requiredStep;

		public int actualMapStep;

		public int difficulty;

		public bool isNeedShowByGuide;

		public string showGuide = string.Empty;

		public AvatarData? avatar;

		public string nameKey = string.Empty;

		public MapPoint()
		{
			id = string.Empty;
			icon = IconType.Knight;
			iconColor = Color.white;
			type = MapInfo.MapPointsType.RandomBattle;
			position = Vector2.zero;
			count = 0;
			awardCount = 0;
			loseCount = 0;
			requiredStep = 0;
		}

		/// <summary>
		/// A point with no conditions is always open; otherwise every condition must hold.
		/// </summary>
		public bool PlayerSatisfiesTheConditions()
		{
			if (conditions != null)
			{
				foreach (KeyValuePair<string, Condition> item in conditions)
				{
					Condition value = item.Value;
					if (!value.IsSatisfied(item.Key))
					{
						return false;
					}
				}
			}
			return true;
		}

		public bool haveConditions()
		{
			return conditions != null && conditions.Count > 0;
		}
	}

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
		/// Keys Skill1-3 need 1-3 active skill cards of level 1 or more, Skill4-6 level 2 or more,
		/// and Skill7-9 level 3 or more. Any other key is a map point id checked against guide and
		/// battle progress.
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
			// A positive guide count that reaches needWinCount is enough on its own, and lose
			// counts are not checked on this path.
			if (PlayerData.preferences.guides[key] > 0 && PlayerData.preferences.guides[key] >= needWinCount)
			{
				return true;
			}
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
		/// Empty slots (id 0 or less) and skills missing from skillsInfo are not counted.
		/// </summary>
		private int GetActiveSkillCardCount(int needLevel = 1)
		{
			int num = 0;
			foreach (int activeSkill in PlayerData.preferences.activeSkills)
			{
				if (activeSkill > 0 && PlayerData.preferences.skillsInfo.ContainsKey(activeSkill))
				{
					InventoryHelper.ItemInfo itemInfo = PlayerData.preferences.skillsInfo[activeSkill];
					if (itemInfo.level >= needLevel)
					{
						num++;
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Target shown in progress UI. It matches the thresholds in IsSatisfied, and a positive
		/// lose requirement takes precedence over wins.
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
			if (needLoseCount > 0)
			{
				return needLoseCount;
			}
			return needWinCount;
		}

		/// <summary>
		/// Uses id, which the loader sets equal to the dictionary key passed to IsSatisfied. The
		/// value is clamped to the target, so 5 wins against a need of 3 shows 3.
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

		/// <summary>
		/// 0 when no animation state has been stored for this condition.
		/// </summary>
		public int GetProgressAnimState()
		{
			if (PlayerData.preferences.mapProgressAnimationState.ContainsKey(id))
			{
				return PlayerData.preferences.mapProgressAnimationState[id];
			}
			return 0;
		}

		/// <summary>
		/// Tries loc_id first, then inline text for the current language, then a key built as "c" +
		/// balanceId + "_" + parentId + "_" + id. For example, balanceId 2, parent "Master_3" and
		/// id "Monster_1_0" give "c2_Master_3_Monster_1_0".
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
			return Localizations.GetString("c" + PlayerData.preferences.balanceId + "_" + parentId + "_" + id, 0, true);
		}
	}

	public struct FbPost
	{
		public string localeId;

		public string ru;

		public string en;

		public string ogId;

		public IDictionary description;

		/// <summary>
		/// Returns an empty string when there is no loc_id and no inline text for the current
		/// language.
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

	public static MapPoint[] points;

	public static int currentLordsCount;

	public static List<int> female_lords;

	public static Dictionary<string, FbPost> fbPosts;

	static MapCatalog()
	{
		// Holds until a successful load replaces it with the number of "Master_" points.
		currentLordsCount = 16;
		female_lords = new List<int>();
	}

	/// <summary>
	/// Never returns null. A missing id yields a fresh default point with an empty id, so use
	/// IsMapPointExist to tell the two apart.
	/// </summary>
	public static MapPoint GetPoint(string id)
	{
		if (points != null)
		{
			MapPoint[] array = points;
			foreach (MapPoint mapPoint in array)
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
		// Key is the type string followed by the index, the same form under which
		// ParseFbPostIfExist stores lord-battle posts.
		string text = MapInfo.MapPointsTypeString(type) + stageIndex;
		if (fbPosts != null && fbPosts.ContainsKey(text))
		{
			return fbPosts[text];
		}
		Debug.Log("Failed to find FbPost:" + text);
		// The returned default post has null strings and no description.
		return default(FbPost);
	}

	private static float GetMapY(float normalizedY)
	{
		// Maps normalized y to world y: 0 gives -1.2, 0.5 gives 1.2, and 1 gives 3.6.
		return normalizedY * 4.8f + -1.2f;
	}

	/// <summary>
	/// Expects a dictionary from point id to field dictionary. Any cast or parse failure returns
	/// false. points keeps its previous array, but fbPosts has already been cleared and may be
	/// partly refilled.
	/// </summary>
	public static bool LoadAllCatalog(object catalogData)
	{
		try
		{
			List<MapPoint> list = new List<MapPoint>();
			IDictionary dictionary = (IDictionary)catalogData;
			int num = 0;
			if (fbPosts != null)
			{
				fbPosts.Clear();
			}
			else
			{
				fbPosts = new Dictionary<string, FbPost>();
			}
			IEnumerator enumerator = dictionary.Keys.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					string text = (string)enumerator.Current;
					IDictionary dictionary2 = (IDictionary)dictionary[text];
					int intField = Catalogs.GetIntField(dictionary2, "ver", 0);
					// Points built for a newer client are skipped entirely. They are not counted
					// as lords and register no posts.
					if (intField > MainInterface.clientVersion)
					{
						continue;
					}
					MapPoint mapPoint = new MapPoint();
					mapPoint.id = text;
					if (mapPoint.id.Contains("Master_"))
					{
						num++;
					}
					mapPoint.type = (MapInfo.MapPointsType)Catalogs.GetIntField(dictionary2, "type", 10);
					if (mapPoint.type == MapInfo.MapPointsType.LordBattle)
					{
						// Lord battles register a post under the point id. Conditions register
						// theirs under the condition id below.
						ParseFbPostIfExist(mapPoint.id, dictionary2);
					}
					float floatField = Catalogs.GetFloatField(dictionary2, "x", 0f);
					float mapY = GetMapY(Catalogs.GetFloatField(dictionary2, "y", 0f));
					float floatField2 = Catalogs.GetFloatField(dictionary2, "z", 0f);
					mapPoint.position = new Vector3(floatField, mapY, floatField2);
					// Passing the field's own value makes an absent "level" default to 0.
					mapPoint.level = Catalogs.GetIntField(dictionary2, "level", mapPoint.level);
					mapPoint.titleNeeded = Catalogs.GetIntField(dictionary2, "title", 0);
					mapPoint.maxTitle = Catalogs.GetIntField(dictionary2, "max_title", -1);
					mapPoint.count = Catalogs.GetIntField(dictionary2, "count", 0);
					mapPoint.awardCount = Catalogs.GetIntField(dictionary2, "award_count", 0);
					mapPoint.loseCount = Catalogs.GetIntField(dictionary2, "lose_count", 0);
					mapPoint.icon = (IconType)Catalogs.GetIntField(dictionary2, "icon", 0);
					mapPoint.sublevel = Catalogs.GetIntField(dictionary2, "sub", 0);
					mapPoint.requiredStep = Catalogs.GetIntField(dictionary2, "need_step", 0);
					mapPoint.actualMapStep = Catalogs.GetIntField(dictionary2, "step", 0);
					// Only a non-empty need_guide marks the point as shown by a guide.
					if (Catalogs.GetStringField(dictionary2, "need_guide", string.Empty) != string.Empty)
					{
						mapPoint.showGuide = Catalogs.GetStringField(dictionary2, "need_guide", string.Empty);
						mapPoint.isNeedShowByGuide = true;
					}
					if (dictionary2.Contains("color"))
					{
						IDictionary dictionary3 = (IDictionary)dictionary2["color"];
						// Data gives 0-255 components, scaled here to 0-1. If any channel is
						// missing, the color stays white.
						if (dictionary3.Contains("r") && dictionary3.Contains("g") && dictionary3.Contains("b"))
						{
							mapPoint.iconColor = new Color((float)(double)dictionary3["r"] / 255f, (float)(double)dictionary3["g"] / 255f, (float)(double)dictionary3["b"] / 255f);
						}
					}
					if (dictionary2.Contains("avatar"))
					{
						mapPoint.avatar = new AvatarData((IDictionary)dictionary2["avatar"]);
					}
					mapPoint.nameKey = Catalogs.GetStringField(dictionary2, "loc_name", string.Empty);
					mapPoint.delay = Catalogs.GetFloatField(dictionary2, "delay", 0f);
					// Stays null when "conditions" is absent, so haveConditions returns false.
					mapPoint.conditions = null;
					if (dictionary2.Contains("conditions"))
					{
						IDictionary dictionary4 = (IDictionary)dictionary2["conditions"];
						mapPoint.conditions = new Dictionary<string, Condition>();
						IEnumerator enumerator2 = dictionary4.Keys.GetEnumerator();
						try
						{
							while (enumerator2.MoveNext())
							{
								string text2 = (string)enumerator2.Current;
								IDictionary dictionary5 = (IDictionary)dictionary4[text2];
								Condition value = default(Condition);
								value.id = text2;
								value.needWinCount = Catalogs.GetIntField(dictionary5, "win_count", 0);
								value.needLoseCount = Catalogs.GetIntField(dictionary5, "lose_count", 0);
								value.localeId = Catalogs.GetStringField(dictionary5, "loc_id", string.Empty);
								value.ru = Catalogs.GetStringField(dictionary5, "ru", string.Empty);
								value.en = Catalogs.GetStringField(dictionary5, "en", string.Empty);
								// parentId feeds the fallback locale key in
								// ConditionLocalizedDescription.
								value.parentId = mapPoint.id;
								ParseFbPostIfExist(text2, dictionary5);
								mapPoint.conditions.Add(text2, value);
							}
						}
						finally
						{
							IDisposable disposable = enumerator2 as IDisposable;
							if (disposable != null)
							{
								disposable.Dispose();
							}
						}
					}
					// -1 when "w" is absent.
					mapPoint.difficulty = Catalogs.GetIntField(dictionary2, "w", -1);
					list.Add(mapPoint);
				}
			}
			finally
			{
				IDisposable disposable2 = enumerator as IDisposable;
				if (disposable2 != null)
				{
					disposable2.Dispose();
				}
			}
			currentLordsCount = num;
			// Gnome sort by (level, sublevel). It swaps only on a strictly smaller key, so equal
			// keys keep their data order.
			int num2 = 1;
			do
			{
				if (list[num2].level >= list[num2 - 1].level && (list[num2].level != list[num2 - 1].level || list[num2].sublevel >= list[num2 - 1].sublevel))
				{
					num2++;
					continue;
				}
				MapPoint value2 = list[num2];
				list[num2] = list[num2 - 1];
				list[num2 - 1] = value2;
				// Index never drops below 1, so list[num2 - 1] stays in range.
				if (num2 > 1)
				{
					num2--;
				}
			}
			while (num2 < list.Count);
			// Each point's wins_to_complete becomes the largest needWinCount among conditions
			// anywhere that name it. Needs of 2 and 5 on "Monster_1_0" give 5.
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].conditions == null)
				{
					continue;
				}
				foreach (KeyValuePair<string, Condition> condition in list[i].conditions)
				{
					Condition value3 = condition.Value;
					for (num2 = 0; num2 < list.Count; num2++)
					{
						if (value3.id.Equals(list[num2].id) && list[num2].wins_to_complete < value3.needWinCount)
						{
							list[num2].wins_to_complete = value3.needWinCount;
						}
					}
				}
			}
			// Assigned only after every point parsed, so readers never see a half-built array.
			points = list.ToArray();
		}
		catch
		{
			Debug.LogError("MapCatalog load error");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Requires fbPosts to exist already. When a key repeats, the first post parsed is kept.
	/// </summary>
	public static void ParseFbPostIfExist(string key, IDictionary data)
	{
		if (!data.Contains("fb_post"))
		{
			return;
		}
		IDictionary dictionary = data["fb_post"] as IDictionary;
		FbPost value = default(FbPost);
		value.localeId = Catalogs.GetStringField(dictionary, "loc_id", string.Empty);
		value.ru = Catalogs.GetStringField(dictionary, "ru", string.Empty);
		value.en = Catalogs.GetStringField(dictionary, "en", string.Empty);
		value.ogId = Catalogs.GetStringField(dictionary, "ogId", string.Empty);
		if (dictionary.Contains("desc"))
		{
			value.description = (IDictionary)dictionary["desc"];
		}
		if (!fbPosts.ContainsKey(key))
		{
			fbPosts.Add(key, value);
		}
	}
}
