using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up strip aligned to a given element's height. It fades in, stays for showTime seconds, then
/// fades out.
/// </summary>
public class InfoPanelComponent : MonoBehaviour
{
	public RectTransform mainTransform;

	public Image bottomPanelLeftPart;

	public Image bottomPanelRightPart;

	public Text infoText;

	private TimerUnit hideInfoPanelTimer;

	private TimerUnit bottomPanelTimer;

	private TimerUnit fadeOutTimer;

	private bool isBottomPanelShowed;

	private void Awake()
	{
		isBottomPanelShowed = false;
		((Component)this).gameObject.SetActive(false);
	}

	public void ShowBottomPanel(RectTransform orientTransform, string text, float showTime = 1.5f)
	{
		if ((Object)orientTransform != (Object)null)
		{
			((Transform)mainTransform).position = new Vector3(((Transform)mainTransform).position.x, ((Transform)orientTransform).position.y, ((Transform)mainTransform).position.z);
		}
		if (fadeOutTimer != null)
		{
			Timer.Stop(ref fadeOutTimer);
			isBottomPanelShowed = false;
		}
		// Fresh show: fade in over 0.25 s, and only after that schedule the hide.
		if (bottomPanelTimer == null && !isBottomPanelShowed)
		{
			if (hideInfoPanelTimer != null)
			{
				Timer.Stop(ref hideInfoPanelTimer);
			}
			((Component)this).gameObject.SetActive(true);
			isBottomPanelShowed = true;
			((Text)infoText).text = text;
			Color color = ((Graphic)infoText).color;
			color.a = 0f;
			((Graphic)infoText).color = color;
			((Graphic)bottomPanelLeftPart).color = new Color(1f, 1f, 1f, 0f);
			((Graphic)bottomPanelRightPart).color = new Color(1f, 1f, 1f, 0f);
			bottomPanelTimer = Timer.Add(0.25f, delegate(float animationTime)
			{
				// These checks skip work when a callback fires after the panel's images were
				// destroyed.
				if ((Object)bottomPanelLeftPart != (Object)null)
				{
					float num = Mathf.Lerp(0f, 1f, animationTime);
					((Graphic)bottomPanelLeftPart).color = new Color(1f, 1f, 1f, num);
					((Graphic)bottomPanelRightPart).color = new Color(1f, 1f, 1f, num);
					((Graphic)infoText).color = new Color(1f, 0f, 0f, animationTime);
				}
			}, delegate
			{
				if ((Object)bottomPanelLeftPart != (Object)null)
				{
					bottomPanelTimer = null;
					hideInfoPanelTimer = Timer.Add(showTime, HideBottomPanel);
				}
			});
		}
		else if (isBottomPanelShowed)
		{
			// Already showing: replace the text and restart the hide countdown. While still fading
			// in, the end of the fade-in schedules it instead.
			if (hideInfoPanelTimer != null)
			{
				Timer.Stop(ref hideInfoPanelTimer);
			}
			if (bottomPanelTimer == null)
			{
				hideInfoPanelTimer = Timer.Add(showTime, HideBottomPanel);
			}
			((Text)infoText).text = text;
		}
	}

	public void HideBottomPanel()
	{
		if (!((Object)bottomPanelLeftPart != (Object)null))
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
		// The fade-out takes 0.3 s, and the panel counts as shown until it ends.
		fadeOutTimer = Timer.Add(0.3f, delegate(float animationTime)
		{
			if ((Object)bottomPanelLeftPart != (Object)null)
			{
				float num = Mathf.Lerp(1f, 0f, animationTime);
				((Graphic)bottomPanelLeftPart).color = new Color(1f, 1f, 1f, num);
				((Graphic)bottomPanelRightPart).color = new Color(1f, 1f, 1f, num);
				((Graphic)infoText).color = new Color(1f, 0f, 0f, 1f - animationTime);
			}
		}, delegate
		{
			isBottomPanelShowed = false;
			fadeOutTimer = null;
			if ((Object)bottomPanelLeftPart != (Object)null)
			{
				((Component)this).gameObject.SetActive(false);
				bottomPanelTimer = null;
			}
		});
	}
}
