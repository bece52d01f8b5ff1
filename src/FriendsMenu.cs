/// <summary>
/// The friends screen, opened from the multiplayer entry.
/// </summary>
public class FriendsMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<FriendsLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		Timer.Add(0f, GuideManager.ShowGuidesAndDailyQuestAfterNotifications);
	}
}
