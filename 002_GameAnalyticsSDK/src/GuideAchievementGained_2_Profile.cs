/*
 * Second step of the achievement guide. It shows an overlay achievements button with a pulsing
 * hand. Clicking the button hides the hand, then opens the achievements menu with the sorted
 * achievement list. Back opens the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideAchievementGained_2_Profile : BaseLayer
{
	[SerializeField] private GuideHandComponent helpHand;
	[SerializeField] private Button button_achievements;

	protected override void Init()
	{
		depth_level = 50;
	}

	protected override void OnShow()
	{
		button_achievements.gameObject.SetActive(true);
		if (IsDisplayed<ProfileButtonsLayer>())
		{
			ProfileButtonsLayer layer = registered_layers[typeof(ProfileButtonsLayer)] as ProfileButtonsLayer;
			
			// Only when the profile buttons layer is displayed, the overlay button uses that
			// layer's resized image at index 3 as its target graphic, so press transitions tint
			// the real button.
			button_achievements.targetGraphic = layer.resizedRawImages[3].gameObject.GetComponent<RawImage>();
		}
		helpHand.gameObject.SetActive(true);
		helpHand.HideHand();
		helpHand.StartUsualClickAnimation();
		HandleBackAction();
	}

	public void OnAchievementsClick()
	{
		button_achievements.gameObject.SetActive(false);
		helpHand.StartHidingAnimation(delegate
		{
			ProfileStatsAchievementsMenu.ShowWithData(Achievements.GetSortedList(), false);
		});
	}

	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer();
		return true;
	}
}
