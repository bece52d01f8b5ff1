/*
 * Points the player at the arsenal button of the navigation layer. OnShow copies that button's
 * position and scale onto a local shop button and onto the guide hand. After a one-second delay it
 * brings in the dialog, fades the girl image in over 0.6 seconds and sends a guide statistics
 * event. The hand appears only once the dialog content has finished showing. Clicking the shop
 * button fades the girl out, moves SkillsGuide to GoToShop and asks GuideManager to show the next
 * guide layers, while back opens the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideGoToPurchaseSkillLayer : BaseLayer
{
	public Text dialogText;
	[SerializeField]
	DialogComponent dialog;
	[SerializeField]
	Image girl;
	[SerializeField]
	Transform shopButton;
	[SerializeField]
	GuideHandComponent helpHand;

	protected override void Init()
	{
		depth_level = 50;
	}

	protected override void OnResize()
	{
		MetaMenu.instance.RecalcAspectRatioK();
		shopButton.localScale = Vector3.one * MetaMenu.aspect_ratio_k;
		dialogText.fontSize = DynamicFont.GetFontSizeByAspect(35, 40);
	}

	protected override void OnShow()
	{
		Vector2 buttonPos = NavigationLayer.instance.button_Arsenal.transform.position;
		shopButton.localScale = NavigationLayer.instance.button_Arsenal.transform.localScale;
		shopButton.position = buttonPos;
		helpHand.transform.position = buttonPos;
		// This runs after the copy, so the scale taken from the arsenal button is replaced by the
		// aspect factor.
		OnResize();
		helpHand.gameObject.SetActive(false);
		dialog.gameObject.SetActive(false);
		girl.gameObject.SetActive(false);
		// The girl starts transparent so that the delayed fade-in begins from zero alpha.
		girl.color = new Color(1f, 1f, 1f, 0f);
		Timer.Add(1, delegate ()
		{
			dialog.gameObject.SetActive(true);
			dialog.ShowContent(delegate ()
			{
				helpHand.gameObject.SetActive(true);
				helpHand.HideHand(1);
				helpHand.StartUsualClickAnimation(false, null, null);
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
			ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G14ShopGuide);
		});
		HandleBackAction();
	}

	public void OnShopButtonClick()
	{
		Timer.Add(0.6f, delegate (float anim)
		{
			girl.color = new Color(1f, 1f, 1f, 1f - anim);
		}, delegate ()
		{
			girl.color = new Color(1f, 1f, 1f, 0f);
		});
		dialog.HideContent(null);
		// The new guide state is written before ShowGuideLayers is called.
		PlayerData.Guides.SkillsGuide = Guides.SkillState.GoToShop;
		GuideManager.ShowGuideLayers();
		ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G15GoToShop);
	}

	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer();
		return true;
	}
}
