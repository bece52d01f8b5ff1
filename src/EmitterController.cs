using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bursts of stars (fireworks): Emit throws count stars from a point in random directions of the
/// screen plane at up to speed units a second; they fall, shrink and are gone after lifetime
/// seconds.
/// </summary>
public class EmitterController : MonoBehaviour
{
	private class Star
	{
		public Vector3 position;
		public Vector3 velocity;
		public float startSize;
		public float size;
		public float age;
		public float lifetime;
	}

	private const float gravity = 2f;

	private List<Star> stars = new List<Star>();

	public void Emit(Vector3 position, int count, float speed, float size, float lifetime)
	{
		for (int i = 0; i < count; i++)
		{
			float angle = Random.Range(0f, 2f * Mathf.PI);
			// Between half and full speed, so the burst is not a ring.
			float starSpeed = speed * Random.Range(0.5f, 1f);
			Star star = new Star();
			star.position = position;
			star.velocity = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * starSpeed;
			star.startSize = size;
			star.size = size;
			star.lifetime = lifetime;
			stars.Add(star);
		}
	}

	private void Update()
	{
		float dt = Time.deltaTime;
		for (int i = stars.Count - 1; i >= 0; i--)
		{
			Star star = stars[i];
			star.age += dt;
			if (star.age >= star.lifetime)
			{
				stars.RemoveAt(i);
				continue;
			}
			star.velocity.y -= gravity * dt;
			star.position += star.velocity * dt;
			star.size = star.startSize * (1f - star.age / star.lifetime);
		}
	}
}
