using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Social profile photos loaded so far, by address, so each photo is downloaded once per run.
/// </summary>
public class AvatarsCache
{
	private const string DEFAULT_MATERIAL = "Materials/DefaultAvatar";

	private static Material _defaultMaterial;
	private static Dictionary<string, Texture2D> photos = new Dictionary<string, Texture2D>();
	/// <summary>
	/// Callers waiting for a photo that is still downloading.
	/// </summary>
	private static Dictionary<string, List<Action<Texture2D>>> waiting = new Dictionary<string, List<Action<Texture2D>>>();

	/// <summary>
	/// The picture shown for a profile without a photo.
	/// </summary>
	public static Material defaultMaterial
	{
		get
		{
			if (_defaultMaterial == null)
			{
				_defaultMaterial = Resources.Load<Material>(DEFAULT_MATERIAL);
			}
			return _defaultMaterial;
		}
	}

	public static Texture2D defaultTexture
	{
		get { return defaultMaterial.mainTexture as Texture2D; }
	}

	public static void GetPhoto(string url, Action<Texture2D> onLoaded)
	{
		Texture2D photo;
		if (photos.TryGetValue(url, out photo))
		{
			onLoaded(photo);
			return;
		}
		if (waiting.ContainsKey(url))
		{
			waiting[url].Add(onLoaded);
			return;
		}
		waiting.Add(url, new List<Action<Texture2D>> { onLoaded });
		BaseComponentClass.instanceForCoroutine.StartCoroutine(LoadPhoto(url));
	}

	private static IEnumerator LoadPhoto(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		// A failed download is not cached, so the next request tries again.
		Texture2D photo = defaultTexture;
		if (string.IsNullOrEmpty(www.error))
		{
			photo = www.texture;
			photos[url] = photo;
		}
		List<Action<Texture2D>> callbacks = waiting[url];
		waiting.Remove(url);
		for (int i = 0; i < callbacks.Count; i++)
		{
			callbacks[i](photo);
		}
	}
}
