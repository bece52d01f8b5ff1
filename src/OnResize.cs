using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Watches the screen size; when it changes, the aspect is measured again, the shown layers lay
/// themselves out again, and the tracked objects are placed again.
/// </summary>
public static class OnResize
{
	private static int lastWidth = 0;
	private static int lastHeight = 0;

	private static Dictionary<Transform, Action<Transform>> trackedObjects = new Dictionary<Transform, Action<Transform>>();

	public static void CheckScreenSize()
	{
		if (Screen.width == lastWidth && Screen.height == lastHeight)
		{
			return;
		}
		lastWidth = Screen.width;
		lastHeight = Screen.height;
		MetaMenu.instance.RecalcAspectRatioK();
		BaseLayer.ResizeDisplayed();
		foreach (KeyValuePair<Transform, Action<Transform>> tracked in new List<KeyValuePair<Transform, Action<Transform>>>(trackedObjects))
		{
			if (tracked.Key == null)
			{
				trackedObjects.Remove(tracked.Key);
			}
			else
			{
				tracked.Value(tracked.Key);
			}
		}
	}

	/// <summary>
	/// Places the object now and again on every resize, until it is destroyed.
	/// </summary>
	public static void AddTrackedObject(Transform objectTransform, Action<Transform> place)
	{
		trackedObjects[objectTransform] = place;
		place(objectTransform);
	}
}
