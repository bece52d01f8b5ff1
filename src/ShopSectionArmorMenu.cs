/// <summary>
/// The armour catalog of the shop; a tap on an item opens its details.
/// </summary>
public class ShopSectionArmorMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ShopSectionArmorLayer>();
		ShopSectionArmorLayer.scroll_component.select_action = ShopAmmunitionScrollElement.ShowDetails;
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
