/*
 * Shows a tournament-win publish dialog, with the post's localized description as the caption and
 * the map point's icon color as the background.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogTournamentWinPublishContent : BaseComponent
{
	public Text text_caption;
	public Button button;
	public Image Background;

	public void SetTournamentType(MapCatalog.MapPoint point, MapCatalog.FbPost post)
	{
		text_caption.text = post.LocalizedDescription();
		Background.color = point.iconColor;
	}

	public override void Resize ()
	{
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect(55.0f, 60.0f);
	}
}
