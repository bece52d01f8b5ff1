using UnityEngine;

/// <summary>
/// The hat of a title above an avatar: title 1 wears "hat_0".
/// </summary>
public class CrownComponent : MonoBehaviour
{
	public int titleId = 1;
	public ImageLoader crownImage;

	public void UpdateImages()
	{
		crownImage.imageName = "hat_" + (titleId - 1);
		crownImage.ShowImage(delegate
		{
			crownImage.SetImageSize(1f);
		});
	}
}
