/*
 * Battle result guide. After 0.6 s it reveals a boss marker button with a click hand, and it sends
 * the battle-result event at once. Taking the award sets the main guide state to SkillEquipped and
 * tells the game activity the result menu closed; the layer does not hide itself here. Back opens
 * the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideEndBattle : BaseLayer
{
	[SerializeField] private Button bossMarkerButton;
	[SerializeField] private GuideHandComponent helpHand;

	protected override void Init()
	{
		depth_level = 50;
	}
	
	protected override void OnShow()
	{
		bossMarkerButton.gameObject.SetActive(false);
		helpHand.gameObject.SetActive(false);
		
		Timer.Add(0.6f, () =>
		{
			bossMarkerButton.gameObject.SetActive(true);
			helpHand.gameObject.SetActive(true);
			helpHand.HideHand();
			helpHand.StartUsualClickAnimation();
		});
		
		HandleBackAction();
		ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G12BattleResult);
	}

	public void OnGetAwardClick()
	{
		PlayerData.Guides.MainGuide = Guides.MainState.SkillEquipped;
		GameActivity.SendMessageToGameActivity("on_result_menu_close", string.Empty);
		
		ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G13GetAward);
	}

	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer();
		return true;
	}
}
