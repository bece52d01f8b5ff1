/*
 * Drives a countdown widget: SetSeconds writes the time as mm:ss and spreads the remaining
 * fraction of max_time over four quarter-circle images, and Update swings an optional label with a
 * fading oscillation for 2.5 seconds after ResetSwingTimer.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleTimerComponent : BaseComponent
{
	public Image[] white_circle;
	public int max_time = 1;
	public Text timer_text;
	public Button timer_button;
	private int last_seconds = 0;
	public RectTransform tr_label = null;
	
	private const float tm0_swing_delay = 2.5f;
	private float tm_swing = 0f;
	private const float high_angle = 65f;
	
	public void SetSeconds(int new_seconds)
	{
		// Repeated values are skipped, so a first call with 0 changes nothing while last_seconds
		// starts at 0; negative values are stored but leave the display as it was.
		if (last_seconds != new_seconds)
		{
			last_seconds = new_seconds;
			if (last_seconds >= 0)
			{
				int min = last_seconds / 60;
				int sec = last_seconds % 60;
				timer_text.text = min.ToString("00") + ":" + sec.ToString("00");
				float original_progress = (float)last_seconds / (float)max_time;
				// Quarter i covers progress i*0.25 to (i+1)*0.25 and is drawn on image 3-i; e.g.
				// 90 of 120 seconds gives 0.75, so images 3, 2 and 1 are full and image 0 is
				// hidden.
				for (int i = 0; i < 4; i++)
				{
					float from = (float)i * 0.25f;
					if (original_progress > from)
					{
						white_circle[3 - i].gameObject.SetActive(true);
						white_circle[3 - i].fillAmount = Mathf.Clamp01((original_progress - from) / 0.25f);
					}
					else
					{
						white_circle[3 - i].gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	public void ResetSwingTimer()
	{
		tm_swing = 0f;
		// Calling Update here applies the first frame of the swing at once.
		Update();
	}
	
	private void Update()
	{
		if (tr_label != null && tm_swing < tm0_swing_delay)
		{
			tm_swing += Time.deltaTime;
			// a falls from 1 to 0, so cos(4πa) makes two full swings while the amplitude 65*a²
			// shrinks to zero and the label ends upright.
			float a = Mathf.Clamp01(1f - tm_swing / tm0_swing_delay);
			float angle = Mathf.Cos(a * 4f * Mathf.PI);
			tr_label.localEulerAngles = new Vector3(0f, 0f, angle * high_angle * a * a);
		}
	}
}
