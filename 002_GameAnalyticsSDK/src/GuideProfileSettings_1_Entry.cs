/*
 * Runs a two-step profile settings guide. OnShow brings the layer forward, hides all parts and, if
 * ProfileButtonsLayer is displayed, borrows one of its images as the config button's target
 * graphic. After half a second it shows the dialog and fades in the girl. Once the dialog content
 * is shown, a dummy button appears and the continue text fades in. A tap on the collider hides the
 * dialog and girl, then swaps the dummy for the real config button with a pointing hand. Clicking
 * that button hides the guide and opens ProfileConfigurationMenu, while back opens the exit
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideProfileSettings_1_Entry : BaseLayer
{
	[SerializeField]
	DialogComponent dialog;
	[SerializeField]
	Image girl;
	[SerializeField]
	Transform dummyButton;
	[SerializeField]
	Button configButton;
	[SerializeField]
	GuideHandComponent helpHand;
	[SerializeField]
	Text mainText;
	[SerializeField]
	Text continueText;

	protected override void Init()
	{
		depth_level = 50;
	}

	protected override void OnShow()
	{
		// The layer is placed at z -700, in front of its own default position.
		transform.localPosition = new Vector3(0f, 0f, -700f);
		OnResize();
		helpHand.gameObject.SetActive(false);
		dialog.gameObject.SetActive(false);
		girl.gameObject.SetActive(false);
		configButton.gameObject.SetActive(false);
		dummyButton.gameObject.SetActive(false);
		girl.color = new Color(1f, 1f, 1f, 0f);
		continueText.color = new Color(1f, 1f, 1f, 0f);
		// If the profile buttons layer is not displayed, the config button keeps its own target
		// graphic.
		if (BaseLayer.IsDisplayed<ProfileButtonsLayer>())
		{
			ProfileButtonsLayer layer = BaseLayer.registered_layers[typeof(ProfileButtonsLayer)] as ProfileButtonsLayer;
			// Uses the RawImage of the third resized image, at index 2, so the real button's
			// visual reacts to presses on configButton.
			configButton.targetGraphic = layer.resizedRawImages[2].gameObject.GetComponent<RawImage>();
		}
		Timer.Add(0.5f, delegate ()
		{
			dialog.gameObject.SetActive(true);
			dialog.ShowContent(delegate ()
			{
				dummyButton.gameObject.SetActive(true);
				Timer.Add(0.6f, delegate (float anim)
				{
					continueText.color = new Color(1f, 1f, 1f, anim);
				}, delegate ()
				{
					continueText.color = new Color(1f, 1f, 1f, 1f);
				});
			});

			girl.gameObject.SetActive(true);
			girl.color = new Color(1f, 1f, 1f, 0f);
			Timer.Add(0.6f, delegate (float anim)
			{
				girl.color = new Color(1f, 1f, 1f, anim);
			}, delegate ()
			{
				girl.color = new Color(1f, 1f, 1f, 1f);
			});

		});
		HandleBackAction();
	}

	protected override void OnResize()
	{
		mainText.fontSize = DynamicFont.GetFontSizeByAspect(32, 40);
	}

	void HideEnvironment()
	{
		Timer.Add(0.6f, delegate (float anim)
		{
			girl.color = new Color(1f, 1f, 1f, 1f - anim);
		}, delegate ()
		{
			girl.color = new Color(1f, 1f, 1f, 0f);
		});
		helpHand.StartHidingAnimation(null);
	}

	public void OnColliderButtonClick()
	{
		HideEnvironment();
		dialog.HideContent(delegate ()
		{
			// The swap happens only after the dialog has finished hiding, so the real button and
			// hand appear on a clear screen.
			dummyButton.gameObject.SetActive(false);
			configButton.gameObject.SetActive(true);
			helpHand.gameObject.SetActive(true);
			helpHand.HideHand(1f);
			helpHand.StartUsualClickAnimation(false, null, null);
		});
	}

	public void OnConfigButtonClick()
	{
		// Hides at once without fading, then opens the configuration menu.
		Hide();
		BaseMenu.ShowGround<ProfileConfigurationMenu>();
	}

	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer();
		return true;
	}
}
