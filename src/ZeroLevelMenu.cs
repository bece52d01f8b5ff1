using UnityEngine;

/// <summary>
/// The old main menu, the bottom interface of the old menu system; its helpers place the parts of
/// the sprite interfaces.
/// </summary>
public class ZeroLevelMenu
{
	/// <summary>
	/// The top row of the screen holds this many button places of equal width.
	/// </summary>
	private const int buttonPlacesCount = 6;

	/// <summary>
	/// Puts child under parent at that local position; with isNeedParentLayer the child and
	/// everything under it take the parent's layer.
	/// </summary>
	public static void SetParentAndPosition(GameObject parent, GameObject child, Vector3 localPosition, bool isNeedParentLayer = true)
	{
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		if (isNeedParentLayer)
		{
			foreach (Transform part in child.GetComponentsInChildren<Transform>(true))
			{
				part.gameObject.layer = parent.layer;
			}
		}
	}

	/// <summary>
	/// The x of the middle of the top row's button place with that index, counted from the left.
	/// </summary>
	public static float GetButtonPositionWithPresetSizes(int index)
	{
		return SpriteCreator.getRealXCoordinate((index + 0.5f) / buttonPlacesCount);
	}
}
