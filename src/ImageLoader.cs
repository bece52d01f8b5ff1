using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a sprite from an asset bundle in the Image beside it: ShowImage loads imageName from
/// bundleName, then fades it in to workColor, or shows it at once when isShowImmediate is set.
/// </summary>
public class ImageLoader : MonoBehaviour
{
	public delegate void OnFinishShowing();

	public string bundleName;
	public string assetName;
	public string imageName;
	public bool isShowImmediate = false;

	/// <summary>
	/// The colour the image ends on; SetImageColor sets it, and an image still loading takes it
	/// once shown.
	/// </summary>
	public Color workColor = Color.white;

	/// <summary>
	/// Alpha of the sprite itself, multiplied into the image colour.
	/// </summary>
	public float spriteAlpha = 1f;

	public bool isLoaded = false;

	public event Action onFinishAppearing;
	public event Action<float> onChangeAlphaEvent;

	private const float appearTime = 0.25f;
	private float colorAlpha = 1f;
	private TimerUnit appearTimer;

	public Image ImageComponent
	{
		get { return GetComponent<Image>(); }
	}

	public void ShowImage(OnFinishShowing onFinish = null)
	{
		isLoaded = false;
		Timer.Stop(ref appearTimer);
		if (string.IsNullOrEmpty(bundleName) || string.IsNullOrEmpty(imageName))
		{
			// No sprite to load: the image stays as it is.
			OnShown(onFinish);
			return;
		}
		string loadingName = imageName;
		BundleSprite.GetSpriteFromAsset(bundleName, assetName, imageName, delegate (Sprite sprite)
		{
			// Skipped when the loader is destroyed or asked for another image meanwhile.
			if (this == null || loadingName != imageName)
			{
				return;
			}
			ImageComponent.sprite = sprite;
			OnShown(onFinish);
		});
	}

	public void ShowFromBSprite(BundleSprite bundleSprite)
	{
		bundleName = bundleSprite.bundle_name;
		assetName = bundleSprite.asset_name;
		imageName = bundleSprite.texture_name;
		ShowImage();
	}

	private void OnShown(OnFinishShowing onFinish)
	{
		isLoaded = true;
		if (isShowImmediate)
		{
			SetImgeColorAlpha(1f);
			OnAppeared(onFinish);
			return;
		}
		SetImgeColorAlpha(0f);
		appearTimer = Timer.Add(appearTime, delegate (float animationTime)
		{
			if (this != null)
			{
				SetImgeColorAlpha(animationTime);
			}
		}, delegate
		{
			appearTimer = null;
			if (this != null)
			{
				OnAppeared(onFinish);
			}
		});
	}

	private void OnAppeared(OnFinishShowing onFinish)
	{
		if (onFinish != null)
		{
			onFinish();
		}
		if (onFinishAppearing != null)
		{
			onFinishAppearing();
		}
	}

	public void SetImageColor(Color color)
	{
		workColor = color;
		ApplyColor();
	}

	/// <summary>
	/// The share of workColor's alpha that the image shows.
	/// </summary>
	public void SetImgeColorAlpha(float alpha)
	{
		colorAlpha = alpha;
		ApplyColor();
		if (onChangeAlphaEvent != null)
		{
			onChangeAlphaEvent(alpha);
		}
	}

	public void SetSpriteAlpha(float alpha)
	{
		spriteAlpha = alpha;
		ApplyColor();
	}

	private void ApplyColor()
	{
		Color color = workColor;
		color.a = workColor.a * colorAlpha * spriteAlpha;
		ImageComponent.color = color;
	}

	/// <summary>
	/// Sizes the image to its sprite's size times scale.
	/// </summary>
	public void SetImageSize(float scale)
	{
		Sprite sprite = ImageComponent.sprite;
		if (sprite != null)
		{
			GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height) * scale;
		}
	}

	public void SetImageComponentNativeSize()
	{
		ImageComponent.SetNativeSize();
	}
}
