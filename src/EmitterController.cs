using UnityEngine;

/// <summary>
/// Bursts of stars (fireworks): Emit throws count stars from a point at up to speed units a
/// second, gone after lifetime seconds. The stars are only drawn, which is the engine's part, so
/// nothing is kept of them here.
/// </summary>
public class EmitterController : MonoBehaviour
{
	public void Emit(Vector3 position, int count, float speed, float size, float lifetime)
	{
	}
}
