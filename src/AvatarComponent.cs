using UnityEngine;

/// <summary>
/// The avatar on its shield: the face from avatarData, the shield of the title (or of the monster)
/// and the tinted shield background. Set the fields, then call UpdateImages.
/// </summary>
public class AvatarComponent : MonoBehaviour
{
	/// <summary>
	/// The player flag colours, indexed by the flag colour id. Ids 0, 1 and 5 are the light ones
	/// that take black labels.
	/// </summary>
	public static Color32[] flagColors = new Color32[]
	{
		new Color32(255, 255, 255, 255),
		new Color32(255, 222, 0, 255),
		new Color32(220, 40, 40, 255),
		new Color32(40, 90, 200, 255),
		new Color32(40, 150, 60, 255),
		new Color32(170, 230, 255, 255),
		new Color32(130, 50, 170, 255),
		new Color32(255, 110, 155, 255),
		new Color32(40, 40, 40, 255),
		new Color32(240, 130, 20, 255)
	};

	/// <summary>
	/// The colour of a label drawn on a flag of the same colour id.
	/// </summary>
	public static Color[] labelOnFlagColors = new Color[]
	{
		Color.black,
		Color.black,
		Color.white,
		Color.white,
		Color.white,
		Color.black,
		Color.white,
		Color.white,
		Color.white,
		Color.white
	};

	/// <summary>
	/// Shield background tints, indexed by the avatar's colour id (a monster's sublevel).
	/// </summary>
	private static Color32[] shieldBackgroundColors = new Color32[]
	{
		new Color32(222, 181, 122, 255),
		new Color32(190, 200, 210, 255),
		new Color32(200, 70, 60, 255)
	};

	public int titleId = 1;
	public AvatarData avatarData;
	public bool isNeedUseMonsterShields = false;
	/// <summary>
	/// False mirrors the face, so it looks the other way.
	/// </summary>
	public bool isLeftSide = true;
	/// <summary>
	/// A guardian's flag draws its own coloured back, so the shield background is left out.
	/// </summary>
	public bool isGuardian = false;
	/// <summary>
	/// Set once the face of the last UpdateImages has loaded.
	/// </summary>
	public bool isFirstUpdateSuccess = false;

	public ImageLoader avatarImage;
	public ImageLoader shieldImage;
	public ImageLoader shieldBackgroundImage;

	public static string GetShieldSpriteName(int id, bool isMonster)
	{
		return (isMonster ? "title_monster_shield_" : "title_shield_") + id;
	}

	public static string GetShieldBackgroundSpriteName(int id, bool isMonster)
	{
		return GetShieldSpriteName(id, isMonster) + "_background";
	}

	/// <summary>
	/// An unknown colour id takes the first tint.
	/// </summary>
	public static Color GetShieldBackgroundColor(AvatarData data)
	{
		if (data.colorId < 0 || data.colorId >= shieldBackgroundColors.Length)
		{
			return shieldBackgroundColors[0];
		}
		return shieldBackgroundColors[data.colorId];
	}

	public void UpdateImages()
	{
		isFirstUpdateSuccess = false;

		avatarImage.imageName = avatarData.GetAvatarSpriteName();
		avatarImage.transform.localScale = new Vector3(isLeftSide ? 1f : -1f, 1f, 1f);
		avatarImage.ShowImage(delegate
		{
			avatarImage.SetImageSize(1f);
			isFirstUpdateSuccess = true;
		});

		shieldImage.imageName = GetShieldSpriteName(titleId, isNeedUseMonsterShields);
		shieldImage.ShowImage(delegate
		{
			shieldImage.SetImageSize(1f);
		});

		shieldBackgroundImage.gameObject.SetActive(!isGuardian);
		if (!isGuardian)
		{
			// The tint is set before loading, so a colour a caller sets after this call wins.
			shieldBackgroundImage.SetImageColor(GetShieldBackgroundColor(avatarData));
			shieldBackgroundImage.imageName = GetShieldBackgroundSpriteName(titleId, isNeedUseMonsterShields);
			shieldBackgroundImage.ShowImage(delegate
			{
				shieldBackgroundImage.SetImageSize(1f);
			});
		}
	}
}
