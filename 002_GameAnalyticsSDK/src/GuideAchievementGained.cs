/*
 * Points the player to the profile button. The layer copies the navigation bar's profile button
 * position and scale onto its own button and hand, and fills the badge with the reward count. Once
 * the girl image loads it waits 0.6 s, opens the dialog and fades the girl in over 0.6 s. Clicking
 * the copied button fades the girl and hand out, then shows the profile entry menu as the ground
 * menu once the dialog has hidden. Back opens the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideAchievementGained : BaseLayer
{
	public Text helpText;
	[SerializeField] private DialogComponent dialog;
	[SerializeField] private Image girl;
	[SerializeField] private GuideHandComponent helpHand;
	[SerializeField] private RectTransform button_profile;
	[SerializeField] private BadgeLabel badge_profile;
	
	protected override void Init()
	{
		depth_level = 50;
	}
	
	protected override void OnShow()
	{
		Vector2 pos = NavigationLayer.instance.button_Profile.transform.position;
		button_profile.position = pos;
		button_profile.localScale = NavigationLayer.instance.button_Profile.transform.localScale;
		helpHand.transform.position = pos;
		
		// OnResize runs after the copy and replaces the scale just taken from the navigation
		// button with Vector3.one times the recomputed aspect ratio factor.
		OnResize();
		button_profile.gameObject.SetActive(true);
		helpHand.gameObject.SetActive(false);
		dialog.gameObject.SetActive(false);
		girl.gameObject.SetActive(false);
		girl.color = new Color(1, 1, 1, 0);
		badge_profile.SetNumber(Achievements.GetAllRewards());
		
		ImageLoader imageLoader = girl.GetComponent<ImageLoader>();
		// The dialog, girl and hand are activated only inside the ImageLoader callback, so without
		// an ImageLoader on the girl they stay hidden.
		if (imageLoader != null)
		{
			imageLoader.isShowImmediate = true;
			imageLoader.ShowImage(delegate
			{
				Timer.Add(0.6f, delegate
				{
					dialog.gameObject.SetActive(true);
					dialog.ShowContent(delegate
					{
						helpHand.gameObject.SetActive(true);
						helpHand.HideHand();
						helpHand.StartUsualClickAnimation();
					});
					girl.gameObject.SetActive(true);
					// Alpha is reset to 0 so the fade starts transparent; the completion callback
					// pins it at 1.
					girl.color = new Color(1, 1, 1, 0);
					Timer.Add(0.6f, delegate(float anim)
					{
						girl.color = new Color(1, 1, 1, anim);
					}, delegate()
					{
						girl.color = new Color(1, 1, 1, 1);
					});
				});
			});
		}
		HandleBackAction();
	}

	protected override void OnResize()
	{
		helpText.fontSize = DynamicFont.GetFontSizeByAspect(35f, 40f);
		MetaMenu.instance.RecalcAspectRatioK();
		button_profile.localScale = Vector3.one * MetaMenu.aspect_ratio_k;
	}
	
	public void OnProfileClick()
	{
		button_profile.gameObject.SetActive(false);
		Timer.Add(0.6f, delegate(float anim)
		{
			girl.color = new Color(1, 1, 1, 1 - anim);
		}, delegate()
		{
			girl.color = new Color(1, 1, 1, 0);
		});
		helpHand.StartHidingAnimation();
		dialog.HideContent(delegate
		{
			BaseMenu.ShowGround<ProfileEntryMenu>();
		});
	}

	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer();
		return true;
	}
}
