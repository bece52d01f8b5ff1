using System;

/// <summary>
/// One running timer of Timer: waits, calls onUpdate with the share of its time that has passed
/// (0 to 1), and onFinish once at the end.
/// </summary>
public class TimerUnit
{
	public float elapsed;
	public float time;
	public Action<float> onUpdate;
	public Action onFinish;

	/// <summary>
	/// Whether the timer still runs: neither finished nor stopped.
	/// </summary>
	public bool is_active
	{
		get { return Timer.IsRunning(this); }
	}

	public void Stop()
	{
		TimerUnit unit = this;
		Timer.Stop(ref unit);
	}
}
