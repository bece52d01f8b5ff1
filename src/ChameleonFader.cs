using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A fade at the edge of a scroll that takes the look of the background behind it: its RawImage
/// shows the background's texture, repeated at its pixel size and lined up with the screen, as the
/// background draws it. UpdateUV lines it up again after the fader moves or changes size.
/// </summary>
public class ChameleonFader : MonoBehaviour
{
	public void UpdateUV()
	{
		RawImage image = GetComponent<RawImage>();
		Texture texture = image.texture;
		if (texture == null || texture.width == 0 || texture.height == 0)
		{
			return;
		}
		RectTransform rectTransform = image.rectTransform;
		Rect rect = rectTransform.rect;
		// The canvas is in screen space: the lower left corner's world point is its screen point.
		Vector3 corner = rectTransform.TransformPoint(new Vector3(rect.xMin, rect.yMin, 0f));
		Vector3 scale = rectTransform.lossyScale;
		image.uvRect = new Rect(corner.x / texture.width, corner.y / texture.height,
			rect.width * scale.x / texture.width, rect.height * scale.y / texture.height);
	}
}
