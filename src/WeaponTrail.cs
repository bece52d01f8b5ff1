using UnityEngine;

/// <summary>
/// The trail a weapon leaves in a swing: Use turns it on for the weapon, Emit makes it draw.
/// </summary>
public class WeaponTrail : MonoBehaviour
{
	public bool Use = true;
	public bool Emit = true;
}
