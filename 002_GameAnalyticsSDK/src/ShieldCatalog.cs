/*
 * Loads shield definitions from a decoded JSON list into the static catalog array, whose order
 * defines the index used everywhere else. GetPropertiesDescription turns each shield's JSON
 * property string into display lines. IsItemAvailable combines how far the player's owned,
 * non-upgrading shields reach in that order with a step gate taken from MapCatalog.
 * GetAvailableShieldsIds lists the available shields the player does not own yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShieldCatalog : BaseItemCatalog
{
	/// <summary>
	/// Starts empty so lookups before a load find nothing rather than failing on null.
	/// </summary>
	public static ShieldCatalog[] catalog = new ShieldCatalog[0];

	public int durabilityPerState;

	public int showDefence;

	public int[] defence = new int[3];

	public string properties = string.Empty;

	/// <summary>
	/// Re-decodes the JSON on every call and returns one slot per property. Slots whose property
	/// has no Name, or a Name not handled here, stay null.
	/// </summary>
	public string[] GetPropertiesDescription()
	{
		string[] result;
		if (!string.IsNullOrEmpty(properties))
		{
			IList propertyList = (IList)MiniJSON_dortador.jsonDecode(properties);
			result = new string[propertyList.Count];
			for (int i = 0; i < propertyList.Count; i++)
			{
				IDictionary property = (IDictionary)propertyList[i];
				if (property.Contains("Name"))
				{
					string propertyName = (string)property["Name"];
					if (propertyName == "ZoneDefence")
					{
						// IncreaseValue 0.15 renders as "+15% " followed by the zone text; a zone
						// outside 0–3 leaves just the percentage.
						result[i] = "+" + Mathf.Round((float)(double)property["IncreaseValue"] * 100f) + "% ";
						int zone = (int)(double)property["ModifiedZone"];
						if (zone == 0)
						{
							result[i] += Localizations.GetString(LocalizationEnum.SHIELD_PROPERTY_ZONE_0, 0);
						}
						else if (zone == 1)
						{
							result[i] += Localizations.GetString(LocalizationEnum.SHIELD_PROPERTY_ZONE_1, 0);
						}
						else if (zone == 2)
						{
							result[i] += Localizations.GetString(LocalizationEnum.SHIELD_PROPERTY_ZONE_2, 0);
						}
						else if (zone == 3)
						{
							result[i] += Localizations.GetString(LocalizationEnum.SHIELD_PROPERTY_ZONE_3, 0);
						}
					}
					if (propertyName == "Durability")
					{
						result[i] = Localizations.GetString(LocalizationEnum.SHIELD_PROPERTY_DURABILITY, 0);
					}
					if (propertyName == "DamageToSwordDurability")
					{
						result[i] = Localizations.GetString(LocalizationEnum.SHIELD_PROPERTY_DAMAGE_TO_SWORD_DURABILITY, 0);
					}
					if (propertyName == "RepairAbility")
					{
						result[i] = Localizations.GetString(LocalizationEnum.SHIELD_PROPERTY_REPAIR_ABILITY, 0);
					}
					if (propertyName == "Heal")
					{
						// ChangeValue is truncated, so 20.7 shows as "+20 ".
						result[i] = "+" + (int)(double)property["ChangeValue"] + " ";
						result[i] += Localizations.GetString(LocalizationEnum.SHIELD_PROPERTY_HEAL, 0);
					}
				}
			}
		}
		else
		{
			result = new string[0];
		}
		return result;
	}

	public static string GetName(int shieldId = 0)
	{
		// Relies on shield names being consecutive enum values after SHIELD_NAME_0.
		return Localizations.GetString(LocalizationEnum.SHIELD_NAME_0 + shieldId, 0);
	}

	/// <summary>
	/// On any exception the previous catalog stays in place and false is returned.
	/// </summary>
	public static bool LoadAllCatalog(object catalogData)
	{
		try
		{
			List<ShieldCatalog> loaded = new List<ShieldCatalog>();
			IList entries = (IList)catalogData;
			for (int i = 0; i < entries.Count; i++)
			{
				loaded.Add(GetShield((IDictionary)entries[i]));
			}
			catalog = loaded.ToArray();
		}
		catch
		{
			Debug.LogError("Shields catalog mismatch");
			return false;
		}
		return true;
	}

	public static int GetCatByShieldId(int shield_id)
	{
		// A miss returns 0, which cannot be told apart from a match on the first shield.
		int result = 0;
		for (int i = 0; i < catalog.Length; i++)
		{
			if (catalog[i].itemLevel == shield_id)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	private static ShieldCatalog GetShield(string jsonShieldData)
	{
		return GetShield((IDictionary)MiniJSON_dortador.jsonDecode(jsonShieldData));
	}

	/// <summary>
	/// Required fields are unboxed as doubles and truncated, so 12.9 becomes 12. "properties",
	/// "required_step", "can_open_over_step" and "crystals_cost" are read through the Catalogs
	/// helpers instead.
	/// </summary>
	private static ShieldCatalog GetShield(IDictionary shieldData)
	{
		ShieldCatalog shieldCatalog = new ShieldCatalog();
		shieldCatalog.itemLevel = (int)(double)shieldData["item_level"];
		IList defenceValues = (IList)shieldData["defence"];
		shieldCatalog.defence = new int[defenceValues.Count];
		for (int i = 0; i < defenceValues.Count; i++)
		{
			shieldCatalog.defence[i] = (int)(double)defenceValues[i];
		}
		shieldCatalog.durabilityPerState = (int)(double)shieldData["durability_per_state"];
		shieldCatalog.upgradeCost = (int)(double)shieldData["upgrade_cost"];
		shieldCatalog.secondsToUpgrade = (int)(double)shieldData["seconds_to_upgrade"];
		shieldCatalog.skin = (int)(double)shieldData["skin_number"];
		shieldCatalog.showDefence = (int)(double)shieldData["show_defence"];
		shieldCatalog.properties = Catalogs.GetStringField(shieldData, "properties", string.Empty);
		shieldCatalog.requiredStep = Catalogs.GetIntField(shieldData, "required_step", 0);
		shieldCatalog.canOpenOverStep = Catalogs.GetBoolField(shieldData, "can_open_over_step", false);
		shieldCatalog.crystalsToUpgrade = Catalogs.GetIntField(shieldData, "crystals_cost", 0);
		return shieldCatalog;
	}

	/// <summary>
	/// reachedTier is the highest (catalog position + (level - 1) / upgradesPerItem) over owned
	/// shields that are not upgrading. With upgradesPerItem 3, a shield at position 1 and level 5
	/// gives 1 + 4/3 = 2, which opens indices up to 3. Indices 0 and 1 pass the tier check even
	/// with nothing owned.
	/// </summary>
	public static bool IsItemAvailable(int index)
	{
		int reachedTier = 0;
		foreach (KeyValuePair<int, InventoryHelper.ItemInfo> item in PlayerData.preferences.shieldsInfo)
		{
			InventoryHelper.ItemInfo value = item.Value;
			if (value.is_upgrading)
			{
				continue;
			}
			int position = 0;
			while (position < catalog.Length)
			{
				// An owned id missing from the catalog leaves position at catalog.Length.
				if (value.id != catalog[position].itemLevel)
				{
					position++;
					continue;
				}
				break;
			}
			if (position + (value.level - 1) / MainCatalog.upgradesPerItem > reachedTier)
			{
				reachedTier = position + (value.level - 1) / MainCatalog.upgradesPerItem;
			}
		}
		bool isHeldBack = false;
		// For player level 4 this reads "Master_3"; if that point's actualMapStep is 5 and the
		// shield's requiredStep is 5, the shield is held back. With no such point the step gate
		// does not apply.
		if (MapCatalog.IsMapPointExist("Master_" + (PlayerData.preferences.level - 1)))
		{
			isHeldBack = MapCatalog.GetPoint("Master_" + (PlayerData.preferences.level - 1)).actualMapStep <= catalog[index].requiredStep;
		}
		return index - 1 <= reachedTier && !isHeldBack;
	}

	public static List<int> GetAvailableShieldsIds()
	{
		List<int> availableIds = new List<int>();
		for (int i = 0; i < catalog.Length; i++)
		{
			// shieldsInfo is keyed by itemLevel, not by catalog index.
			if (!PlayerData.preferences.shieldsInfo.ContainsKey(catalog[i].itemLevel) && IsItemAvailable(i))
			{
				availableIds.Add(catalog[i].itemLevel);
			}
		}
		return availableIds;
	}
}
