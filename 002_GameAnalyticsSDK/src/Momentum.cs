/*
 * Tracks drag velocity for inertia. Push shifts recent values into a fixed-size history, Keep
 * averages them into iner_val when the drag ends, and Decay moves iner_val toward zero. SetCount
 * must run first to size the history.
 */
using UnityEngine;

public class Momentum
{
	public float iner_val = 0.0f;
	private float max_keeped = 0.04f;
	private int vcnt = 0;
	private float[] vels = new float[0];
	public bool is_dragged = false;
	public bool is_moved = false;

	public void SetCount(int _depth)
	{
		vcnt = _depth;
		vels = new float[_depth];
		Reset();
	}

	public void Reset()
	{
		for(int i = 0; i < vcnt; ++i)
			vels[i] = 0.0f;

		iner_val = 0.0f;
		is_dragged = false;
		is_moved = false;
	}

	public void Push(float value)
	{
		for(int i = vcnt-1; i > 0; --i)
			vels[i] = vels[i-1];

		vels[0] = value;
		is_dragged = true;
		is_moved = true;
	}

	public void Keep()
	{
		float sum = 0.0f;
		for(int i = 0; i < vcnt; ++i)
			sum += vels[i];
		
		iner_val = sum / vcnt;
		is_dragged = false;
	}

	public void Decay(float dt)
	{
		// Beyond max_keeped, the value first drops by 10%, and every call subtracts 0.1*dt toward
		// zero. Once it crosses zero, Reset clears everything.
		float k = 0.1f * dt;

		if(iner_val > 0.0f)
		{
			if(iner_val > max_keeped)
				iner_val *= 0.9f;

			iner_val -= k;
			if(iner_val <= 0.0f)
				Reset();
		}
		else
		{
			if(iner_val < -max_keeped)
				iner_val *= 0.9f;

			iner_val += k;
			if(iner_val >= 0.0f)
				Reset();
		}
	}

	public float GetInertiaWithDecay()
	{
		if(is_dragged)
			Keep();

		// The value is returned before this frame's decay is applied.
		float val = iner_val;
		Decay(Time.deltaTime);
		return val;
	}
}
