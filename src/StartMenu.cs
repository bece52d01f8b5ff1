/// <summary>
/// The map as the game starts it: with the navigation bar and the money panel and, while the main
/// guide has not started, the guide that shows the first boss.
/// </summary>
public class StartMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<BattleMapLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		if (PlayerData.Guides.MainGuide == Guides.MainState.NotStarted)
		{
			BaseLayer.Show<GuideShowBossAndStartBattleLayer>();
		}
		Timer.Add(0f, GuideManager.ShowGuidesAndDailyQuestAfterNotifications);
	}
}
