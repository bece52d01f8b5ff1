using UnityEngine;

/// <summary>
/// An asset bundle in memory, or one still loading, with the callbacks waiting for it.
/// </summary>
public class BundleData
{
	public AssetBundle loadedBundle;
	public bool isLoaded;

	/// <summary>
	/// Seconds of idle time left before BundleManager unloads the bundle.
	/// </summary>
	public float timeToUnload;

	/// <summary>
	/// While above zero the bundle is not unloaded.
	/// </summary>
	public int freezeCount;

	public event OnFinishLoad finishLoadEvent;

	/// <summary>
	/// Calls the waiting callbacks once, then forgets them.
	/// </summary>
	public void RaiseEvent()
	{
		OnFinishLoad callbacks = finishLoadEvent;
		finishLoadEvent = null;
		if (callbacks != null)
		{
			callbacks();
		}
	}
}
