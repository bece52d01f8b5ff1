/// <summary>
/// The shields catalog of the shop.
/// </summary>
public class ShopSectionShieldsMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ShopSectionShieldsLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
