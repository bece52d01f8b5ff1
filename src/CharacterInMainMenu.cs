using UnityEngine;

/// <summary>
/// Effects on the player's character in the main menu.
/// </summary>
public class CharacterInMainMenu
{
	private const float effectTime = 3f;

	/// <summary>
	/// A new or repaired sword flashes in the character's hand.
	/// </summary>
	public static void OnSwordRepair(GameObject weapon)
	{
		PlayEffect(weapon, "Effects/Prefabs/WeaponUpdate");
	}

	public static void OnShieldRepair(GameObject shield)
	{
		PlayEffect(shield, "Effects/Prefabs/ShieldUpdate");
	}

	private static void PlayEffect(GameObject target, string effectPath)
	{
		if (target == null)
		{
			return;
		}
		GameObject effect = Object.Instantiate(Resources.Load(effectPath)) as GameObject;
		effect.transform.SetParent(target.transform, false);
		effect.transform.localPosition = Vector3.zero;
		Object.Destroy(effect, effectTime);
	}
}
