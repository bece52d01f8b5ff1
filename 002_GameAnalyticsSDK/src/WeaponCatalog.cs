/*
 * Loads weapon definitions from a decoded JSON list into the static catalog, whose order is the
 * index used by availability checks. GetPropertiesDescription renders each weapon's JSON property
 * string as display lines. IsItemAvailable lets an index through when owned, non-upgrading weapons
 * reach close enough in catalog order and the MapCatalog step gate allows it.
 * GetAvailableWeaponIds collects the itemLevels of available weapons not yet owned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponCatalog : BaseItemCatalog
{
	public static WeaponCatalog[] catalog = new WeaponCatalog[0];

	public int durabilityPerState;

	public int showDamage;

	public int[] damage = new int[3];

	public string properties = string.Empty;

	/// <summary>
	/// Decodes the property JSON anew each call; a property without a handled Name leaves its slot
	/// null.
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
					if (propertyName == "ZoneDamage")
					{
						// IncreaseValue 0.25 shows as "+25% " plus the zone text; zones beyond 0–3
						// add no text.
						result[i] = "+" + Mathf.Round((float)(double)property["IncreaseValue"] * 100f) + "% ";
						int zone = (int)(double)property["ModifiedZone"];
						if (zone == 0)
						{
							result[i] += Localizations.GetString(LocalizationEnum.WEAPON_PROPERTY_ZONE_0, 0);
						}
						else if (zone == 1)
						{
							result[i] += Localizations.GetString(LocalizationEnum.WEAPON_PROPERTY_ZONE_1, 0);
						}
						else if (zone == 2)
						{
							result[i] += Localizations.GetString(LocalizationEnum.WEAPON_PROPERTY_ZONE_2, 0);
						}
						else if (zone == 3)
						{
							result[i] += Localizations.GetString(LocalizationEnum.WEAPON_PROPERTY_ZONE_3, 0);
						}
					}
					if (propertyName == "Durability")
					{
						result[i] = Localizations.GetString(LocalizationEnum.WEAPON_PROPERTY_DURABILITY, 0);
					}
					if (propertyName == "DamageOverShield")
					{
						// Unlike ZoneDamage, this IncreaseValue is a flat amount truncated to an
						// int, so 3.0 shows as "+3 ".
						result[i] = "+" + (int)(double)property["IncreaseValue"] + " ";
						result[i] += Localizations.GetString(LocalizationEnum.WEAPON_PROPERTY_DAMAGE_OVER_SHIELD, 0);
					}
					if (propertyName == "DamageToShieldDurability")
					{
						result[i] = Localizations.GetString(LocalizationEnum.WEAPON_PROPERTY_DAMAGE_TO_SHIELD_DURABILITY, 0);
					}
					if (propertyName == "RepairAbility")
					{
						result[i] = Localizations.GetString(LocalizationEnum.WEAPON_PROPERTY_REPAIR_ABILITY, 0);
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

	public static string GetName(int weaponId = 0)
	{
		// Expects the weapon names to sit in consecutive enum values starting at WEAPON_NAME_0.
		return Localizations.GetString(LocalizationEnum.WEAPON_NAME_0 + weaponId, 0);
	}

	public static int GetCatByWeaponId(int weapon_id)
	{
		// Not finding the id yields 0, the same as the first weapon.
		int result = 0;
		for (int i = 0; i < catalog.Length; i++)
		{
			if (catalog[i].itemLevel == weapon_id)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// A failure on any entry keeps the old catalog and returns false.
	/// </summary>
	public static bool LoadAllCatalog(object catalogData)
	{
		try
		{
			List<WeaponCatalog> loaded = new List<WeaponCatalog>();
			IList entries = (IList)catalogData;
			for (int i = 0; i < entries.Count; i++)
			{
				loaded.Add(GetWeapon((IDictionary)entries[i]));
			}
			catalog = loaded.ToArray();
		}
		catch
		{
			Debug.LogError("Weapon type mismatch");
			return false;
		}
		return true;
	}

	private static WeaponCatalog GetWeapon(string jsonWeaponData)
	{
		return GetWeapon((IDictionary)MiniJSON_dortador.jsonDecode(jsonWeaponData));
	}

	/// <summary>
	/// Mandatory fields must be present as boxed doubles and are truncated to ints; the damage
	/// array takes whatever length the data gives.
	/// </summary>
	private static WeaponCatalog GetWeapon(IDictionary weaponData)
	{
		WeaponCatalog weaponCatalog = new WeaponCatalog();
		weaponCatalog.itemLevel = (int)(double)weaponData["item_level"];
		IList damageValues = (IList)weaponData["damage"];
		weaponCatalog.damage = new int[damageValues.Count];
		for (int i = 0; i < damageValues.Count; i++)
		{
			weaponCatalog.damage[i] = (int)(double)damageValues[i];
		}
		weaponCatalog.durabilityPerState = (int)(double)weaponData["durability_per_state"];
		weaponCatalog.upgradeCost = (int)(double)weaponData["upgrade_cost"];
		weaponCatalog.secondsToUpgrade = (int)(double)weaponData["seconds_to_upgrade"];
		weaponCatalog.skin = (int)(double)weaponData["skin_number"];
		weaponCatalog.showDamage = (int)(double)weaponData["show_damage"];
		weaponCatalog.properties = Catalogs.GetStringField(weaponData, "properties", string.Empty);
		weaponCatalog.requiredStep = Catalogs.GetIntField(weaponData, "required_step", 0);
		weaponCatalog.canOpenOverStep = Catalogs.GetBoolField(weaponData, "can_open_over_step", false);
		weaponCatalog.crystalsToUpgrade = Catalogs.GetIntField(weaponData, "crystals_cost", 0);
		return weaponCatalog;
	}

	/// <summary>
	/// Tier is the largest catalog position plus completed upgrade steps over owned weapons not
	/// being upgraded. A weapon at position 2 and level 1 gives tier 2, so indices up to 3 pass.
	/// Level 1 adds nothing since (1 - 1) / upgradesPerItem is 0.
	/// </summary>
	public static bool IsItemAvailable(int index)
	{
		int reachedTier = 0;
		foreach (KeyValuePair<int, InventoryHelper.ItemInfo> item in PlayerData.preferences.weaponsInfo)
		{
			InventoryHelper.ItemInfo value = item.Value;
			if (value.is_upgrading)
			{
				continue;
			}
			// Ends at the catalog index whose itemLevel equals the owned id, or at catalog.Length
			// when none does.
			int position = 0;
			while (position < catalog.Length)
			{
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
		// The gate uses the Master_ point one below the player's level. A weapon is held back
		// while that point's actualMapStep does not exceed its requiredStep.
		if (MapCatalog.IsMapPointExist("Master_" + (PlayerData.preferences.level - 1)))
		{
			isHeldBack = MapCatalog.GetPoint("Master_" + (PlayerData.preferences.level - 1)).actualMapStep <= catalog[index].requiredStep;
		}
		return index - 1 <= reachedTier && !isHeldBack;
	}

	public static List<int> GetAvailableWeaponIds()
	{
		List<int> availableIds = new List<int>();
		for (int i = 0; i < catalog.Length; i++)
		{
			// weaponsInfo is keyed by itemLevel, so ownership is checked by id rather than by
			// index.
			if (!PlayerData.preferences.weaponsInfo.ContainsKey(catalog[i].itemLevel) && IsItemAvailable(i))
			{
				availableIds.Add(catalog[i].itemLevel);
			}
		}
		return availableIds;
	}
}
