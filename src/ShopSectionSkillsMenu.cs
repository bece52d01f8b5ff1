/// <summary>
/// The skills catalog with the three slots the skills are dragged into. While the skills guide is
/// at the purchase or the equipping, its layer leads the player through them.
/// </summary>
public class ShopSectionSkillsMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ShopSectionSkillsLayer>();
		BaseLayer.Show<SkillsSlotsLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		if (!GuideManager.IsSkillsGuideEnded() &&
			(PlayerData.Guides.SkillsGuide == Guides.SkillState.GoToSkillSection ||
			PlayerData.Guides.SkillsGuide == Guides.SkillState.StartEquipSkill))
		{
			BaseLayer.Show<GuidePurchaseSkillLayer>();
		}
	}
}
