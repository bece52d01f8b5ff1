using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Repeats the RawImage's texture over the image at the texture's own pixel size instead of
/// stretching it; GetImageSize measures the image again after a resize.
/// </summary>
public class RawImageUV : MonoBehaviour
{
	public void GetImageSize()
	{
		RawImage image = GetComponent<RawImage>();
		Texture texture = image.texture;
		if (texture == null || texture.width == 0 || texture.height == 0)
		{
			return;
		}
		Rect rect = image.rectTransform.rect;
		image.uvRect = new Rect(0f, 0f, rect.width / texture.width, rect.height / texture.height);
	}
}
