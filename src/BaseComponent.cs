using UnityEngine;

/// <summary>
/// A part of a layer, loaded from its own prefab (see BaseLayer.LoadComponent). Resize lays it out
/// again for the current screen.
/// </summary>
public class BaseComponent : MonoBehaviour
{
	public virtual void Resize()
	{
	}
}
