using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loader's skill panel: one skill, in the order the skills open (MainCatalog.openSkillOrder).
/// As in the other panels, the image and every child text start black for the reveal.
/// </summary>
public class SkillTabComponent : MonoBehaviour
{
	public ImageLoader skillImage;
	public Text Caption;
	public Text Description;

	public void SetSkill(int index)
	{
		int skillId = MainCatalog.openSkillOrder[index];
		BundleSprite icon = EquipmentData.DataForSkill(skillId).BSpriteForIcon();
		skillImage.bundleName = icon.bundle_name;
		skillImage.assetName = icon.asset_name;
		skillImage.imageName = icon.texture_name;
		skillImage.SetImageColor(Color.black);
		skillImage.ShowImage(null);

		Caption.text = BaseSkill.GetSkillName(skillId);
		Description.text = BaseSkill.GetSkillLevelDescription(skillId, 0);
		Text[] texts = GetComponentsInChildren<Text>();
		for (int i = 0; i < texts.Length; i++)
		{
			texts[i].color = Color.black;
		}
		Resize();
	}

	public void Resize()
	{
		Description.fontSize = DynamicFont.GetFontSizeByAspect(AssetBundleLoaderLayer.DESC_SIZE[0], AssetBundleLoaderLayer.DESC_SIZE[1]);
		Caption.fontSize = DynamicFont.GetFontSizeByAspect(69f, 88f);
	}
}
