/*
 * OpenWithSkill shows the layer, then fills its texts and images from the skill's equipment data
 * and plays the content's show animation. Closing, through CloseDialog or the back action, plays
 * the hide animation and hides the layer only when it ends.
 */
using UnityEngine.UI;

/// <summary>
/// Announces a skill that has just been opened to the player, over the skills shop.
/// </summary>
public class SkillUnlockDialogLayer : BaseLayer
{
	public DialogComponent contentScript;
	public Text captionText;
	public Text skillNameText;
	public Text skillDescriptionText;
	public ImageLoader skillMainImage;
	public ImageLoader skillBottomImage;

	private EquipmentData skillData;

	protected override void Init()
	{
		depth_level = 30;
	}

	public static void OpenWithSkill(int skillId)
	{
		SkillUnlockDialogLayer layer = Show<SkillUnlockDialogLayer>();
		layer.skillData = EquipmentData.DataForSkill(skillId);
		layer.captionText.text = Localizations.GetString(LocalizationEnum.SkillUnlocked);
		layer.skillNameText.text = layer.skillData.GetLocalizedName();
		// The level 0 description, looked up by the data's catalogIndex rather than by the skillId
		// passed in.
		layer.skillDescriptionText.text = BaseSkill.GetSkillLevelDescription(layer.skillData.catalogIndex, 0);
		SkillsSlotsLayer.SetImages(layer.skillMainImage, layer.skillBottomImage, skillId);
		layer.contentScript.ResetTrackedRenderers();
		layer.contentScript.ShowContent(null);
	}

	protected override void OnShow()
	{
		HandleBackAction();
		OnResize();
	}

	public void CloseDialog()
	{
		contentScript.HideContent(delegate
		{
			// Called only from the hide callback, so the layer stays until the content has gone.
			Hide();
		});
	}

	public override bool OnBackActionApply()
	{
		CloseDialog();
		return true;
	}

	protected override void OnResize()
	{
		captionText.fontSize = DynamicFont.GetFontSizeByAspect(55f, 65f);
		skillNameText.fontSize = DynamicFont.GetFontSizeByAspect(45f, 50f);
		// Sets the upper bound of best-fit sizing rather than a fixed size, unlike the two texts
		// above.
		skillDescriptionText.resizeTextMaxSize = DynamicFont.GetFontSizeByAspect(35f, 40f);
	}
}
