/*
 * Prepares a trade tab: loads its image, sets the localized trade description, and paints the
 * image and every active child text black.
 */
using UnityEngine;
using UnityEngine.UI;

public class GirlTabComponent : MonoBehaviour
{
	public ImageLoader girlImage;
	public Text Description;
	
	public void SetTab()
	{
		girlImage.SetImageColor(Color.black);
		girlImage.ShowImage(() =>
		{
		});
		
		Description.text = Localizations.GetString(LocalizationEnum.TRADE_GIRL_TEXT);
		
		girlImage.SetImageColor(Color.black);
		Text[] textsAll = GetComponentsInChildren<Text>();
		for (int i = 0; i < textsAll.Length; i++)
		{
			textsAll[i].color = Color.black;
		}
	}
}
