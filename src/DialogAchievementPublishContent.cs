using UnityEngine.UI;

/// <summary>
/// Offers to publish the last award of an achievement.
/// </summary>
public class DialogAchievementPublishContent : BaseComponent
{
	public Text text_caption;
	public Text text_description;
	public ImageLoader image_achievement;
	public Button button;

	/// <summary>
	/// received_awards must be at least 1: the text is that of the last award received.
	/// </summary>
	public void SetAchievement(AchievementEntity achievement)
	{
		text_caption.text = achievement.shape.name;
		text_description.text = achievement.CurrentCompleteTitle(achievement.received_awards - 1).Replace("\\n", " ");
		image_achievement.imageName = achievement.shape.aid;
		image_achievement.ShowImage();
	}

	public override void Resize()
	{
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect(55.0f, 60.0f);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
	}
}
