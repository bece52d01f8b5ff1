using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites taken from the asset bundles, cached per bundle, and a reference to one sprite in a
/// bundle (Create).
/// </summary>
public class BundleSprite
{
	public static Dictionary<string, List<Sprite>> loadedAtlases = new Dictionary<string, List<Sprite>>();
	public static Dictionary<string, Dictionary<string, int>> spriteNamesInAtlases = new Dictionary<string, Dictionary<string, int>>();
	public static List<string> atlasLoadedToFull = new List<string>();

	public string bundle_name;
	public string asset_name;
	public string texture_name;

	public static BundleSprite Create(string bundleName, string spriteName)
	{
		BundleSprite bundleSprite = new BundleSprite();
		bundleSprite.bundle_name = bundleName;
		bundleSprite.texture_name = spriteName;
		return bundleSprite;
	}

	public static bool IsAtlasLoaded(string bundleName)
	{
		return loadedAtlases.ContainsKey(bundleName);
	}

	/// <summary>
	/// Loads the named sprites of the bundle into the cache (all of them when names is null or
	/// empty), then calls onLoaded.
	/// </summary>
	public static void LoadAtlas(string bundleName, string[] names, Action onLoaded)
	{
		BundleManager.GetAssetBundleAsync(bundleName, delegate
		{
			BundleManager.Instance.StartCoroutine(BundleManager.Instance.SpritesFromAssetAsync(bundleName, names, onLoaded));
		});
	}

	/// <summary>
	/// The sprite from the cache, else loaded from the bundle at once and cached.
	/// </summary>
	public static Sprite GetSpriteFromAsset(string atlasName, string spriteName, string bundleName)
	{
		if (spriteNamesInAtlases.ContainsKey(bundleName) && spriteNamesInAtlases[bundleName].ContainsKey(spriteName))
		{
			return loadedAtlases[bundleName][spriteNamesInAtlases[bundleName][spriteName]];
		}
		Sprite sprite = BundleManager.GetAssetBundle(bundleName).LoadAsset<Sprite>(spriteName);
		if (sprite != null)
		{
			if (!IsAtlasLoaded(bundleName))
			{
				loadedAtlases[bundleName] = new List<Sprite>();
				spriteNamesInAtlases[bundleName] = new Dictionary<string, int>();
			}
			spriteNamesInAtlases[bundleName][spriteName] = loadedAtlases[bundleName].Count;
			loadedAtlases[bundleName].Add(sprite);
		}
		return sprite;
	}

	/// <summary>
	/// Hands the sprite to onLoaded once its bundle is loaded.
	/// </summary>
	public static void GetSpriteFromAsset(string bundleName, string atlasName, string spriteName, Action<Sprite> onLoaded)
	{
		BundleManager.GetAssetBundleAsync(bundleName, delegate
		{
			onLoaded(GetSpriteFromAsset(atlasName, spriteName, bundleName));
		});
	}

	public static Vector2 GetSpriteSize(string atlasName, string spriteName, string bundleName)
	{
		Sprite sprite = GetSpriteFromAsset(atlasName, spriteName, bundleName);
		return new Vector2(sprite.rect.width, sprite.rect.height);
	}

	/// <summary>
	/// A material that draws the colour sprite with the alpha sprite as its transparency.
	/// </summary>
	public static Material SetSeparateMaterial(Sprite rgbSprite, Sprite alphaSprite, bool isUI)
	{
		Material material = new Material(Shader.Find(isUI ? "UI/SeparateAlpha" : "Sprites/SeparateAlpha"));
		material.mainTexture = rgbSprite.texture;
		material.SetTexture("_AlphaTex", alphaSprite.texture);
		return material;
	}

	/// <summary>
	/// Drops the bundle's sprites from the cache.
	/// </summary>
	public static void RemoveAsset(string bundleName)
	{
		loadedAtlases.Remove(bundleName);
		spriteNamesInAtlases.Remove(bundleName);
		atlasLoadedToFull.Remove(bundleName);
	}
}
