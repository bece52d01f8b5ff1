using UnityEngine;

/// <summary>
/// An on/off switch: its knob sits at the left end of the switch when off and at the right end
/// when on. SetValue puts it there at once, SlideToValue slides it there.
/// </summary>
public class SlideButton : MonoBehaviour
{
	public RectTransform knob;

	private const float slideTime = 0.2f;

	private bool value = false;
	private float knobPosition = 0f;
	private TimerUnit slideTimer;

	public void SetValue(bool newValue)
	{
		Timer.Stop(ref slideTimer);
		value = newValue;
		PlaceKnob(newValue ? 1f : 0f);
	}

	public void SlideToValue(bool newValue)
	{
		if (newValue == value)
		{
			return;
		}
		value = newValue;
		Timer.Stop(ref slideTimer);
		float from = knobPosition;
		float to = newValue ? 1f : 0f;
		slideTimer = Timer.Add(slideTime, delegate (float animationTime)
		{
			if (this != null)
			{
				PlaceKnob(Mathf.Lerp(from, to, animationTime));
			}
		}, delegate
		{
			slideTimer = null;
		});
	}

	/// <summary>
	/// 0 is the left end of the switch, 1 the right end; the knob's own edge meets the end.
	/// </summary>
	private void PlaceKnob(float position)
	{
		knobPosition = position;
		knob.anchorMin = new Vector2(position, knob.anchorMin.y);
		knob.anchorMax = new Vector2(position, knob.anchorMax.y);
		knob.pivot = new Vector2(position, knob.pivot.y);
		knob.anchoredPosition = new Vector2(0f, knob.anchoredPosition.y);
	}
}
