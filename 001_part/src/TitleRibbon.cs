/*
 * Builds a title badge: the localized title name as curved text over a background image chosen by
 * title number. UpdateImages rebuilds the text on each call and hides it, then loads the ribbon
 * image. Once the image is shown, it fades the letters in during play mode or makes them visible
 * at once in the editor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TitleRibbon : MonoBehaviour
{
	/// <summary>
	/// One-based: both the name lookup and the image name use titleId - 1.
	/// </summary>
	public int titleId;

	public bool is_male = true;

	public string ribbonText = "Beginner";

	public int textSize = 30;

	public float radialValue = 0.013f;

	/// <summary>
	/// Scale factor for the font size, the text offset and the ribbon image size.
	/// </summary>
	public float imageSizes = 1f;

	public ImageLoader ribbonImage;

	public GameObject textObject;

	public void UpdateImages()
	{
		if (this.textObject != null)
		{
			// Removes the text from an earlier call so repeated updates don't stack labels.
			UnityEngine.Object.DestroyImmediate(this.textObject);
		}
		// When is_male is false, the feminine name table is used.
		string @string = Localizations.GetString((!this.is_male) ? LocalizationEnum.TitleNameFem0 : LocalizationEnum.TitleName0, this.titleId - 1);
		float sizeOfString = Localizations.GetSizeOfString((!this.is_male) ? LocalizationEnum.TitleNameFem0 : LocalizationEnum.TitleName0, this.titleId - 1);
		// The font size is textSize scaled and rounded: 30 * 1.5 gives 45.
		this.textObject = RadialText.CreateRadialText(@string, Mathf.RoundToInt((float)this.textSize * this.imageSizes), Color.yellow, this.radialValue, null, true);
		this.textObject.transform.localScale = new Vector3(sizeOfString, 1f, 1f);
		this.textObject.transform.SetParent(base.gameObject.transform, false);
		this.textObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -42f * this.imageSizes);
		Text[] letters = this.textObject.GetComponentsInChildren<Text>();
		// Letters start transparent so they stay hidden until the ribbon image has been shown.
		for (int i = 0; i < letters.Length; i++)
		{
			Color color = letters[i].color;
			color.a = 0f;
			letters[i].color = color;
		}
		this.ribbonImage.imageName = "title_back_" + (this.titleId - 1);
		this.ribbonImage.ShowImage(delegate
		{
			this.ribbonImage.SetImageSize(this.imageSizes);
			if (Application.isPlaying)
			{
				Timer.Add(0.5f, delegate(float animationTime)
				{
					for (int j = 0; j < letters.Length; j++)
					{
						// A later UpdateImages call can destroy these letters mid-fade, so each
						// one is checked before use.
						if (letters[j] != null)
						{
							Color color2 = letters[j].color;
							color2.a = animationTime;
							letters[j].color = color2;
						}
					}
				}, null);
			}
			else
			{
				// Outside play mode the fade is skipped and the letters become opaque immediately.
				for (int k = 0; k < letters.Length; k++)
				{
					Color color3 = letters[k].color;
					color3.a = 1f;
					letters[k].color = color3;
				}
			}
		});
	}
}
