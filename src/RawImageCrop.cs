using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the RawImage with its texture without stretching it: the texture keeps its proportions
/// and its middle part is shown, cut to the image's proportions. Kept up to date as the image's
/// size or texture changes.
/// </summary>
public class RawImageCrop : MonoBehaviour
{
	private void LateUpdate()
	{
		RawImage image = GetComponent<RawImage>();
		Texture texture = image.texture;
		Rect rect = image.rectTransform.rect;
		if (texture == null || texture.width == 0 || texture.height == 0 || rect.width <= 0f || rect.height <= 0f)
		{
			return;
		}
		float imageAspect = rect.width / rect.height;
		float textureAspect = (float)texture.width / texture.height;
		if (imageAspect > textureAspect)
		{
			// Wider than the texture: the full width, the middle band of the height.
			float height = textureAspect / imageAspect;
			image.uvRect = new Rect(0f, (1f - height) / 2f, 1f, height);
		}
		else
		{
			float width = imageAspect / textureAspect;
			image.uvRect = new Rect((1f - width) / 2f, 0f, width, 1f);
		}
	}
}
