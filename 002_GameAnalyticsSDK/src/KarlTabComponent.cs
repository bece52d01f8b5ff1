using UnityEngine;
using UnityEngine.UI;

public class KarlTabComponent : MonoBehaviour
{
	public ImageLoader karlImage;

	public Text Description;

	/// <summary>
	/// Index 1 selects the alternate description; any other value keeps the default text. The image
	/// and all child texts are made black.
	/// </summary>
	public void SetTab(int desc_index = 0)
	{
		karlImage.SetImageColor(Color.black);
		karlImage.ShowImage(delegate
		{
		});
		((Text)Description).text = Localizations.GetString((LocalizationEnum)880);
		if (desc_index == 1)
		{
			((Text)Description).text = Localizations.GetString((LocalizationEnum)1033);
		}
		karlImage.SetImageColor(Color.black);
		Text[] componentsInChildren = ((Component)this).GetComponentsInChildren<Text>();
		foreach (Text val in componentsInChildren)
		{
			((Graphic)val).color = Color.black;
		}
	}
}
