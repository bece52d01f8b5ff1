using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The count in a badge over a button (new friends, messages, shop items...). The badge is hidden
/// while the count is zero.
/// </summary>
public class BadgeLabel : MonoBehaviour
{
	public Text text_number;
	public Image image_back;

	public void SetNumber(int number)
	{
		text_number.text = number.ToString();
		gameObject.SetActive(number > 0);
	}

	/// <summary>
	/// The alpha the badge is drawn with, so it fades in and out with its button.
	/// </summary>
	public void SetGraphicAlpha(float alpha)
	{
		image_back.canvasRenderer.SetAlpha(alpha);
		text_number.canvasRenderer.SetAlpha(alpha);
	}
}
