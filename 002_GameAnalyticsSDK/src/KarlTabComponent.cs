/*
 * SetTab shows the image tinted black and picks the description: index 1 selects the skills text,
 * and any other index keeps the lord description. It then turns every child Text black.
 */
using UnityEngine;
using UnityEngine.UI;

public class KarlTabComponent : MonoBehaviour
{
	public ImageLoader karlImage;

	public Text Description;

	public void SetTab(int desc_index = 0)
	{
		karlImage.SetImageColor(Color.black);
		karlImage.ShowImage(delegate
		{
		});
		Description.text = Localizations.GetString(LocalizationEnum.LordDescKarl);
		if (desc_index == 1)
		{
			Description.text = Localizations.GetString(LocalizationEnum.PreloadSkillsKarl);
		}
		karlImage.SetImageColor(Color.black);
		foreach (Text text in GetComponentsInChildren<Text>())
		{
			text.color = Color.black;
		}
	}
}
