using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game objects (prefabs) taken from the asset bundles and kept in memory per bundle, by name, as
/// BundleSprite keeps sprites.
/// </summary>
public class BundleObjects
{
	public static Dictionary<string, Dictionary<string, GameObject>> bundleObjectsInMemory = new Dictionary<string, Dictionary<string, GameObject>>();

	/// <summary>
	/// Loads the bundle and every game object in it in the background, then calls onLoaded.
	/// </summary>
	public static void LoadObjects(string bundleName, Action onLoaded)
	{
		BundleManager.GetAssetBundleAsync(bundleName, delegate
		{
			BundleManager.Instance.StartCoroutine(LoadObjectsAsync(bundleName, onLoaded));
		});
	}

	private static IEnumerator LoadObjectsAsync(string bundleName, Action onLoaded)
	{
		// Frozen across the yields so the idle timer cannot unload the bundle mid-load.
		BundleManager.FreezeAssetBundle(bundleName);
		AssetBundle bundle = BundleManager.GetAssetBundle(bundleName);
		Dictionary<string, GameObject> objects = ObjectsOf(bundleName);
		string[] assetNames = bundle.GetAllAssetNames();
		for (int i = 0; i < assetNames.Length; i++)
		{
			AssetBundleRequest request = bundle.LoadAssetAsync<GameObject>(assetNames[i]);
			yield return request;
			GameObject loaded = request.asset as GameObject;
			// Assets that are not game objects (textures, materials) are skipped.
			if (loaded != null)
			{
				// "assets/moovie/animation.prefab" is kept as "animation".
				objects[System.IO.Path.GetFileNameWithoutExtension(assetNames[i])] = loaded;
			}
		}
		BundleManager.UnFreezeAssetBundle(bundleName);
		if (onLoaded != null)
		{
			onLoaded();
		}
	}

	/// <summary>
	/// The object from memory, else loaded from its bundle at once and kept.
	/// </summary>
	public static GameObject GetObject(string bundleName, string objectName)
	{
		Dictionary<string, GameObject> objects = ObjectsOf(bundleName);
		GameObject result;
		if (!objects.TryGetValue(objectName, out result) || result == null)
		{
			result = BundleManager.GetAssetBundle(bundleName).LoadAsset<GameObject>(objectName);
			objects[objectName] = result;
		}
		return result;
	}

	private static Dictionary<string, GameObject> ObjectsOf(string bundleName)
	{
		Dictionary<string, GameObject> objects;
		if (!bundleObjectsInMemory.TryGetValue(bundleName, out objects))
		{
			objects = new Dictionary<string, GameObject>();
			bundleObjectsInMemory[bundleName] = objects;
		}
		return objects;
	}
}
