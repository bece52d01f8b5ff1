/*
 * Holds the look of four equipment parts (armor, helmet, weapon, shield), each an EquipmentData
 * with a model type, skin number and color. The constructors build it with all defaults, from a
 * legacy style and gender, from decoded JSON or as a copy. GetJsonSkinData writes the same
 * twelve-key format that the JSON constructor reads.
 */
#pragma warning disable 649
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkinManager
{
	public EquipmentData armorSkin = null;
	public EquipmentData helmetSkin = null;
	public EquipmentData weaponSkin = null;
	public EquipmentData shieldSkin = null;

	/// <summary>
	/// Every part defaults to the Man model with skin number and color 0.
	/// </summary>
	public SkinManager()
	{
		armorSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Armor, 0);
		helmetSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Helmet, 0);
		weaponSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Weapon, 0);
		shieldSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Shield, 0);
	}

	/// <summary>
	/// A gender of 1 selects Man and any other value Woman. A style from 0 to 13 becomes the color
	/// of the armor, weapon and shield but not the helmet. For example, gender 2 and style 5 give
	/// Woman parts colored 5 except a helmet colored 0, while a style of -1 or 14 leaves every
	/// color at 0.
	/// </summary>
	public SkinManager(int oldSkinStyle, int gender)
	{
		armorSkin = new EquipmentData(gender == 1 ? ModelType.Man : ModelType.Woman, 0, ModelPart.Armor, 0);
		helmetSkin = new EquipmentData(gender == 1 ? ModelType.Man : ModelType.Woman, 0, ModelPart.Helmet, 0);
		weaponSkin = new EquipmentData(gender == 1 ? ModelType.Man : ModelType.Woman, 0, ModelPart.Weapon, 0);
		shieldSkin = new EquipmentData(gender == 1 ? ModelType.Man : ModelType.Woman, 0, ModelPart.Shield, 0);

		if (oldSkinStyle >= 0 && oldSkinStyle < 14)
		{
			armorSkin.skinColor = oldSkinStyle;
			weaponSkin.skinColor = oldSkinStyle;
			shieldSkin.skinColor = oldSkinStyle;
		}
	}

	/// <summary>
	/// Keys are a part letter (A, H, W, S) plus T for model type, S for skin number or C for color,
	/// and every value must be a numeric string.
	/// </summary>
	public SkinManager(IDictionary jsonData)
	{
		armorSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Armor, 0);
		helmetSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Helmet, 0);
		weaponSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Weapon, 0);
		shieldSkin = new EquipmentData(ModelType.Man, 0, ModelPart.Shield, 0);

		// Fields are set in order, and the first missing or unparsable value throws. The catch
		// keeps whatever was already set. For example, with no "HS" the armor is fully loaded, the
		// helmet keeps its parsed type and the rest stay at their defaults.
		try 
		{
			armorSkin.modelType = (ModelType)int.Parse((string)jsonData["AT"]);
			armorSkin.skinNumber = int.Parse((string)jsonData["AS"]);
			armorSkin.skinColor = int.Parse((string)jsonData["AC"]);
			
			helmetSkin.modelType = (ModelType)int.Parse((string)jsonData["HT"]);
			helmetSkin.skinNumber = int.Parse((string)jsonData["HS"]);
			helmetSkin.skinColor = int.Parse((string)jsonData["HC"]);
			
			weaponSkin.modelType = (ModelType)int.Parse((string)jsonData["WT"]);
			weaponSkin.skinNumber = int.Parse((string)jsonData["WS"]);
			weaponSkin.skinColor = int.Parse((string)jsonData["WC"]);

			shieldSkin.modelType = (ModelType)int.Parse((string)jsonData["ST"]);
			shieldSkin.skinNumber = int.Parse((string)jsonData["SS"]);
			shieldSkin.skinColor = int.Parse((string)jsonData["SC"]);
		}
		catch
		{
			Debug.Log("Wrong skin data");
		}
	}

	/// <summary>
	/// Builds new EquipmentData for each part from the source's type, number and color, with each
	/// part fixed to its own slot.
	/// </summary>
	public SkinManager(SkinManager forClone)
	{
		armorSkin = new EquipmentData(forClone.armorSkin.modelType, forClone.armorSkin.skinNumber, ModelPart.Armor, forClone.armorSkin.skinColor);
		helmetSkin = new EquipmentData(forClone.helmetSkin.modelType, forClone.helmetSkin.skinNumber, ModelPart.Helmet, forClone.helmetSkin.skinColor);
		weaponSkin = new EquipmentData(forClone.weaponSkin.modelType, forClone.weaponSkin.skinNumber, ModelPart.Weapon, forClone.weaponSkin.skinColor);
		shieldSkin = new EquipmentData(forClone.shieldSkin.modelType, forClone.shieldSkin.skinNumber, ModelPart.Shield, forClone.shieldSkin.skinColor);
	}

	/// <summary>
	/// Writes all twelve keys with string values, matching the string casts that the IDictionary
	/// constructor expects.
	/// </summary>
	public string GetJsonSkinData()
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();

		dictionary.Add("AT", ((int)armorSkin.modelType).ToString());
		dictionary.Add("AS", armorSkin.skinNumber.ToString());
		dictionary.Add("AC", armorSkin.skinColor.ToString());

		dictionary.Add("HT", ((int)helmetSkin.modelType).ToString());
		dictionary.Add("HS", helmetSkin.skinNumber.ToString());
		dictionary.Add("HC", helmetSkin.skinColor.ToString());

		dictionary.Add("WT", ((int)weaponSkin.modelType).ToString());
		dictionary.Add("WS", weaponSkin.skinNumber.ToString());
		dictionary.Add("WC", weaponSkin.skinColor.ToString());
		
		dictionary.Add("ST", ((int)shieldSkin.modelType).ToString());
		dictionary.Add("SS", shieldSkin.skinNumber.ToString());
		dictionary.Add("SC", shieldSkin.skinColor.ToString());

		return MiniJSON_dortador.jsonEncode(dictionary);
	}
}
#pragma warning restore 649
