/*
 * Guide step after the master quest. It locks the map wheel, rotates the map, and then reveals a
 * random battle marker with a repeating hand. Clicking the marker swaps in the fight button and
 * its hand, opens the "Knight_0_0" interface and reports stat events. Clicking fight ends the
 * guide and forwards to the quest dialog's fight action. The wheel lock is released only when the
 * layer finishes hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideAfterMasterQuestLayer : BaseLayer
{
	public Button randomMarkerButton;
	public Button fightButton;
	public GuideHandComponent helpHand;
	public GuideHandComponent fightHand;

	protected override void Init()
	{
		depth_level = 50;
	}
	
	protected override void OnShow()
	{
		randomMarkerButton.gameObject.SetActive(false);
		fightButton.gameObject.SetActive(false);
		helpHand.gameObject.SetActive(false);
		fightHand.gameObject.SetActive(false);
		
		
		MapController.isWheelControlLocked = true;
		
		HandleBackAction();
		
		ShowMarkers();
	}

	void ShowMarkers()
	{
		// The marker and hand appear, and the show-battles event is sent, only in RotateMap's
		// completion callback.
		MapController.RotateMap(MapController.angle, 0.0f, () =>
		{
			randomMarkerButton.gameObject.SetActive(true);
			helpHand.gameObject.SetActive(true);
			helpHand.HideHand();
			helpHand.StartHideClickAnimation(true, OnHandClickedRandomBattle);
			
			ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G43ShowBattles);
		});
	}

	public void OnHandClickedRandomBattle()
	{
		// Later rounds move the hand to anchored position (-241, -86); only the first round passes
		// true.
		helpHand.transform.rectTransform().anchoredPosition = new Vector2(-241, -86);
		// Passing itself as the callback repeats the click animation until the hand is hidden.
		helpHand.StartHideClickAnimation(false, OnHandClickedRandomBattle);
	}

	public void OnRandomMarkerClick()
	{
		randomMarkerButton.gameObject.SetActive(false);
		fightButton.gameObject.SetActive(true);
		helpHand.StartHidingAnimation();
		//hand must be appeared
		fightHand.gameObject.SetActive(true);
		fightHand.StartHideClickAnimation(false);
		
		ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G44BlueIconClick);
		
		MapInfo.ProcessInterface("Knight_0_0");
		// The open-battle-screen event is sent 0.3 s after the interface is opened.
		Timer.Add(0.3f, () => ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G45OpenBattleScreen));
	}
	
	public void OnFightButtonClick()
	{
		fightHand.StartHidingAnimation();
		
		Hide();
		GuideManager.EndGuide();
		
		MapQuestDialogLayer.instance.OnFightButtonClick();
		ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G46StartSecondBattle);
	}
	
	protected override void OnFinishHiding()
	{
		// Undoes the lock set in OnShow.
		MapController.isWheelControlLocked = false;
	}

	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer();
		return true;
	}
}
