/// <summary>
/// The shields catalog of the shop; a tap on an item opens its details.
/// </summary>
public class ShopSectionShieldsMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ShopSectionShieldsLayer>();
		ShopSectionShieldsLayer.scroll_component.select_action = ShopAmmunitionScrollElement.ShowDetails;
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
