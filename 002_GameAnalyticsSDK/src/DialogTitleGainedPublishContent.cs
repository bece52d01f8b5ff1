/*
 * Fills the publish dialog for a newly gained title: the caption and description are localized for
 * the level id, and the title image and ribbon are set to that title and redrawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogTitleGainedPublishContent : BaseComponent
{
	public Text text_caption;
	public ImageLoader image_title;
	public TitleRibbon ribbon_component;
	public Text text_description;
	public Button button;

	public void SetTitle(int level_id)
	{
		text_caption.text = Localizations.GetString(LocalizationEnum.T619, level_id-2);
		// If no description exists for this level, the level-2 description is used.
		text_description.text = Localizations.GetStringOrDefault("gainedDescriptionTitle" + level_id, "gainedDescriptionTitle2");
		int cur_id = level_id;

		// The image name is one below level_id, so level 5 loads "title_4", while the ribbon gets
		// level_id unchanged.
		image_title.imageName = "title_" + (cur_id-1);
		image_title.ShowImage();
		ribbon_component.titleId = cur_id;
		ribbon_component.UpdateImages();
	}

	public override void Resize ()
	{
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect(75.0f, 80.0f);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect(40.0f, 45.0f);
	}
}
