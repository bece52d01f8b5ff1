/// <summary>
/// The arsenal: the shop entry with its catalogs and the offers' banners beside it. While the
/// skills guide sends the player here, its layer points at the skills section.
/// </summary>
public class EquipMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ShopEntryLayer>();
		BaseLayer.Show<EquipLayer>();
		BaseLayer.Show<BannersLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		if (!GuideManager.IsSkillsGuideEnded() && PlayerData.Guides.SkillsGuide == Guides.SkillState.GoToShop)
		{
			BaseLayer.Show<GuideGoSkillShopLayer>();
		}
	}
}
