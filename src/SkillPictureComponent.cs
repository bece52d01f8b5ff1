using UnityEngine;

/// <summary>
/// The picture of a skill card, from the skill icons bundle; skill id 0 shows none.
/// </summary>
public class SkillPictureComponent : MonoBehaviour
{
	public const string skillsBundleName = "newui_itemicons_skills";

	public int skillId;
	public ImageLoader skillImage;

	public void InitSkill()
	{
		if (skillImage == null)
		{
			skillImage = GetComponent<ImageLoader>();
		}
		skillImage.gameObject.SetActive(skillId != 0);
		if (skillId != 0)
		{
			skillImage.bundleName = skillsBundleName;
			skillImage.imageName = CardsCatalog.SkillNameById(skillId) + "_1";
			skillImage.assetName = skillImage.imageName;
			skillImage.ShowImage();
		}
	}
}
