using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement of the profile: its badge, name, the text of the level reached and the button
/// that takes an award that is ready.
/// </summary>
public class AchievementScrollElement : ScrollElement
{
	public AchievementComponent achievement_component;
	public Text text_name;
	public Text text_description;
	public WhiteButton button_get;

	new public static AchievementScrollElement Create()
	{
		return ScrollElement.Create("AchievementScrollElement") as AchievementScrollElement;
	}

	/// <summary>
	/// Another player's achievement not reached yet stays empty.
	/// </summary>
	public void SetAchievement(AchievementEntity achievement, bool isOtherPlayer)
	{
		achievement_component.SetContent(achievement, isOtherPlayer);
		UpdateContent();
	}

	public void UpdateContent()
	{
		AchievementEntity achievement = achievement_component.achievement;
		achievement_component.UpdateContent();
		text_name.text = achievement.shape.name;
		// The text of the level reached, or what the first level asks before any; then how far the
		// progress is from the next level, where the catalog has that text.
		int level = achievement.fulfillment;
		text_description.text = (level > 0 ? achievement.CurrentCompleteTitle(level - 1) : achievement.shape.TitleQuest(0)).Replace("\\n", " ");
		if (level < AchievementsCatalog.ACHIEVEMENT_LEVELS_CNT && achievement.shape.thresholds[level] > 0 && achievement.shape.IsTitleRelativeExist())
		{
			text_description.text += " " + achievement.shape.TitleRelativeQuest(achievement.shape.thresholds[level] - achievement.progress);
		}
		button_get.gameObject.SetActive(achievement.IsRewardAvailable());
	}

	public void OnGetClick()
	{
		achievement_component.achievement.GetRevard();
	}

	public override void Resize()
	{
		text_name.fontSize = DynamicFont.GetFontSizeByAspect(40f, 45f);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect(30f, 34f);
	}
}
