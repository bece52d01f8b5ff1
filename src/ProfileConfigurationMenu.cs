/// <summary>
/// The local player's settings: the name.
/// </summary>
public class ProfileConfigurationMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ProfileConfigLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		Timer.Add(0f, GuideManager.ShowGuidesAndDailyQuestAfterNotifications);
	}
}
