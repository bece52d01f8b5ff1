/*
 * Keeps a chat panel's two message-type buttons and moderator toggle in step: each button handler
 * calls SetShadows, which shows the border only on the chosen type, and Resize gives every label
 * the same aspect-based font size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMessageTypeButtonsComponent : BaseComponent
{
	public Image img_normal_border;
	public Image img_premium_border;
	public Button buttonNormal;
	public Button buttonPremium;
	public GameObject moderator_mode;
	public Toggle moderator_mode_Toggle;
	public Text text_normal;
	public Text text_premium;
	public Text text_normal_count;
	public Text text_premium_count;
	public Text moderator_mode_label;
	
	public override void Resize()
	{
		text_normal.fontSize = DynamicFont.GetFontSizeByAspect(32f, 35f);
		text_normal_count.fontSize = DynamicFont.GetFontSizeByAspect(32f, 35f);
		text_premium.fontSize = DynamicFont.GetFontSizeByAspect(32f, 35f);
		text_premium_count.fontSize = DynamicFont.GetFontSizeByAspect(32f, 35f);
		moderator_mode_label.fontSize = DynamicFont.GetFontSizeByAspect(32f, 35f);
	}
	
	public void OnButtonNormal()
	{
		SetShadows(0);
	}
	
	public void OnButtonPremium()
	{
		SetShadows(1);
	}
	
	/// <summary>
	/// Id 0 selects normal and 1 selects premium; any other id hides both borders.
	/// </summary>
	public void SetShadows(int _id)
	{
		img_normal_border.gameObject.SetActive(_id == 0);
		img_premium_border.gameObject.SetActive(_id == 1);
	}
}
