/*
 * Drives a looping tutorial hand pointer on a UI image as a small step machine. Each Start method
 * sets the step selector (animationTypeDelegate), resets animationState and timer, and calls the
 * selector once so it installs step 0. Update then waits delayBetweenAnimation and feeds
 * currentAnimation a 0–1 progress over animationTime seconds. When a step finishes, Update
 * increments animationState and calls the selector, which installs the next step or wraps the
 * cycle. Nothing animates until the attached ImageLoader reports loaded, and the Start methods
 * return this so calls can be chained.
 */
using UnityEngine;

public class GuideHandComponent : MonoBehaviour
{
	/// <summary>
	/// Receives step progress from 0 to 1, as computed in Update.
	/// </summary>
	public delegate void AnimationDelegate(float animationTime);

	[SerializeField]
	private UnityEngine.UI.Image image;

	/// <summary>
	/// When set, the auto-load callback in Awake starts the click loop as soon as the image has
	/// been shown.
	/// </summary>
	public bool isNeedStartClickAfterLoad;

	public bool isNeedAutoLoad = true;

	public bool isNeedReactOnEnable = true;

	private Transform handTransform;

	private bool isInitialized;

	private float timer;

	private float animationTime = 0.2f;

	private float delayBetweenAnimation;

	/// <summary>
	/// Index of the current step; Update increments it and the selector maps it to delay, duration
	/// and step function, treating any index past its last case as the end of a cycle.
	/// </summary>
	private int animationState;

	private bool isOnceClick;

	/// <summary>
	/// The step function Update drives; null pauses Update, which is how HidingAnimation ends the
	/// sequence.
	/// </summary>
	private GuideHandComponent.AnimationDelegate currentAnimation;

	/// <summary>
	/// Optional extra callback that MoveHand forwards the same progress to during the swipe's move
	/// step.
	/// </summary>
	private GuideHandComponent.AnimationDelegate swipeAnimation;

	/// <summary>
	/// Selector called after each finished step to install the next one.
	/// </summary>
	private ResultAction animationTypeDelegate;

	private ResultAction endAnimationDelegate;

	private ResultAction clickAnimationDelegate;

	private ImageLoader loader;

	private Vector3 startMovePosition = new Vector3(0f, 0f, 0f);

	private Vector3 endMovePosition = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Alpha captured when hiding starts, so the fade begins from the current opacity rather than
	/// from full.
	/// </summary>
	private float startAlpha = 1f;

	/// <summary>
	/// False when no ImageLoader is attached, in which case Update never advances any animation.
	/// </summary>
	private bool isLoaded
	{
		get
		{
			if (loader != null)
			{
				return loader.isLoaded;
			}
			return false;
		}
	}

	private void Awake()
	{
		handTransform = transform;
		loader = GetComponent<ImageLoader>();
		// Without a loader or with auto-load off, the image is left as is and no click loop starts
		// here.
		if (loader == null || !isNeedAutoLoad)
		{
			return;
		}
		// The hand stays fully transparent until the loader's ShowImage callback makes it opaque.
		loader.SetImageColor(new Color(1f, 1f, 1f, 0f));
		loader.SetSpriteAlpha(0f);
		loader.ShowImage(delegate
		{
			loader.SetImageColor(new Color(1f, 1f, 1f, 1f));
			if (isNeedStartClickAfterLoad)
			{
				StartUsualClickAnimation();
			}
		});
	}

	public GuideHandComponent StartUsualClickAnimation(bool isOnce = false, ResultAction onEndAnimationDelegate = null, ResultAction onClickAnimationDelegate = null)
	{
		isOnceClick = isOnce;
		isInitialized = true;
		animationState = 0;
		gameObject.SetActive(true);
		timer = 0f;
		animationTypeDelegate = ClickAnimation;
		endAnimationDelegate = onEndAnimationDelegate;
		clickAnimationDelegate = onClickAnimationDelegate;
		// Calling the selector now installs step 0, the fade-in, before the next Update.
		ClickAnimation();
		return this;
	}

	public GuideHandComponent StartSwipeAnimation(Vector3 startPosition, Vector3 endPosition, GuideHandComponent.AnimationDelegate animationDelegate = null, ResultAction onEndAnimationDelegate = null)
	{
		isOnceClick = false;
		isInitialized = true;
		animationState = 0;
		gameObject.SetActive(true);
		timer = 0f;
		startMovePosition = startPosition;
		endMovePosition = endPosition;
		animationTypeDelegate = SwipeAnimation;
		swipeAnimation = animationDelegate;
		endAnimationDelegate = onEndAnimationDelegate;
		SwipeAnimation();
		return this;
	}

