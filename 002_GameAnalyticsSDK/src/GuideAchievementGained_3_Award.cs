/*
 * Last achievement step. It finds the first scroll row whose achievement has a claimable reward,
 * copies that row's get button look onto an overlay button, and keeps the overlay over the row
 * every frame in Update. Clicking the overlay sets the achievement guide to 2, hides the layer and
 * claims the reward. Finishing the hide re-enters the guide sequence loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideAchievementGained_3_Award : BaseLayer
{
	[SerializeField] private GuideHandComponent helpHand;
	[SerializeField] private WhiteButton awardButton;

	private AchievementScrollElement rowWithAward;

	protected override void Init()
	{
		depth_level = 50;
	}

	protected override void OnShow()
	{
		rowWithAward = null;
		var elems = ProfileStatsAchievementsLayer.scroll_component.elements;
		for (int i = 0; i < elems.Count; i++)
		{
			var e = elems[i] as AchievementScrollElement;
			// Rows that are not achievement rows, or that have no component or achievement, are
			// skipped; the loop stops at the first match.
			if (e != null && e.achievement_component != null && e.achievement_component.achievement != null && e.achievement_component.achievement.IsRewardAvailable())
			{
				rowWithAward = e;
				break;
			}
		}
		// If no row has a reward, the guide is still marked done (2) and the layer hides at once;
		// Update then stays idle because rowWithAward is null.
		if (rowWithAward == null)
		{
			PlayerData.preferences.guides["achievement"] = 2;
			Hide();
			return;
		}
		
		var orig = rowWithAward.button_get as WhiteButton;
		awardButton.buttonType = orig.buttonType;
		awardButton.backgroundImage = orig.backgroundImage;
		awardButton.gradient = orig.gradient;
		awardButton.targetGraphic = orig.targetGraphic;
		awardButton.buttonText = orig.buttonText;
		awardButton.additionalText[0] = orig.additionalText[0];
		
		helpHand.gameObject.SetActive(true);
		helpHand.HideHand();
		helpHand.StartUsualClickAnimation();
		HandleBackAction();
	}
	
	protected override void OnFinishHiding()
	{
		GuideManager.GuidesSequenceLoop();
	}

	void Update()
	{
		if (rowWithAward != null)
		{
			// Tracking the real button every frame keeps the overlay aligned while the list moves.
			Vector3 btnPos = rowWithAward.button_get.transform.position;
			awardButton.transform.position = btnPos;
		}
	}

	public void OnTakeAwardClick()
	{
		PlayerData.preferences.guides["achievement"] = 2;
		awardButton.gameObject.SetActive(false);
		helpHand.StartHidingAnimation();
		Hide();
		// The reward is claimed after Hide; rowWithAward is still set because only OnShow clears
		// it.
		rowWithAward.achievement_component.achievement.GetRevard();
	}

	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer();
		return true;
	}
}
