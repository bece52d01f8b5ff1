/// <summary>
/// The skills catalog with the three slots the skills are dragged into; a tap on a card or a slot
/// opens the skill's details. While the skills guide is at the purchase or the equipping, its layer
/// leads the player through them; the main guide's equipping step asks for a skill in a slot.
/// </summary>
public class ShopSectionSkillsMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ShopSectionSkillsLayer>();
		ShopSectionSkillsLayer.scroll_component.select_action = ShopSkillScrollElement.ShowDetails;
		ShopSectionSkillsLayer.scroll_component.point_down_action = ShopSkillScrollElement.PickUp;
		BaseLayer.Show<SkillsSlotsLayer>();
		// Set once the slots are shown: their OnShow clears them.
		SkillsSlotsLayer.onElementSelected = delegate (int skillId)
		{
			ShopSkillScrollElement.ShowDetails(EquipmentData.DataForSkill(skillId));
		};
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