	public GuideHandComponent StartHideClickAnimation(bool isOnce = false, ResultAction onEndAnimationDelegate = null, ResultAction onClickAnimationDelegate = null)
	{
		isOnceClick = isOnce;
		isInitialized = true;
		animationState = 0;
		gameObject.SetActive(true);
		timer = 0f;
		animationTypeDelegate = ClickWithHideAnimation;
		endAnimationDelegate = onEndAnimationDelegate;
		clickAnimationDelegate = onClickAnimationDelegate;
		ClickWithHideAnimation();
		return this;
	}

	/// <summary>
	/// Unlike the other Start methods, nextAnimation is not called here: current runs first as
	/// given, and nextAnimation is called after each step with the incremented animationState to
	/// choose what follows. isOnceClick and swipeAnimation keep their previous values.
	/// </summary>
	public GuideHandComponent StartCustomAnimation(float delay, float time, GuideHandComponent.AnimationDelegate current, ResultAction nextAnimation)
	{
		isInitialized = true;
		animationState = 0;
		gameObject.SetActive(true);
		timer = 0f;
		delayBetweenAnimation = delay;
		animationTime = time;
		currentAnimation = current;
		animationTypeDelegate = nextAnimation;
		return this;
	}

	/// <summary>
	/// The parameter is used directly as alpha, so ShowHand(0) hides the hand and the default of 1
	/// shows it fully.
	/// </summary>
	public void ShowHand(float animationTime = 1f)
	{
		if (isLoaded)
		{
			image.color = new Color(1f, 1f, 1f, animationTime);
		}
	}

	public void HideHand(float animationTime = 1f)
	{
		if (isLoaded)
		{
			image.color = new Color(1f, 1f, 1f, 1f - animationTime);
		}
	}

	public void DecreaseHand(float animationTime)
	{
		// Progress 0 gives scale 1 and progress 1 gives 0.9, a press; IncreaseHand reverses it.
		float scale = Mathf.Lerp(1f, 0.9f, animationTime);
		handTransform.localScale = Vector3.one * scale;
	}

	public void IncreaseHand(float animationTime)
	{
		float scale = Mathf.Lerp(0.9f, 1f, animationTime);
		handTransform.localScale = Vector3.one * scale;
	}

	private void HideHandRelativeCurrentAlpha(float animationTime)
	{
		// Fades linearly from startAlpha to zero: with startAlpha 0.6, progress 0 passes 0.4 to
		// HideHand (alpha 0.6) and progress 1 passes 1 (alpha 0).
		HideHand(1f - startAlpha + startAlpha * animationTime);
	}

	private void MoveHand(float animationTime)
	{
		((RectTransform)handTransform).anchoredPosition = Vector3.Lerp(startMovePosition, endMovePosition, animationTime);
		if (swipeAnimation != null)
		{
			swipeAnimation(animationTime);
		}
	}

	/// <summary>
	/// Cycle: show after 0.5 s, wait 0.5 s and shrink, then grow back while firing the click
	/// callback.
	/// </summary>
	private void ClickAnimation()
	{
		if (animationState == 0)
		{
			delayBetweenAnimation = 0.5f;
			animationTime = 0.5f;
			currentAnimation = ShowHand;
			return;
		}
		if (animationState == 1)
		{
			delayBetweenAnimation = 0.5f;
			animationTime = 0.2f;
			currentAnimation = DecreaseHand;
			return;
		}
		if (animationState == 2)
		{
			delayBetweenAnimation = 0f;
			animationTime = 0.2f;
			currentAnimation = IncreaseHand;
			clickAnimationDelegate?.Invoke();
			return;
		}
		if (endAnimationDelegate != null)
		{
			endAnimationDelegate();
		}
		// Restarting at 1 rather than 0 repeats only the press without fading in again; the
		// recursive call installs the shrink step.
		animationState = 1;
		if (!isOnceClick)
		{
			ClickAnimation();
		}
		else
		{
			// StartHidingAnimation is called with no argument, so it clears endAnimationDelegate,
			// which has already run above.
			StartHidingAnimation();
		}
	}

