/*
 * Overlays a hand hint on an open boss or map quest dialog. Clicks and back presses are ignored
 * for the first 2 seconds, until the hand animation starts. A click then closes whichever dialog
 * instance exists, checking CustomDialogLayer first. Once that dialog closes, it hides this
 * overlay, shows GuideAfterMasterQuestLayer and sends a guide statistics event.
 */
using UnityEngine;

public class GuideMaster_0_overlay : BaseLayer
{
	bool isCanBeClosed = false;
	public GuideHandComponent helpHand;
	
	protected override void Init()
	{
		depth_level = 50;
		// Back presses are routed to OnClick, so they follow the same timing and dialog checks.
		HandleBackAction();
	}
	public override bool OnBackActionApply()
	{
		OnClick();
		return true;
	}

	protected override void OnShow()
	{
		Timer.Add(2f, delegate () 
		{
			isCanBeClosed = true;
			helpHand.StartUsualClickAnimation(false, null, null);
		});
	}

	public void OnClick()
	{
		// If neither dialog instance exists, or the 2 seconds have not passed, the click does
		// nothing.
		if (CustomDialogLayer.instance != null && isCanBeClosed)
		{
			helpHand.StartHidingAnimation(null);
			CustomDialogLayer.instance.CloseDialog(delegate ()
			{
				Hide();
				GuideAfterMasterQuestLayer nextGuideLayer = BaseLayer.Show<GuideAfterMasterQuestLayer>();
				ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G42CloseBossDialog);
			});
		}
		else if (MapQuestDialogLayer.instance != null && isCanBeClosed)
		{
			helpHand.StartHidingAnimation(null);
			MapQuestDialogLayer.instance.CloseDialog(delegate ()
			{
				Hide();
				GuideAfterMasterQuestLayer nextGuideLayer = BaseLayer.Show<GuideAfterMasterQuestLayer>();
				ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G42CloseBossDialog);
			});
		}
	}
}
