/*
 * Shows a floating text hint at a given screen position, using the single instance that Init
 * stores for the static ShowHint and HideHint. Both methods do nothing while the layer isn't
 * displayed, and hiding moves the hint far off screen instead of deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavigationHintsLayer : BaseLayer
{
	private static NavigationHintsLayer instance;

	private static RectTransform instance_transform;

	public Text hint_text;

	protected override void Init()
	{
		instance = this;
		instance_transform = (RectTransform)instance.transform;
		depth_level = 17;
	}

	protected override void OnShow()
	{
		HideHint();
	}

	public static void ShowHint(Vector2 t_position, string text, int font_size)
	{
		if (IsDisplayed(instance))
		{
			instance.hint_text.text = text;
			instance.hint_text.fontSize = font_size;
			instance_transform.position = new Vector3(t_position.x, t_position.y, 0f);
			// After the hint is placed at the world position, its anchored x is reset to 0, so
			// only the vertical position follows the target.
			instance_transform.anchoredPosition = new Vector2(0f, instance_transform.anchoredPosition.y);
		}
	}

	public static void HideHint()
	{
		if (IsDisplayed(instance))
		{
			instance_transform.anchoredPosition = new Vector2(-5555f, -5555f);
		}
	}
}
