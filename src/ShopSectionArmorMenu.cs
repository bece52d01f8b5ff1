/// <summary>
/// The armour catalog of the shop.
/// </summary>
public class ShopSectionArmorMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ShopSectionArmorLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
