using UnityEngine;

/// <summary>
/// A character model built from the equipment's bundles: the body from the armour's prefab, the
/// helmet, and the weapon and shield of a durability tier in the hands, each coloured with its
/// skin's material. Prefabs are "Model.prefab" in each part's prefab folder, the weapon and shield
/// ones per tier ("Tier_0.prefab" ...).
/// </summary>
public class ModelLoader : MonoBehaviour
{
	public GameObject modelObject;
	public WeaponTrail trailComponent;

	public EquipmentData armorSkin;
	public EquipmentData helmetSkin;
	public EquipmentData weaponSkin;
	public EquipmentData shieldSkin;

	private GameObject helmetObject;
	private GameObject weaponObject;
	private GameObject shieldObject;

	public GameObject Weapon
	{
		get { return weaponObject; }
	}

	public GameObject Shield
	{
		get { return shieldObject; }
	}

	/// <summary>
	/// Builds the body and helmet; the bundles of both must be loaded.
	/// </summary>
	public static ModelLoader InstantiateModelInMainMenu(EquipmentData armorSkin, EquipmentData helmetSkin)
	{
		GameObject modelObject = LoadPart(armorSkin, "Model");
		ModelLoader loader = modelObject.GetComponent<ModelLoader>();
		if (loader == null)
		{
			loader = modelObject.AddComponent<ModelLoader>();
		}
		loader.modelObject = modelObject;
		loader.armorSkin = armorSkin;
		loader.helmetSkin = helmetSkin;

		loader.helmetObject = LoadPart(helmetSkin, "Model");
		loader.helmetObject.transform.SetParent(modelObject.transform.Find("Head"), false);
		return loader;
	}

	private static GameObject LoadPart(EquipmentData skin, string prefabName)
	{
		return Object.Instantiate(BundleManager.GetAssetBundle(skin.GetBundleName()).LoadAsset(skin.GetPrefabPath() + prefabName + ".prefab")) as GameObject;
	}

	public void SetWeaponSkin(EquipmentData skin)
	{
		weaponSkin = skin;
	}

	public void SetShieldSkin(EquipmentData skin)
	{
		shieldSkin = skin;
	}

	/// <summary>
	/// Puts the weapon of the tier in the right hand, on the layer given.
	/// </summary>
	public void EquipWeapon(int tier, string layerName)
	{
		if (weaponObject != null)
		{
			Destroy(weaponObject);
		}
		weaponObject = EquipInHand(weaponSkin, tier, "RightHand", layerName);
		trailComponent = weaponObject.GetComponent<WeaponTrail>();
	}

	public void EquipShield(int tier, string layerName)
	{
		if (shieldObject != null)
		{
			Destroy(shieldObject);
		}
		shieldObject = EquipInHand(shieldSkin, tier, "LeftHand", layerName);
	}

	private GameObject EquipInHand(EquipmentData skin, int tier, string handName, string layerName)
	{
		GameObject partObject = LoadPart(skin, "Tier_" + tier);
		partObject.transform.SetParent(modelObject.transform.Find(handName), false);
		SpriteCreator.MakeInterfaceLayer(partObject, layerName);
		return partObject;
	}

	public void SetArmorColor(int colorId)
	{
		armorSkin.skinColor = colorId;
		helmetSkin.skinColor = colorId;
	}

	public void SetWeaponColor(int colorId)
	{
		weaponSkin.skinColor = colorId;
		ApplySkin(weaponObject, weaponSkin);
	}

	public void SetShieldColor(int colorId)
	{
		shieldSkin.skinColor = colorId;
		ApplySkin(shieldObject, shieldSkin);
	}

	/// <summary>
	/// Gives every part its skin's material.
	/// </summary>
	public void ApplySkins()
	{
		ApplySkin(modelObject.transform.Find("Body").gameObject, armorSkin);
		ApplySkin(helmetObject, helmetSkin);
		ApplySkin(weaponObject, weaponSkin);
		ApplySkin(shieldObject, shieldSkin);
	}

	private static void ApplySkin(GameObject partObject, EquipmentData skin)
	{
		if (partObject == null || skin == null)
		{
			return;
		}
		Material material = skin.GetMaterial();
		foreach (Renderer partRenderer in partObject.GetComponentsInChildren<Renderer>())
		{
			partRenderer.sharedMaterial = material;
		}
	}
}
