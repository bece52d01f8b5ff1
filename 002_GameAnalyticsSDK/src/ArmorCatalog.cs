/*
 * Describes upgradable armor items. Each ArmorCatalog entry carries BaseItemCatalog upgrade data
 * plus defence values and a JSON properties string, and the static catalog array holds the entries
 * in server order. LoadAllCatalog turns a list of dictionaries into entries through GetArmor, and
 * GetPropertiesDescription turns one entry's properties into display lines. IsItemAvailable and
 * GetAvailableArmorIds compare catalog positions with the player's owned armors and map progress
 * to decide which items can be offered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System;

public class ArmorCatalog : BaseItemCatalog
{
    public static ArmorCatalog[] catalog = new ArmorCatalog[0];

    public int helmetSkin;
    public int defence;
    public int showDefence;
    public string properties;

    /// <summary>
    /// properties must decode to a JSON array of objects. The result has one slot per object, and
    /// an object without Name or with an unrecognised Name leaves its slot null. Null or empty
    /// properties yields an empty array.
    /// </summary>
    public string[] GetPropertiesDescription()
    {
        if (!string.IsNullOrEmpty(properties))
        {
            IList data = (IList)MiniJSON_dortador.jsonDecode(properties);

            string[] descriptions = new string[data.Count];
            for (int i = 0; i < data.Count; i++)
            {
                IDictionary param = (IDictionary)data[i];
                if (param.Contains("Name"))
                {
                    string paramName = (string)param["Name"];
                    if (paramName.Equals("ZoneDefence"))
                    {
                        // ChangeValue is a fraction shown as a rounded percentage with its sign
                        // dropped, so -0.15 gives "+15% ". A ModifiedZone outside 0 to 3 leaves
                        // only the percentage.
                        descriptions[i] = "+" + Mathf.Abs(Mathf.Round((float)(double)param["ChangeValue"] * 100f)).ToString() + "% ";
                        switch ((int)(double)param["ModifiedZone"])
                        {
                            case 0:
                                descriptions[i] += Localizations.GetString(LocalizationEnum.zone_head);
                                break;
                            case 1:
                                descriptions[i] += Localizations.GetString(LocalizationEnum.zone_body);
                                break;
                            case 2:
                                descriptions[i] += Localizations.GetString(LocalizationEnum.zone_left_leg);
                                break;
                            case 3:
                                descriptions[i] += Localizations.GetString(LocalizationEnum.zone_right_leg);
                                break;
                        }
                    }
                    if (paramName.Equals("DamageToSwordDurability"))
                        descriptions[i] = Localizations.GetString(LocalizationEnum.repaires);
                    if (paramName.Equals("Heal"))
                    {
                        // Heal is shown as an absolute amount cast to int, so 120.7 prints as
                        // +120.
                        descriptions[i] = "+" + ((int)(double)param["ChangeValue"]).ToString() + " ";
                        descriptions[i] += Localizations.GetString(LocalizationEnum.health_lc);
                    }
                    if (paramName.Equals("AdditionalGold"))
                    {
                        descriptions[i] = "+" + Mathf.Round((float)(double)param["ChangeValue"] * 100f).ToString() + "% ";
                        descriptions[i] += Localizations.GetString(LocalizationEnum.gold);
                    }
                    if (paramName.Equals("AdditionalExp"))
                    {
                        descriptions[i] = "+" + Mathf.Round((float)(double)param["ChangeValue"] * 100f).ToString() + "% ";
                        descriptions[i] += Localizations.GetString(LocalizationEnum.experience);
                    }
                    if (paramName.Equals("SwordRepairAbility"))
                    {
                        descriptions[i] = Localizations.GetString(LocalizationEnum.gui_weapons_mastery);
                    }
                    if (paramName.Equals("ShieldRepairAbility"))
                    {
                        descriptions[i] = Localizations.GetString(LocalizationEnum.gui_shield_mastery);
                    }
                }
            }

            return descriptions;
        }
        return new string[0];
    }

    /// <summary>
    /// catalog is assigned only after every entry parses, so a missing or wrongly typed field in
    /// any entry keeps the previous array and returns false.
    /// </summary>
    public static bool LoadAllCatalog(object catalogData)
    {
        try
        {
            List<ArmorCatalog> parsedArmorCatalog = new List<ArmorCatalog>();
            IList armorList = (IList)catalogData;
            for (int i = 0; i < armorList.Count; i++)
            {
                
                parsedArmorCatalog.Add(GetArmor(armorList[i] as IDictionary));

                
            }
            catalog = parsedArmorCatalog.ToArray();
        }
        catch
        {
            Debug.LogError("Armor data mismatch");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the position of the first entry whose itemLevel equals armor_id. An unknown id also
    /// returns 0, the same as a match at position 0.
    /// </summary>
    public static int GetCatByArmorId(int armor_id)
    {
        int cat_id = 0;
        for(int i=0; i<catalog.Length; ++i)
        {
            if(catalog[i].itemLevel == armor_id)
            {
                cat_id = i;
                break;
            }
        }
        return cat_id;
    }

	private static ArmorCatalog GetShield(string jsonArmorData) {
		IDictionary armorData = MiniJSON_dortador.jsonDecode(jsonArmorData) as IDictionary;
		return GetArmor(armorData);
	}

	/// <summary>
	/// The first seven fields are required numbers, which the JSON decoder supplies as double. A
	/// missing key or a value of another type makes the cast throw, and LoadAllCatalog catches it.
	/// </summary>
	private static ArmorCatalog GetArmor(IDictionary armorData){
		return new ArmorCatalog() {
			itemLevel = (int)(double) armorData["item_level"],
			defence = (int)(double) armorData["defence"],
            upgradeCost = (int)(double)armorData["upgrade_cost"],
            secondsToUpgrade = (int)(double) armorData["seconds_to_upgrade"],
			skin = (int)(double) armorData["skin"],
            helmetSkin = (int)(double) armorData["helmet_skin"],
			showDefence = (int)(double) armorData["show_defence"],
            properties = Catalogs.GetStringField(armorData, "properties"),
            requiredStep = Catalogs.GetIntField(armorData, "required_step"),
            canOpenOverStep = Catalogs.GetBoolField(armorData, "can_open_over_step"),
            crystalsToUpgrade = Catalogs.GetIntField(armorData, "crystals_cost")
		};
	}

    /// <summary>
    /// Finds the furthest catalog position the player has reached among armors that are not being
    /// upgraded: the owned armor's own position plus one step per full upgradesPerItem levels. With
    /// upgradesPerItem 3, armor at position 2 at level 4 gives 2 + 3/3 = 3, so positions up to 4
    /// pass the index test. With no such armor the reach is 0, so positions 0 and 1 pass.
    /// </summary>
    public static bool IsItemAvailable(int index)
    {
        int playerArmorCatIndex = 0;
        foreach (KeyValuePair<int, InventoryHelper.ItemInfo> p in PlayerData.preferences.armorsInfo)
        {
            if(!p.Value.is_upgrading)
            {
                int catForLevel = 0;
                // An owned id that is not in the catalog ends this loop at catalog.Length, which
                // counts as reaching past the last entry.
                for (; catForLevel < catalog.Length; ++catForLevel)
                {
                    if (p.Value.id == catalog[catForLevel].itemLevel)
                        break;
                }
                if (catForLevel + (p.Value.level - 1)/MainCatalog.upgradesPerItem > playerArmorCatIndex)
                    playerArmorCatIndex = catForLevel + (p.Value.level - 1)/MainCatalog.upgradesPerItem;
            }
        }
        bool stepBlocks = false;
        // The map point for the player's previous level blocks the item while its actualMapStep is
        // at or below requiredStep. When no such point exists, nothing blocks.
        if (MapCatalog.IsMapPointExist("Master_" + (PlayerData.preferences.level - 1).ToString()))
        {
            if (MapCatalog.GetPoint("Master_" + (PlayerData.preferences.level - 1).ToString()).actualMapStep <= catalog[index].requiredStep)
                stepBlocks = true;
            else
                stepBlocks = false;
        }
        else
            stepBlocks = false;

        if (index - 1 <= playerArmorCatIndex && !stepBlocks)
        {
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Lists the itemLevel values of entries the player does not yet own and that IsItemAvailable
    /// allows, in catalog order.
    /// </summary>
    public static List<int> GetAvailableArmorIds()
    {
        List<int> numbers = new List<int>();
        for (int i = 0; i < catalog.Length; ++i)
        {
            if (!(PlayerData.preferences.armorsInfo.ContainsKey(catalog[i].itemLevel)) && IsItemAvailable(i))
                numbers.Add(catalog[i].itemLevel);
        }
        return numbers;
    }
}

/// <summary>
/// Upgrade fields shared by item catalogs; itemLevel serves as the item id matched against the
/// player's owned-item keys.
/// </summary>
public class BaseItemCatalog
{
    public int itemLevel;
    public int upgradeCost;
    public int secondsToUpgrade;
    public int crystalsToUpgrade;
    public int skin;
    public int requiredStep;
    public bool canOpenOverStep;
}
