/*
 * Resize sets the caption and description font sizes and text-box widths from aspect-dependent
 * value pairs via DynamicFont and BaseLayer, while the heights stay fixed at 100 and 150.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemDetailsEquippedComponent : BaseComponent
{
	public RectTransform rtransform;

	public ImageLoader imageLoader_main;

	public Text text_caption;

	public Text text_description;

	public override void Resize()
	{
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect(30f, 40f);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect(25f, 35f);
		text_caption.GetComponent<RectTransform>().sizeDelta = new Vector2(BaseLayer.GetValByAspect(226f, 386f), 100f);
		text_description.GetComponent<RectTransform>().sizeDelta = new Vector2(BaseLayer.GetValByAspect(226f, 386f), 150f);
	}
}
