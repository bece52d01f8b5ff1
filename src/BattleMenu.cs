using UnityEngine;

/// <summary>
/// What is left of the old battle menu: its avatars of the two fighters and its skill hint
/// dialog, and the fight button, which is now BattleLayer's.
/// </summary>
public class BattleMenu
{
	public static GameObject left_avatar;
	public static GameObject right_avatar;
	public static DialogWindow skillInfoDialog;

	public static void SetFightButtonVisible(bool isVisible)
	{
		if (BattleLayer.instance == null)
		{
			return;
		}
		if (isVisible)
		{
			BattleLayer.instance.ShowFightButton();
		}
		else
		{
			BattleLayer.instance.HideFightButton();
		}
	}
}
