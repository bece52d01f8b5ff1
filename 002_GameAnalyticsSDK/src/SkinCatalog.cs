/*
 * Loads per-skin upgrade prices into the static catalog and maps a skin index to its localized
 * name and description. A skin index is available once the player has won at least once on each of
 * three monster map points tied to that index. GetAvailableSkinIds lists available skins the
 * player does not own yet. catalog is null until a load succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkinCatalog
{
	public static SkinCatalog[] catalog;

	public int skin;

	public int cost;

	public int secondsToUpgrade;

	public int crystalsToUpgrade;

	public int costType;

	/// <summary>
	/// On any exception the previous catalog stays in place and false is returned.
	/// </summary>
	public static bool LoadAllCatalog(object catalogData)
	{
		try
		{
			List<SkinCatalog> list = new List<SkinCatalog>();
			IList list2 = (IList)catalogData;
			for (int i = 0; i < list2.Count; i++)
			{
				list.Add(GetSkin((IDictionary)list2[i]));
			}
			catalog = list.ToArray();
		}
		catch
		{
			Debug.LogError("Skin data mismatch");
			return false;
		}
		return true;
	}

	private static SkinCatalog GetSkin(IDictionary skinData)
	{
		SkinCatalog skinCatalog = new SkinCatalog();
		skinCatalog.skin = (int)(double)skinData["skin"];
		skinCatalog.cost = (int)(double)skinData["upgrade_cost"];
		skinCatalog.secondsToUpgrade = (int)(double)skinData["seconds_to_upgrade"];
		// The crystal price comes from the "force_upgrade" field.
		skinCatalog.crystalsToUpgrade = (int)(double)skinData["force_upgrade"];
		// Optional; costType stays 0 when the field is absent.
		if (skinData.Contains("cost_type"))
		{
			skinCatalog.costType = (int)(double)skinData["cost_type"];
		}
		return skinCatalog;
	}

	public static string GetNameByIndex(int idx)
	{
		// Indices 0–9 have names; any other index logs a warning and falls back to the first name.
		LocalizationEnum locID = LocalizationEnum.PROLOGUE;
		switch (idx)
		{
		default:
			Debug.LogWarning("Get Skin name warning: unknown index: " + idx);
			break;
		case 0:
			locID = LocalizationEnum.PROLOGUE;
			break;
		case 1:
			locID = LocalizationEnum.FURIOUS;
			break;
		case 2:
			locID = LocalizationEnum.GENTLE;
			break;
		case 3:
			locID = LocalizationEnum.TRAVELER;
			break;
		case 4:
			locID = LocalizationEnum.WARMONGER;
			break;
		case 5:
			locID = LocalizationEnum.MAGICAL;
			break;
		case 6:
			locID = LocalizationEnum.REVELER;
			break;
		case 7:
			locID = LocalizationEnum.DOCTOR;
			break;
		case 8:
			locID = LocalizationEnum.HOLY;
			break;
		case 9:
			locID = LocalizationEnum.WARRIOR;
			break;
		}
		return Localizations.GetString(locID, 0);
	}

	public static string GetDescriptionByIndex(int idx)
	{
		// Same index mapping as GetNameByIndex, with the same fallback.
		LocalizationEnum locID = LocalizationEnum.WEAPONS_SKIN_PROLOGUE;
		switch (idx)
		{
		default:
			Debug.LogWarning("Get Skin description warning: unknown index: " + idx);
			break;
		case 0:
			locID = LocalizationEnum.WEAPONS_SKIN_PROLOGUE;
			break;
		case 1:
			locID = LocalizationEnum.WEAPONS_SKIN_FURIOUS;
			break;
		case 2:
			locID = LocalizationEnum.WEAPONS_SKIN_GENTLE;
			break;
		case 3:
			locID = LocalizationEnum.WEAPONS_SKIN_TRAVELER;
			break;
		case 4:
			locID = LocalizationEnum.WEAPONS_SKIN_WARMONGER;
			break;
		case 5:
			locID = LocalizationEnum.WEAPONS_SKIN_MAGICAL;
			break;
		case 6:
			locID = LocalizationEnum.WEAPONS_SKIN_REVELER;
			break;
		case 7:
			locID = LocalizationEnum.WEAPONS_SKIN_DOCTOR;
			break;
		case 8:
			locID = LocalizationEnum.WEAPONS_SKIN_HOLY;
			break;
		case 9:
			locID = LocalizationEnum.WEAPONS_SKIN_WARRIOR;
			break;
		}
		return Localizations.GetString(locID, 0);
	}

	private static string[] GetMonsterPoints(int index)
	{
		// Index i maps to "Monster_{i+1}_0", "_1" and "_2", so index 2 gives Monster_3_0,
		// Monster_3_1 and Monster_3_2; index 0 uses its own three ids instead.
		string[] array = new string[3] { "Monster_" + (index + 1) + "_0", "Monster_" + (index + 1) + "_1", "Monster_" + (index + 1) + "_2" };
		if (index == 0)
		{
			array[0] = "Monster_0_0";
			array[1] = "Monster_1_0";
			array[2] = "Monster_1_1";
		}
		return array;
	}

	public static bool IsItemAvailable(int index)
	{
		string[] monsterPoints = GetMonsterPoints(index);
		for (int i = 0; i < 3; i++)
		{
			// A point missing from mapProgress fails the same way as one with no wins.
			if (!PlayerData.preferences.mapProgress.ContainsKey(monsterPoints[i]) || PlayerData.preferences.mapProgress[monsterPoints[i]].winCount <= 0)
			{
				return false;
			}
		}
		return true;
	}

	public static string GetNeedPoints(int index)
	{
		string[] monsterPoints = GetMonsterPoints(index);
		// Uses the point ids themselves as localization keys, joined with ", ".
		return Localizations.GetString(monsterPoints[0], 0, true) + ", " + Localizations.GetString(monsterPoints[1], 0, true) + ", " + Localizations.GetString(monsterPoints[2], 0, true);
	}

	public static List<int> GetAvailableSkinIds()
	{
		List<int> availableSkinIds = new List<int>();
		for (int i = 0; i < catalog.Length; i++)
		{
			// skinsInfo is keyed by catalog index here, unlike weapons and shields, which use
			// itemLevel.
			if (!PlayerData.preferences.skinsInfo.ContainsKey(i) && IsItemAvailable(i))
			{
				availableSkinIds.Add(i);
			}
		}
		return availableSkinIds;
	}
}
