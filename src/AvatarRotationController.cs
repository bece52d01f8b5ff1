using UnityEngine;

/// <summary>
/// The turn of the player's model in the player model menu, about its vertical axis, in degrees.
/// </summary>
public class AvatarRotationController
{
	public static float Angle
	{
		get
		{
			if (PlayerModelMenu.playerModel == null)
			{
				return 0f;
			}
			return PlayerModelMenu.playerModel.transform.localEulerAngles.y;
		}
		set
		{
			if (PlayerModelMenu.playerModel != null)
			{
				Vector3 angles = PlayerModelMenu.playerModel.transform.localEulerAngles;
				PlayerModelMenu.playerModel.transform.localEulerAngles = new Vector3(angles.x, value, angles.z);
			}
		}
	}
}
