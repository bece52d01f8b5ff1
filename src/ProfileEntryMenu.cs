/// <summary>
/// The local player's profile: the banner, the model on its stage and the buttons to the details.
/// </summary>
public class ProfileEntryMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ProfileButtonsLayer>();
		BaseLayer.Show<PlayerFlagLayer>();
		BaseLayer.Show<PlayerModelLayer>();
		BaseLayer.Show<PlayerModelInMainMenuLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		Timer.Add(0f, GuideManager.ShowGuidesAndDailyQuestAfterNotifications);
	}
}
