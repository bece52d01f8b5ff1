using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A live countdown in the Text beside it: every frame it asks time_getter for the seconds left
/// and shows them as "mm:ss", or "h:mm:ss" from an hour up.
/// </summary>
public class AnimatedTimer : MonoBehaviour
{
	public Func<int> time_getter;

	private int shown_seconds = -1;

	private void Update()
	{
		if (time_getter == null)
		{
			return;
		}
		int seconds = Mathf.Max(0, time_getter());
		// The text is written only when the second changes.
		if (seconds != shown_seconds)
		{
			shown_seconds = seconds;
			GetComponent<Text>().text = FormatTime(seconds);
		}
	}

	private static string FormatTime(int seconds)
	{
		int hours = seconds / 3600;
		string minutesAndSeconds = (seconds / 60 % 60).ToString("00") + ":" + (seconds % 60).ToString("00");
		return hours > 0 ? hours.ToString() + ":" + minutesAndSeconds : minutesAndSeconds;
	}
}
