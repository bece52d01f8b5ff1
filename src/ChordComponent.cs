using UnityEngine;

/// <summary>
/// isSystemStarted holds while a chord component is active; battles then give no win experience
/// (LevelExpirience.GetWinXpCount).
/// </summary>
public class ChordComponent : MonoBehaviour
{
	public static bool isSystemStarted;

	void OnEnable()
	{
		isSystemStarted = true;
	}

	void OnDisable()
	{
		isSystemStarted = false;
	}
}
