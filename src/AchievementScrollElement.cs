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
	public Button button_get;

	new public static AchievementScrollElement Create()
	{
		return ScrollElement.Create("AchievementScrollElement") as AchievementScrollElement;
	}

	public void SetAchievement(AchievementEntity achievement)
	{
		achievement_component.SetContent(achievement, false);
		UpdateContent();
	}

	public void UpdateContent()
	{
		AchievementEntity achievement = achievement_component.achievement;
		achievement_component.UpdateContent();
		text_name.text = achievement.shape.name;
		// The text of the level reached, or of the first level before any.
		int level = Mathf.Clamp(achievement.fulfillment, 1, AchievementsCatalog.ACHIEVEMENT_LEVELS_CNT) - 1;
		text_description.text = achievement.CurrentCompleteTitle(level).Replace("\\n", " ");
		button_get.gameObject.SetActive(achievement.IsRewardAvailable());
	}

	public void OnGetClick()
	{
		achievement_component.achievement.GetRevard(UpdateContent);
	}

	public override void Resize()
	{
		text_name.fontSize = DynamicFont.GetFontSizeByAspect(40f, 45f);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect(30f, 34f);
	}
}
