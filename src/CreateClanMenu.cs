/// <summary>
/// Founding a clan: name, country, description and flag.
/// </summary>
public class CreateClanMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ClanSettingsLayer>().CreateNewClan();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
