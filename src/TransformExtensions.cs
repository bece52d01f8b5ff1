using UnityEngine;

/// <summary>
/// Shortcuts on the engine's Transform.
/// </summary>
public static class TransformExtensions
{
	/// <summary>
	/// The transform as the RectTransform that a UI object has.
	/// </summary>
	public static RectTransform rectTransform(this Transform transform)
	{
		return transform.GetComponent<RectTransform>();
	}
}
