using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A clan flag: 300 units wide, split into flagData.stripeCount vertical stripes from left to
/// right, with the clan symbol over them. Colours are ids into ClanFlagData.colorList.
/// </summary>
public class ClanFlagComponent : MonoBehaviour
{
	private const float flagWidth = 300f;

	public ClanFlagData flagData;
	/// <summary>
	/// One image per possible stripe; those past stripeCount are hidden.
	/// </summary>
	public Image[] stripes;
	/// <summary>
	/// The images that draw the symbol.
	/// </summary>
	public ImageLoader[] icons;

	public void UpdateImages()
	{
		if (flagData == null)
		{
			return;
		}
		float stripeWidth = flagWidth / flagData.stripeCount;
		for (int i = 0; i < stripes.Length; i++)
		{
			bool isUsed = i < flagData.stripeCount;
			stripes[i].gameObject.SetActive(isUsed);
			if (isUsed)
			{
				stripes[i].rectTransform.sizeDelta = new Vector2(stripeWidth, stripes[i].rectTransform.sizeDelta.y);
				stripes[i].rectTransform.anchoredPosition = new Vector2(-flagWidth / 2f + stripeWidth * (i + 0.5f), stripes[i].rectTransform.anchoredPosition.y);
				stripes[i].color = ClanFlagData.colorList[flagData.stripeColorIds[i]];
			}
		}
		for (int i = 0; i < icons.Length; i++)
		{
			icons[i].SetImageColor(ClanFlagData.colorList[flagData.symbolColorId]);
			icons[i].imageName = "clan_symbol_" + (int)flagData.symbol;
			icons[i].ShowImage();
		}
	}
}
