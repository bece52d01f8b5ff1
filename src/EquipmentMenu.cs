using UnityEngine;

/// <summary>
/// Helpers of the equipment screens: an item's colour and a time for the player to read.
/// </summary>
public class EquipmentMenu
{
	public enum ShopItemType
	{
		Weapon,
		Shield,
		Armor
	}

	/// <summary>
	/// The colour the player's item of this type and catalog index wears: the colour of the worn
	/// item when it is that one, else the default colour 0.
	/// </summary>
	public static int GetItemColor(ShopItemType itemType, int catalogIndex)
	{
		EquipmentData worn = null;
		switch (itemType)
		{
		case ShopItemType.Weapon:
			worn = PlayerData.preferences.skins.weaponSkin;
			break;
		case ShopItemType.Shield:
			worn = PlayerData.preferences.skins.shieldSkin;
			break;
		case ShopItemType.Armor:
			worn = PlayerData.preferences.skins.armorSkin;
			break;
		}
		if (worn != null && !worn.isSkin && worn.catalogIndex == catalogIndex)
		{
			return worn.skinColor;
		}
		return 0;
	}

	/// <summary>
	/// The two largest units: 3725 gives "1h 2m", 125 gives "2m 5s", 9 gives "9s", with the units'
	/// localized symbols.
	/// </summary>
	public static string ConvertSecondsToText(int seconds)
	{
		seconds = Mathf.Max(0, seconds);
		int hours = seconds / 3600;
		int minutes = seconds % 3600 / 60;
		int rest = seconds % 60;
		string h = Localizations.GetString(LocalizationEnum.HourSymbol);
		string m = Localizations.GetString(LocalizationEnum.MinuteSymbol);
		string s = Localizations.GetString(LocalizationEnum.SecondSymbol);
		if (hours > 0)
		{
			return hours + h + " " + minutes + m;
		}
		if (minutes > 0)
		{
			return minutes + m + " " + rest + s;
		}
		return rest + s;
	}
}
