using UnityEngine;

/// <summary>
/// What is left of the old main menu: whether its ambient music waits to start or runs (PlaySound
/// starts it), and the brown of its texts.
/// </summary>
public class MainMenu
{
	public static bool isNeedStartAmbient = false;
	public static bool isAmbientStarted = false;

	/// <summary>
	/// The dark brown of the texts on paper.
	/// </summary>
	public static Color GetBrownColor(float alpha = 1f)
	{
		return new Color(105f / 255f, 43f / 255f, 9f / 255f, alpha);
	}
}
