/*
 * Animates a dialog's opening and closing. ShowContent grows the content panel to contentHeight,
 * scales the borders in and darkens the fader, then fades content renderers in; HideContent runs
 * the same two stages in reverse. Each pair of stages is chained through Timer callbacks, and
 * hiding_timer and showing_timer mark a running animation so the calls can interrupt each other.
 * During an animation button colour transitions are switched off and the originals are held in
 * pendingButtons and pendingTransitions until the last stage restores them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class DialogComponent : BaseComponent
{
	public Image image_fader;
	public Image topBorder;				// top board for title
	public Image bottomBorder;				// bottom board for buttons
	public Image contentMainPart;
	public RectTransform topBorderRect;
	
	public RectTransform bottomBorderRect;
	public RectTransform contentPanelRect;
	public RectTransform contentRect;
	
	/// <summary>
	/// Panel height reached at the end of showing and started from when hiding.
	/// </summary>
	public float contentHeight = 400f;
	
	public UnityEvent onBackPressedEvent;

	public Button button_close;
	
	private CanvasRenderer[] trackedRenderers = null;
	/// <summary>
	/// Starting alpha of each tracked renderer after the first, so originalAlpha[k] belongs to
	/// trackedRenderers[k+1].
	/// </summary>
	public float[] originalAlpha;

	public bool is_showed = false;
	public bool is_hiding { get { return (hiding_timer != null); } }
	public bool is_showing { get { return (showing_timer != null); } }
	
	private TimerUnit hiding_timer = null;
	private TimerUnit showing_timer = null;
	/// <summary>
	/// Buttons and transitions captured by an animation that has not finished; a later show or hide
	/// reuses them so the transitions restored at the end are the real ones, not the None set by
	/// the interrupted animation.
	/// </summary>
	private Button[] pendingButtons = null;
	private Selectable.Transition[] pendingTransitions = null;

	/// <summary>
	/// Must be true for the back key to fire onBackPressedEvent.
	/// </summary>
	public bool is_bg_exit_enabled = false;
	
	public void OnBackPressed()
	{
		if (onBackPressedEvent != null && is_bg_exit_enabled)
		{
			onBackPressedEvent.Invoke();
		}
	}
	
	public void HideContent(Action onHideFinished = null)
	{
		// A second hide while hiding is ignored; a running show is stopped and the hide takes
		// over.
		if (hiding_timer != null) { return; }
		if (showing_timer != null) { Timer.Stop(ref showing_timer); }
		
		// WhiteButton colour handling is paused so it does not fight the fades.
		WhiteButton[] buttonsScript = GetComponentsInChildren<WhiteButton>();
		for (int i = 0; i < buttonsScript.Length; i++)
		{
			buttonsScript[i].isNeedManageColor = false;
		}
		
		Button[] simpleButtonsScript = GetComponentsInChildren<Button>(true);
		Selectable.Transition[] oldTransitionState = new Selectable.Transition[simpleButtonsScript.Length];
		// Every button, inactive ones included, has its transition saved and set to None for the
		// animation.
		for (int i = 0; i < simpleButtonsScript.Length; i++)
		{
			oldTransitionState[i] = simpleButtonsScript[i].transition;
			simpleButtonsScript[i].transition = Selectable.Transition.None;
		}
		
		// If an earlier animation was cut off, its saved list replaces the one just taken, because
		// the current transitions are already None.
		if (pendingButtons != null)
		{
			simpleButtonsScript = pendingButtons;
			oldTransitionState = pendingTransitions;
		}
		pendingButtons = simpleButtonsScript;
		pendingTransitions = oldTransitionState;
		if (button_close != null)
		{
			// The close button's normal colour turns transparent at once so it vanishes before the
			// fade.
			ColorBlock cb = button_close.colors;
			cb.normalColor = new Color(1f, 1f, 1f, 0f);
			button_close.colors = cb;
		}
		
		// Stage one fades content alpha from 1 to 0 over 0.15 s; stage two then collapses the
		// panel and borders and clears the fader from 120/255 alpha over 0.25 s.
		hiding_timer = Timer.Add(0.15f, (animationTime3) =>
		{
			SetAlphaForContent(Mathf.Lerp(1f, 0f, animationTime3));
		},
		() =>
		{
			hiding_timer = Timer.Add(0.25f, (animationTime) =>
			{
				contentPanelRect.sizeDelta = new Vector2(0f, Mathf.Lerp(contentHeight, 0f, animationTime));
				if (topBorderRect != null)
				{
					topBorderRect.localScale = new Vector3(1f, Mathf.Lerp(1f, 0f, animationTime), 1f);
					bottomBorderRect.localScale = new Vector3(1f, Mathf.Lerp(1f, 0f, animationTime), 1f);
				}
				image_fader.color = new Color(0f, 0f, 0f, (1 - animationTime) * 120f/255f);
			},
			() =>
			{
				for (int i = 0; i < buttonsScript.Length; i++)
				{
					// Null checks cover buttons destroyed during the animation.
					if (buttonsScript[i] != null)
					{
						buttonsScript[i].isNeedManageColor = true;
					}
				}
				
				for (int i = 0; i < simpleButtonsScript.Length; i++)
				{
					if (simpleButtonsScript[i] != null)
					{
						simpleButtonsScript[i].transition = oldTransitionState[i];
					}
				}
				
				pendingButtons = null;
				pendingTransitions = null;
				hiding_timer = null;
				is_showed = false;
				if (onHideFinished != null) { onHideFinished(); }
			});
		});
	}
	
	public void ShowContent(Action onShowFinished = null)
	{
		// Showing always starts from a collapsed, transparent state, whatever was on screen
		// before.
		SetDialogAlpha();
		image_fader.color = new Color(0f, 0f, 0f, 0f);
		if (topBorderRect != null)
		{
			topBorderRect.localScale = new Vector3(1f, 0f, 1f);
			bottomBorderRect.localScale = new Vector3(1f, 0f, 1f);
		}

		SetAlphaForContent(0f);
		
		float timer1 = 0.25f;
		float timer2 = 0.15f;
		// Interrupting a hide makes both show stages take 0.01 s, jumping almost straight to the
		// open state.
		if (hiding_timer != null)
		{
			Timer.Stop(ref hiding_timer);
			timer1 = 0.01f;
			timer2 = 0.01f;
		}
		
		WhiteButton[] buttonsScript = GetComponentsInChildren<WhiteButton>();
		for (int i = 0; i < buttonsScript.Length; i++)
		{
			buttonsScript[i].isNeedManageColor = false;
		}
		
		Button[] simpleButtonsScript = GetComponentsInChildren<Button>(true);
		Selectable.Transition[] oldTransitionState = new Selectable.Transition[simpleButtonsScript.Length];
		for (int i = 0; i < simpleButtonsScript.Length; i++)
		{
			oldTransitionState[i] = simpleButtonsScript[i].transition;
			simpleButtonsScript[i].transition = Selectable.Transition.None;
		}
		
		if (pendingButtons != null)
		{
			simpleButtonsScript = pendingButtons;
			oldTransitionState = pendingTransitions;
		}
		pendingButtons = simpleButtonsScript;
		pendingTransitions = oldTransitionState;
		showing_timer = Timer.Add(timer1, (animationTime) =>
		{
			contentPanelRect.sizeDelta = new Vector2(0f, Mathf.Lerp(0f, contentHeight, animationTime));
			if (topBorderRect != null)
			{
				topBorderRect.localScale = new Vector3(1f, Mathf.Lerp(0f, 1f, animationTime), 1f);
				bottomBorderRect.localScale = new Vector3(1f, Mathf.Lerp(0f, 1f, animationTime), 1f);
			}
			image_fader.color = new Color(0f, 0f, 0f, (animationTime * 120f)/255f);
		}, () =>
			{
				showing_timer = Timer.Add(timer2, (animationTime3) =>
				{
					SetAlphaForContent(Mathf.Lerp(0f, 1f, animationTime3));
				},
				() =>
				{
					if (button_close != null)
					{
						ColorBlock cb = button_close.colors;
						cb.normalColor = Color.white;
						button_close.colors = cb;
					}
					
					for (int i = 0; i < buttonsScript.Length; i++)
					{
						buttonsScript[i].isNeedManageColor = true;
					}
					
					for (int i = 0; i < simpleButtonsScript.Length; i++)
					{
						if (simpleButtonsScript[i] != null)
						{
							simpleButtonsScript[i].transition = oldTransitionState[i];
						}
					}
					
					pendingButtons = null;
					pendingTransitions = null;
					showing_timer = null;
					is_showed = true;
					if (onShowFinished != null) { onShowFinished(); }
				});
			});
	}

	public void SetAlphaForContent(float alphaValue)
	{
		// Renderers are collected on first use; if any cached renderer has been destroyed, the
		// cache is rebuilt.
		if (trackedRenderers == null || trackedRenderers.Length == 0)
		{
			GetTrackedRenderers();
		}
		else
		{
			for (int i = 0; i < trackedRenderers.Length; i++)
			{
				if (trackedRenderers[i] == null)
				{
					ResetTrackedRenderers();
				}
			}
		}
		if (trackedRenderers != null)
		{
			// Index 0 is skipped: GetComponentsInChildren lists contentRect's own renderer first,
			// and contentRect carries the main image, so that image keeps its alpha.
			for (int i = 1; i < trackedRenderers.Length; i++)
			{
				trackedRenderers[i].SetAlpha(alphaValue * originalAlpha[i-1]);
			}
		}
	}

	/// <summary>
	/// Create stored list of prefab renderers
	/// </summary>
	public void GetTrackedRenderers()
	{
		if (trackedRenderers != null && trackedRenderers.Length > 0) {return;}
		trackedRenderers = contentRect.GetComponentsInChildren<CanvasRenderer>(true);
		// Only renderers from index 1 are recorded, so the alpha array is one shorter than the
		// renderer array.
		originalAlpha = new float[trackedRenderers.Length - 1];
		for (int i = 1; i < trackedRenderers.Length; i++)
		{
			originalAlpha[i-1] = trackedRenderers[i].GetAlpha();
		}
	}

	/// <summary>
	/// Reset destroyed renderers
	/// </summary>
	public void ResetTrackedRenderers()
	{
		if (trackedRenderers != null)
		{
			for (int i = 1; i < trackedRenderers.Length; i++)
			{
				if (trackedRenderers[i] != null)
				{
					// Surviving renderers get their original alpha back before the cache is
					// dropped, so the rebuilt snapshot records full values rather than mid-fade
					// ones.
					trackedRenderers[i].SetAlpha(originalAlpha[i-1]);
				}
			}
			trackedRenderers = null;
		}
		GetTrackedRenderers();
	}
	
	/// <summary>
	/// Applied to the main image and both borders, and only when the main image exists.
	/// </summary>
	public void SetDialogAlpha(float alpha = 0.85f)
	{
		if (contentMainPart != null)
		{
			Color cl = new Color(1f, 1f, 1f, alpha);
			contentMainPart.color = cl;
			if (bottomBorder != null) { bottomBorder.color = cl; }
			if (topBorder != null) { topBorder.color = cl; }
		}
	}
	
	void Awake()
	{
		// The panel starts collapsed so the first ShowContent grows it from zero.
		contentPanelRect.sizeDelta = new Vector2(0f, 0f);
		
		// The images are read from the rect objects here, replacing whatever was assigned in the
		// inspector.
		contentMainPart = contentRect.GetComponent<Image>();
		if (topBorderRect != null)
		{
			topBorder = topBorderRect.GetComponent<Image>();
			bottomBorder = bottomBorderRect.GetComponent<Image>();
		}
	}
}
