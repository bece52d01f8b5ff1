using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers to publish a won knight mission; the background takes the colour of the point.
/// </summary>
public class DialogKnightMissionPublishContent : BaseComponent
{
	public Text text_caption;
	public Button button;
	public Image Background;

	public void SetKnightType(MapCatalog.MapPoint point, MapCatalog.FbPost post)
	{
		text_caption.text = post.LocalizedDescription();
		Background.color = point.iconColor;
	}

	public override void Resize()
	{
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect(55.0f, 60.0f);
	}
}
