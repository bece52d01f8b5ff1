using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Frame-driven timers and animations. A start time below zero waits that long before the
/// animation begins; onUpdate gets the share of the time that has passed, ending with 1.
/// </summary>
public class Timer : MonoBehaviour
{
	private static Timer instance;
	private static List<TimerUnit> units = new List<TimerUnit>();

	public static TimerUnit Add(float time, Action onFinish)
	{
		return Add(0f, time, null, onFinish);
	}

	public static TimerUnit Add(float time, Action<float> onUpdate, Action onFinish = null)
	{
		return Add(0f, time, onUpdate, onFinish);
	}

	public static TimerUnit Add(float startTime, float time, Action<float> onUpdate, Action onFinish = null)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("Timer");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<Timer>();
		}
		TimerUnit unit = new TimerUnit();
		unit.elapsed = startTime;
		unit.time = time;
		unit.onUpdate = onUpdate;
		unit.onFinish = onFinish;
		units.Add(unit);
		return unit;
	}

	public static void Stop(ref TimerUnit unit)
	{
		if (unit != null)
		{
			units.Remove(unit);
			unit = null;
		}
	}

	public static bool IsRunning(TimerUnit unit)
	{
		return units.Contains(unit);
	}

	private void Update()
	{
		// A copy, because callbacks add and stop timers while the list is walked.
		TimerUnit[] current = units.ToArray();
		for (int i = 0; i < current.Length; i++)
		{
			TimerUnit unit = current[i];
			if (!units.Contains(unit))
			{
				continue;
			}
			unit.elapsed += Time.deltaTime;
			if (unit.elapsed < 0f)
			{
				continue;
			}
			bool finished = unit.elapsed >= unit.time;
			if (unit.onUpdate != null)
			{
				unit.onUpdate(finished ? 1f : unit.elapsed / unit.time);
			}
			if (finished && units.Remove(unit) && unit.onFinish != null)
			{
				unit.onFinish();
			}
		}
	}
}
