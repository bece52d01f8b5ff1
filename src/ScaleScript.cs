using UnityEngine;

/// <summary>
/// Pulses its object's scale: the scale it had when first initialized, times a factor that goes
/// between minScale and maxScale, one way in 1/speed seconds.
/// </summary>
public class ScaleScript : MonoBehaviour
{
	public enum ScaleType
	{
		/// <summary>
		/// From minScale up to maxScale, back down, and again.
		/// </summary>
		PinPong
	}

	private ScaleType scaleType = ScaleType.PinPong;
	private float speed = 0f;
	private float maxScale = 1f;
	private float minScale = 1f;
	private float factor = 1f;
	private float direction = 1f;
	private Vector3 baseScale = Vector3.one;
	private bool isBaseScaleTaken = false;

	/// <summary>
	/// Starts the pulse from minScale; called again, it starts over with the new values.
	/// </summary>
	public void Initialize(float speed, float maxScale, float minScale, ScaleType scaleType)
	{
		if (!isBaseScaleTaken)
		{
			baseScale = transform.localScale;
			isBaseScaleTaken = true;
		}
		this.speed = speed;
		this.maxScale = maxScale;
		this.minScale = minScale;
		this.scaleType = scaleType;
		factor = minScale;
		direction = 1f;
		transform.localScale = baseScale * factor;
	}

	private void Update()
	{
		if (speed <= 0f || maxScale <= minScale)
		{
			return;
		}
		factor += direction * (maxScale - minScale) * speed * Time.deltaTime;
		if (scaleType == ScaleType.PinPong)
		{
			if (factor >= maxScale)
			{
				factor = maxScale;
				direction = -1f;
			}
			else if (factor <= minScale)
			{
				factor = minScale;
				direction = 1f;
			}
		}
		transform.localScale = baseScale * factor;
	}
}
