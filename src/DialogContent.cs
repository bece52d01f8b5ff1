using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The content of a DialogLayer dialog, loaded from "dialog/" + its prefab name. The Show methods of
/// DialogLayer fill texts, buttons and image_loaders by index, as each prefab lays them out.
/// </summary>
public class DialogContent : BaseComponent
{
	/// <summary>
	/// Font sizes of dialog texts and of button labels, at 4:3 and at 16:9.
	/// </summary>
	public static float[] FONTSIZE_TEXTS = new float[] { 40f, 45f };
	public static float[] FONTSIZE_BUTTONS = new float[] { 45f, 50f };

	public Text[] texts;
	public Button[] buttons;
	public ImageLoader[] image_loaders;

	public override void Resize()
	{
		for (int i = 0; i < texts.Length; i++)
		{
			texts[i].fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_TEXTS[0], FONTSIZE_TEXTS[1]);
		}
		for (int i = 0; i < buttons.Length; i++)
		{
			Text label = buttons[i].GetComponentInChildren<Text>();
			if (label != null)
			{
				label.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_BUTTONS[0], FONTSIZE_BUTTONS[1]);
			}
		}
	}
}
