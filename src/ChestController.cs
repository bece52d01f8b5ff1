using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chests of a chest scene (its children Chest_0, Chest_1 ...). A tap on a closed chest goes
/// to the handler given to Init; OpenChest then lifts its lid.
/// </summary>
public class ChestController : MonoBehaviour
{
	private const float openTime = 0.5f;
	private const float lidOpenAngle = -110f;

	private Action<int, bool> onChestClick;
	private List<int> openedChests = new List<int>();

	public void Init(Action<int, bool> onChestClick)
	{
		this.onChestClick = onChestClick;
		openedChests.Clear();
	}

	public Transform GetChest(int chest)
	{
		return transform.Find("Chest_" + chest);
	}

	/// <summary>
	/// The tap on a chest, as its collider would report it.
	/// </summary>
	public void OnChestTap(int chest)
	{
		if (!openedChests.Contains(chest) && onChestClick != null)
		{
			onChestClick(chest, true);
		}
	}

	public void OpenChest(int chest, ChestAward.Awards awards)
	{
		if (openedChests.Contains(chest))
		{
			return;
		}
		openedChests.Add(chest);

		Transform lid = GetChest(chest).Find("Lid");
		Timer.Add(openTime, delegate (float animationTime) {
			if (lid != null)
			{
				lid.localEulerAngles = new Vector3(Mathf.SmoothStep(0f, lidOpenAngle, animationTime), 0f, 0f);
			}
		});
	}

	/// <summary>
	/// Where on the screen the chest is, for the prizes to fly from.
	/// </summary>
	public Vector2 GetScreenAnimationStartPoint(int chest)
	{
		Camera camera = Camera.main;
		if (camera == null)
		{
			return new Vector2(Screen.width / 2f, Screen.height / 2f);
		}
		Vector3 point = camera.WorldToScreenPoint(GetChest(chest).position);
		return new Vector2(point.x, point.y);
	}
}
