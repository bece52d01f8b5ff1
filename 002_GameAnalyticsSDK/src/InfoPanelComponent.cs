/*
 * Shows a timed text banner. ShowBottomPanel fades both panel halves and the text in over 0.25 s,
 * then schedules HideBottomPanel after showTime, which fades everything out over 0.3 s and
 * deactivates the object. Three TimerUnit handles track the fade-in, the pending hide and the
 * fade-out, so a new call can cancel or extend whichever stage is running.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPanelComponent : MonoBehaviour
{
	public RectTransform mainTransform;

	public Image bottomPanelLeftPart;

	public Image bottomPanelRightPart;

	public Text infoText;

	private TimerUnit hideInfoPanelTimer;

	private TimerUnit bottomPanelTimer;

	private TimerUnit fadeOutTimer;

	/// <summary>
	/// True from the start of a fade-in until a fade-out finishes or is interrupted.
	/// </summary>
	private bool isBottomPanelShowed;

	private void Awake()
	{
		isBottomPanelShowed = false;
		gameObject.SetActive(false);
	}

	public void ShowBottomPanel(RectTransform orientTransform, string text, float showTime = 1.5f)
	{
		if (orientTransform != null)
		{
			mainTransform.position = new Vector3(mainTransform.position.x, orientTransform.position.y, mainTransform.position.z);
		}
		// A call during fade-out cancels it, and the branch below then restarts the fade-in from
		// zero alpha.
		if (fadeOutTimer != null)
		{
			Timer.Stop(ref fadeOutTimer);
			isBottomPanelShowed = false;
		}
		if (bottomPanelTimer == null && !isBottomPanelShowed)
		{
			if (hideInfoPanelTimer != null)
			{
				Timer.Stop(ref hideInfoPanelTimer);
			}
			gameObject.SetActive(true);
			isBottomPanelShowed = true;
			infoText.text = text;
			Color color = infoText.color;
			color.a = 0f;
			infoText.color = color;
			bottomPanelLeftPart.color = new Color(1f, 1f, 1f, 0f);
			bottomPanelRightPart.color = new Color(1f, 1f, 1f, 0f);
			bottomPanelTimer = Timer.Add(0.25f, delegate(float animationTime)
			{
				// These null checks skip work once the panel's images are destroyed, since
				// destroyed Unity objects compare equal to null.
				if (bottomPanelLeftPart != null)
				{
					float alpha = Mathf.Lerp(0f, 1f, animationTime);
					bottomPanelLeftPart.color = new Color(1f, 1f, 1f, alpha);
					bottomPanelRightPart.color = new Color(1f, 1f, 1f, alpha);
					infoText.color = new Color(1f, 0f, 0f, animationTime);
				}
			}, delegate
			{
				if (bottomPanelLeftPart != null)
				{
					bottomPanelTimer = null;
					hideInfoPanelTimer = Timer.Add(showTime, HideBottomPanel);
				}
			});
		}
		else if (isBottomPanelShowed)
		{
			if (hideInfoPanelTimer != null)
			{
				Timer.Stop(ref hideInfoPanelTimer);
			}
			if (bottomPanelTimer == null)
			{
				hideInfoPanelTimer = Timer.Add(showTime, HideBottomPanel);
			}
			infoText.text = text;
		}
	}

	public void HideBottomPanel()
	{
		if (bottomPanelLeftPart == null)
		{
			return;
		}
		if (bottomPanelTimer != null)
		{
			Timer.Stop(ref bottomPanelTimer);
		}
		if (hideInfoPanelTimer != null)
		{
			Timer.Stop(ref hideInfoPanelTimer);
		}
		hideInfoPanelTimer = null;
		fadeOutTimer = Timer.Add(0.3f, delegate(float animationTime)
		{
			if (bottomPanelLeftPart != null)
			{
				float alpha = Mathf.Lerp(1f, 0f, animationTime);
				bottomPanelLeftPart.color = new Color(1f, 1f, 1f, alpha);
				bottomPanelRightPart.color = new Color(1f, 1f, 1f, alpha);
				infoText.color = new Color(1f, 0f, 0f, 1f - animationTime);
			}
		}, delegate
		{
			isBottomPanelShowed = false;
			fadeOutTimer = null;
			if (bottomPanelLeftPart != null)
			{
				gameObject.SetActive(false);
				bottomPanelTimer = null;
			}
		});
	}
}
