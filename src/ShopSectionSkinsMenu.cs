/// <summary>
/// The skins catalog of the shop; a tap on an item opens its details.
/// </summary>
public class ShopSectionSkinsMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ShopSectionSkinsLayer>();
		ShopSectionSkinsLayer.scroll_component.select_action = ShopAmmunitionScrollElement.ShowDetails;
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
