/// <summary>
/// The swords catalog of the shop; a tap on an item opens its details.
/// </summary>
public class ShopSectionSwordsMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ShopSectionSwordsLayer>();
		ShopSectionSwordsLayer.scroll_component.select_action = ShopAmmunitionScrollElement.ShowDetails;
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