	/// <summary>
	/// Same steps as ClickAnimation plus a 0.5 s fade-out at step 3, so each repeat fades back in
	/// from step 0.
	/// </summary>
	private void ClickWithHideAnimation()
	{
		if (animationState == 0)
		{
			delayBetweenAnimation = 0.5f;
			animationTime = 0.5f;
			currentAnimation = ShowHand;
			return;
		}
		if (animationState == 1)
		{
			delayBetweenAnimation = 0.5f;
			animationTime = 0.2f;
			currentAnimation = DecreaseHand;
			return;
		}
		if (animationState == 2)
		{
			delayBetweenAnimation = 0f;
			animationTime = 0.2f;
			currentAnimation = IncreaseHand;
			clickAnimationDelegate?.Invoke();
			return;
		}
		if (animationState == 3)
		{
			delayBetweenAnimation = 0f;
			animationTime = 0.5f;
			currentAnimation = HideHand;
			return;
		}
		if (endAnimationDelegate != null)
		{
			endAnimationDelegate();
		}
		animationState = 0;
		if (!isOnceClick)
		{
			// ClickAnimation at state 0 installs the same fade-in step; later steps still go
			// through ClickWithHideAnimation because animationTypeDelegate is unchanged.
			ClickAnimation();
		}
		else
		{
			StartHidingAnimation();
		}
	}

	/// <summary>
	/// Cycle: place at the start point, show, press, move to the end point over 0.5 s, release,
	/// fade out; then repeat from the start, or destroy the object when isOnceClick is set.
	/// </summary>
	private void SwipeAnimation()
	{
		if (animationState == 0)
		{
			if (handTransform != null)
			{
				((RectTransform)handTransform).anchoredPosition = startMovePosition;
			}
			delayBetweenAnimation = 0.4f;
			animationTime = 0.5f;
			currentAnimation = ShowHand;
		}
		else if (animationState == 1)
		{
			delayBetweenAnimation = 0.2f;
			animationTime = 0.2f;
			currentAnimation = DecreaseHand;
		}
		else if (animationState == 2)
		{
			delayBetweenAnimation = 0f;
			animationTime = 0.5f;
			currentAnimation = MoveHand;
		}
		else if (animationState == 3)
		{
			delayBetweenAnimation = 0f;
			animationTime = 0.2f;
			currentAnimation = IncreaseHand;
		}
		else if (animationState == 4)
		{
			delayBetweenAnimation = 0f;
			animationTime = 0.5f;
			currentAnimation = HideHand;
		}
		else
		{
			animationState = 0;
			if (endAnimationDelegate != null)
			{
				endAnimationDelegate();
			}
			if (!isOnceClick)
			{
				SwipeAnimation();
			}
			else
			{
				Object.Destroy(gameObject);
			}
		}
	}

	public void StartHidingAnimation(ResultAction onEndAnimationDelegate = null)
	{
		gameObject.SetActive(true);
		if (image != null)
		{
			// Without an image, startAlpha keeps its last value, initially 1.
			startAlpha = image.color.a;
		}
		animationTypeDelegate = HidingAnimation;
		timer = 0f;
		animationState = 0;
		endAnimationDelegate = onEndAnimationDelegate;
		HidingAnimation();
	}

	private void HidingAnimation()
	{
		if (animationState == 0)
		{
			delayBetweenAnimation = 0f;
			animationTime = 0.25f;
			currentAnimation = HideHandRelativeCurrentAlpha;
			return;
		}
		// Clearing currentAnimation stops Update from driving any step before the object is
		// deactivated.
		currentAnimation = null;
		if (endAnimationDelegate != null)
		{
			endAnimationDelegate();
		}
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (isInitialized && isLoaded && currentAnimation != null)
		{
			// Step finished: the selector runs with the incremented state and installs the next
			// step or ends the cycle.
			if (!(timer < animationTime))
			{
				timer = 0f;
				currentAnimation = null;
				animationState++;
				animationTypeDelegate();
			}
			else if (delayBetweenAnimation <= 0f)
			{
				timer += Time.deltaTime;
				// Clamping makes the last progress passed exactly 1, e.g. timer 0.53 with
				// animationTime 0.5 becomes 0.5, giving 1.0.
				if (timer > animationTime)
				{
					timer = animationTime;
				}
				currentAnimation(timer / animationTime);
			}
			else
			{
				delayBetweenAnimation -= Time.deltaTime;
			}
		}
	}

	private void OnEnable()
	{
		// Resets the hand to transparent whenever the object is re-enabled, if the image is
		// loaded.
		if (isNeedReactOnEnable)
		{
			ShowHand(0f);
		}
	}
}
