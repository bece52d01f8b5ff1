/// <summary>
/// The multiplayer entry: random battles, friends and leaderboards.
/// </summary>
public class MultiplayerMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<MultiplayerLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		Timer.Add(0f, GuideManager.ShowGuidesAndDailyQuestAfterNotifications);
	}
}
