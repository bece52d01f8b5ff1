using UnityEngine;

/// <summary>
/// Marks a renderer of the map whose lightmap settings MapLightmapSaver keeps, under the name set
/// here.
/// </summary>
public class LightmapMarker : MonoBehaviour
{
	public string lighmapMarker;
}
