/// <summary>
/// The money shop: battles, gold and crystals for real money. The Show...Section entries open it
/// scrolled to that part; when it is already open they only scroll.
/// </summary>
public class ShopSectionMoneyMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ShopSectionMoneyLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}

	public static void ShowGoldSection()
	{
		ShowSection(ShopMoneyMenu.parts.gold);
	}

	public static void ShowCrystalsSection()
	{
		ShowSection(ShopMoneyMenu.parts.crystal);
	}

	public static void ShowBattlesSection()
	{
		ShowSection(ShopMoneyMenu.parts.pack);
	}

	private static void ShowSection(ShopMoneyMenu.parts part)
	{
		if (!(current_menu is ShopSectionMoneyMenu))
		{
			Show<ShopSectionMoneyMenu>();
		}
		ShopSectionMoneyLayer.ScrollToPart((int)part);
	}
}
