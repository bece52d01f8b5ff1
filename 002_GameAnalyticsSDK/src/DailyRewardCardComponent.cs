/*
 * Sets up one day card of a daily reward strip: SetImages loads the day icon and the reward icon,
 * and once the reward icon has loaded it greys it through the material when asked and re-aligns
 * the reward row. The today flag is applied only in that load callback, after which Update pulses
 * the card's scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardCardComponent : MonoBehaviour
{
	public Image image_back;
	public Image image_border;
	public Text text_day;
	public Image image_checked;
	public Text text_today;
	public ImageLoader image_icon;
	public ImageLoader image_reward_type;
	public Text text_reward_amount;
	public GraphicAligner reward_aligner;
	
	private bool is_today = false;
	private float angle = 0f;
	
	public void SetImages(string icon_name, string reward_name, bool is_gray, bool _is_today)
	{
		image_icon.imageName = icon_name;
		image_icon.assetName = icon_name;
		image_icon.ShowImage(() =>
		{
			image_icon.SetImageComponentNativeSize();
		});
		image_reward_type.imageName = reward_name;
		image_reward_type.assetName = reward_name;
		image_reward_type.ShowImage(() =>
		{
			is_today = _is_today;
			if (is_gray)
			{
				image_reward_type.ImageComponent.material.SetFloat("_IsNeedGray", 1f);
			}
			image_reward_type.SetImageComponentNativeSize();
			reward_aligner.Align();
		});
	}
	
	private void Update()
	{
		if (is_today)
		{
			angle += Time.deltaTime * 100f;
			if (angle > 180f)
			{
				angle -= 180f;
			}
			// angle wraps within 0..180 degrees and 0.017453292 converts it to radians, so sin
			// stays in 0..1 and the scale breathes between 1 and 1.05 about every 1.8 seconds.
			transform.localScale = Vector3.one * Mathf.Lerp(1f, 1.05f, Mathf.Sin(angle * 0.017453292f));
		}
	}
}
