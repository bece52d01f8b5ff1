/// <summary>
/// The skills catalog with the three slots the skills are dragged into. While the skills guide is
/// at the purchase or the equipping, its layer leads the player through them; the main guide's
/// equipping step asks for a skill in a slot.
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
		else if (PlayerData.Guides.MainGuide == Guides.MainState.StartEquipSkill && PlayerData.Guides[Guides.equipSkillGuideName] != 9)
		{
			// The main guide's step that asks for a skill in a slot, once (it marks its guide 9).
			BaseLayer.Show<GuideEquipSkill>();
		}
	}
}
