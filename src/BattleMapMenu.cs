/// <summary>
/// The main menu: the map of quest points with the navigation bar and the money panel. Each time
/// it opens, the guides and a new daily quest get their turn.
/// </summary>
public class BattleMapMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<BattleMapLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		// Run once the menu is open: a guide may open another menu.
		Timer.Add(0f, GuideManager.ShowGuidesAndDailyQuestAfterNotifications);
	}
}
