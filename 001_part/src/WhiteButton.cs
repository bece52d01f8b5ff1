/*
 * Extends the UI Button with its own state styling. On each selection-state change it computes a
 * tint, a text color and a background color, then moves the text, extra texts, background and
 * extra backgrounds toward them through Timer callbacks. Awake records the inspector background
 * and text colors, which later serve as the base for each state's look. The button type decides
 * whether the normal background is transparent or one of two fixed colors, and Pressed swaps the
 * text to invertColor. A static playSound hook runs on every click, and setting isNeedManageColor
 * to false leaves all colors untouched.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WhiteButton : Button
{
	public enum ButtonTypes
	{
		Eligible,
		Ineligible,
		OldStyle,
		NewType,
		Default,
		Blue,
		Green,
		BrownType,
		Red,
		Yellow
	}

	public Image backgroundImage;

	public Text buttonText;

	public Text[] additionalText;

	public Image[] additionalBackground;

	public ImageLoader[] additionalInvertImages;

	/// <summary>
	/// OldStyle keeps the inspector background; Eligible and Ineligible use the static colors
	/// below.
	/// </summary>
	public WhiteButton.ButtonTypes buttonType = WhiteButton.ButtonTypes.OldStyle;

	/// <summary>
	/// When false, DoStateTransition changes no colors at all.
	/// </summary>
	public bool isNeedManageColor = true;

	/// <summary>
	/// True drives buttonText and every additionalText with one timer over colors.fadeDuration;
	/// false uses separate 0.1 s timers and also recolors additionalInvertImages.
	/// </summary>
	public bool is_hard_color;

	/// <summary>
	/// The running text fade; it is stopped before a new one starts so two fades don't compete over
	/// the same color.
	/// </summary>
	private TimerUnit timer_text_color;

	public static Color32 eligibleColor = new Color32(0, 204, 13, 255);

	public static Color32 inEligibleColor = new Color32(0, 234, 255, 255);

	public Image gradient;

	private Text textShadow;

	/// <summary>
	/// Shared by all buttons and invoked on each click if assigned.
	/// </summary>
	public static Action playSound;

	/// <summary>
	/// Extra graphics that cross-fade over 0.15 s to the tint of each handled state.
	/// </summary>
	public Image[] targetGraphics;

	/// <summary>
	/// One timer per additionalText entry, at the same index.
	/// </summary>
	private TimerUnit[] additionalTimers;

	/// <summary>
	/// Text color used while pressed and in states not handled explicitly.
	/// </summary>
	public Color invertColor = Color.black;

	/// <summary>
	/// Background color captured in Awake; its RGB is reused with alpha 0 for a transparent normal
	/// background, or with alpha 1 when an OldStyle button is pressed.
	/// </summary>
	private Color awakeColor = Color.black;

	/// <summary>
	/// Base text color, multiplied by the state tint.
	/// </summary>
	private Color defaultTextColor = Color.white;

	public bool isOldStyle
	{
		get
		{
			return this.buttonType == WhiteButton.ButtonTypes.OldStyle;
		}
	}

	private void Awake()
	{
		if (this.backgroundImage != null)
		{
			// Captured before SetColoredBackground below can overwrite the background color.
			this.awakeColor = this.backgroundImage.color;
			if (this.buttonText != null)
			{
				this.defaultTextColor = this.buttonText.color;
			}
			else
			{
				this.defaultTextColor = Color.white;
			}
		}
		base.onClick.AddListener(delegate
		{
			// The hook is read at click time, so it can be assigned after buttons have awoken.
			if (WhiteButton.playSound != null)
			{
				WhiteButton.playSound();
			}
		});
		if (!this.isOldStyle)
		{
			this.SetColoredBackground();
		}
		base.Awake();
	}

	private void Start()
	{
		// Applies the Normal look instantly so the button does not start with a visible fade.
		this.DoStateTransition(Selectable.SelectionState.Normal, true);
	}

	public void CreateGradient()
	{
		if (this.backgroundImage != null)
		{
			// A copy of the background, placed right after it in sibling order so it draws on top,
			// serves as a shadow overlay whose alpha follows the state.
			this.gradient = UnityEngine.Object.Instantiate<Image>(this.backgroundImage);
			this.gradient.gameObject.name = "Gradient";
			this.gradient.transform.SetParent(this.backgroundImage.transform.parent, false);
			this.gradient.transform.SetSiblingIndex(this.backgroundImage.transform.GetSiblingIndex() + 1);
			this.gradient.sprite = Resources.Load<Sprite>("Images/bg/shadow_down2x");
			this.SetGradientAlpha(0.627451f);
		}
	}

	private void Update()
	{
		if (this.textShadow != null)
		{
			this.textShadow.fontSize = this.buttonText.fontSize;
			this.textShadow.text = this.buttonText.text;
		}
	}

	public void SetColoredType(WhiteButton.ButtonTypes _type)
	{
		if (this.buttonType != _type)
		{
			this.buttonType = _type;
			this.SetColoredBackground();
		}
	}

	/// <summary>
	/// Sets the button's own Image and its text to white, then applies type-specific background
	/// colors and a 4-unit inset. It expects gradient to be assigned whenever backgroundImage is.
	/// </summary>
	public void SetColoredBackground()
	{
		if (this.backgroundImage != null)
		{
			Image component = base.GetComponent<Image>();
			component.color = Color.white;
			if (this.buttonText != null)
			{
				this.buttonText.color = Color.white;
			}
			if (this.buttonType == WhiteButton.ButtonTypes.Ineligible)
			{
				this.backgroundImage.color = WhiteButton.inEligibleColor;
			}
			else if (this.buttonType == WhiteButton.ButtonTypes.Eligible)
			{
				this.backgroundImage.color = WhiteButton.eligibleColor;
			}
			// Any other type keeps its current background color.
			this.backgroundImage.GetComponent<RectTransform>().offsetMax = new Vector2(-4f, -4f);
			this.backgroundImage.GetComponent<RectTransform>().offsetMin = new Vector2(4f, 4f);
			this.gradient.GetComponent<RectTransform>().offsetMax = new Vector2(-4f, -4f);
			this.gradient.GetComponent<RectTransform>().offsetMin = new Vector2(4f, 4f);
		}
		else
		{
			Debug.LogWarning(base.gameObject.name + " button Background image is NULL!");
		}
	}

	private void CreateTextShadow()
	{
		this.textShadow = UnityEngine.Object.Instantiate<Text>(this.buttonText);
		this.textShadow.transform.SetParent(base.transform, false);
		this.textShadow.transform.SetSiblingIndex(this.buttonText.transform.GetSiblingIndex());
		this.textShadow.transform.localPosition = this.buttonText.transform.localPosition + new Vector3(3f, -2f, 0f);
		this.textShadow.color = Color.black;
		this.textShadow.fontSize = this.buttonText.fontSize;
		this.textShadow.text = this.buttonText.text;
	}

	public void SetDefaultTextStyle(Color newColor, Color newInvertColor, FontStyle style = FontStyle.Normal)
	{
		// Text fades are stopped first so a running timer can't overwrite the new color
		// afterwards.
		if (this.additionalTimers != null)
		{
			for (int i = 0; i < this.additionalTimers.Length; i++)
			{
				Timer.Stop(ref this.additionalTimers[i]);
			}
		}
		this.additionalTimers = null;
		if (this.timer_text_color != null)
		{
			Timer.Stop(ref this.timer_text_color);
			this.additionalTimers = null;
		}
		this.defaultTextColor = newColor;
		if (this.buttonText != null)
		{
			this.buttonText.fontStyle = style;
			this.buttonText.color = this.defaultTextColor;
		}
		if (this.additionalText != null)
		{
			for (int j = 0; j < this.additionalText.Length; j++)
			{
				this.additionalText[j].color = this.defaultTextColor;
				this.additionalText[j].fontStyle = style;
			}
		}
		// Takes effect at the next Pressed transition.
		this.invertColor = newInvertColor;
	}

	private Color GetNormalBackgroundColor()
	{
		if (this.buttonType == WhiteButton.ButtonTypes.Eligible)
		{
			return WhiteButton.eligibleColor;
		}
		if (this.buttonType == WhiteButton.ButtonTypes.Ineligible)
		{
			return WhiteButton.inEligibleColor;
		}
		// Eligible and Ineligible keep fixed colors; any other type gets the Awake color with
		// alpha 0, which is a transparent background.
		return new Color(this.awakeColor.r, this.awakeColor.g, this.awakeColor.b, 0f);
	}

	protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
	{
		Color color;
		// Text alpha is forced to 1 before tinting, and the background defaults to the transparent
		// Awake color.
		Color color2 = new Color(this.defaultTextColor.r, this.defaultTextColor.g, this.defaultTextColor.b, 1f);
		Color color3 = new Color(this.awakeColor.r, this.awakeColor.g, this.awakeColor.b, 0f);
		switch (state)
		{
		case Selectable.SelectionState.Normal:
			if (this.targetGraphics != null && this.isNeedManageColor)
			{
				for (int i = 0; i < this.targetGraphics.Length; i++)
				{
					if (this.targetGraphics[i] != null)
					{
						this.targetGraphics[i].CrossFadeColor(base.colors.normalColor, 0.15f, false, false);
					}
				}
			}
			color = base.colors.normalColor;
			// The product is per component: white text under a 0.8 grey tint becomes 0.8 grey.
			color2 = base.colors.normalColor * color2;
			this.SetGradientAlpha(0.627451f);
			color3 = this.GetNormalBackgroundColor();
			break;
		case Selectable.SelectionState.Highlighted:
			if (this.targetGraphics != null && this.isNeedManageColor)
			{
				for (int j = 0; j < this.targetGraphics.Length; j++)
				{
					if (this.targetGraphics[j] != null)
					{
						this.targetGraphics[j].CrossFadeColor(base.colors.highlightedColor, 0.15f, false, false);
					}
				}
			}
			color = base.colors.highlightedColor;
			color2 = base.colors.highlightedColor * color2;
			this.SetGradientAlpha(0.627451f);
			color3 = this.GetNormalBackgroundColor();
			break;
		case Selectable.SelectionState.Pressed:
			if (this.targetGraphics != null && this.isNeedManageColor)
			{
				for (int k = 0; k < this.targetGraphics.Length; k++)
				{
					if (this.targetGraphics[k] != null)
					{
						this.targetGraphics[k].CrossFadeColor(base.colors.pressedColor, 0.15f, false, false);
					}
				}
			}
			color = base.colors.pressedColor;
			// Pressed inverts the look: the text takes invertColor, the gradient is hidden and the
			// background becomes opaque.
			color2 = this.invertColor;
			this.SetGradientAlpha(0f);
			if (this.buttonType == WhiteButton.ButtonTypes.OldStyle)
			{
				color3 = new Color(this.awakeColor.r, this.awakeColor.g, this.awakeColor.b, 1f);
			}
			else
			{
				color3 = Color.white;
			}
			break;
		case Selectable.SelectionState.Disabled:
			if (this.targetGraphics != null && this.isNeedManageColor)
			{
				for (int l = 0; l < this.targetGraphics.Length; l++)
				{
					if (this.targetGraphics[l] != null)
					{
						this.targetGraphics[l].CrossFadeColor(base.colors.disabledColor, 0.15f, false, false);
					}
				}
			}
			color = base.colors.disabledColor;
			color2 = base.colors.disabledColor * color2;
			// The gradient alpha is left as it was.
			color3 = this.GetNormalBackgroundColor();
			break;
		default:
			// Any other state uses invertColor for both tint and text.
			color = this.invertColor;
			color2 = this.invertColor;
			color3 = this.GetNormalBackgroundColor();
			break;
		}
		if (base.gameObject.activeInHierarchy && this.isNeedManageColor)
		{
			Selectable.Transition transition = base.transition;
			if (transition != Selectable.Transition.None)
			{
				// Only ColorTint transitions are styled; any other transition except None returns
				// with nothing changed.
				if (transition != Selectable.Transition.ColorTint)
				{
					return;
				}
				if (this.isNeedManageColor)
				{
					this.ColorTween(color * base.colors.colorMultiplier, instant);
					this.TextColorTween(color2 * base.colors.colorMultiplier, instant);
					// The background color is not multiplied by colorMultiplier, unlike the tint
					// and text colors.
					this.BackgroundColorTween(color3, instant);
				}
				else
				{
					this.ColorTween(color * base.colors.colorMultiplier, false);
					this.TextColorTween(color2 * base.colors.colorMultiplier, false);
					this.BackgroundColorTween(color3, false);
				}
			}
		}
	}

	private void ColorTween(Color targetColor, bool instant)
	{
		if (this.targetGraphic == null)
		{
			return;
		}
	}

	/// <summary>
	/// Instant calls set the colors directly; otherwise the fade starts from the current background
	/// color and runs for colors.fadeDuration. Outside play mode only the main background is set.
	/// </summary>
	private void BackgroundColorTween(Color newColor, bool instant)
	{
		if (this.backgroundImage != null)
		{
			if (Application.isPlaying)
			{
				if (instant)
				{
					if (this.backgroundImage != null)
					{
						this.backgroundImage.color = newColor;
					}
					if (this.additionalBackground != null && this.additionalBackground.Length > 0)
					{
						for (int i = 0; i < this.additionalBackground.Length; i++)
						{
							if (this.additionalBackground[i] != null)
							{
								this.additionalBackground[i].color = newColor;
							}
						}
					}
				}
				else
				{
					Color startColor = this.backgroundImage.color;
					Timer.Add(base.colors.fadeDuration, delegate(float animationTime)
					{
						// Color32.Lerp rounds each channel to 8 bits.
						Color32 color = Color32.Lerp(startColor, newColor, animationTime);
						if (this.backgroundImage != null)
						{
							this.backgroundImage.color = color;
						}
						if (this.additionalBackground != null && this.additionalBackground.Length > 0)
						{
							for (int j = 0; j < this.additionalBackground.Length; j++)
							{
								if (this.additionalBackground[j] != null)
								{
									this.additionalBackground[j].color = color;
								}
							}
						}
					}, null);
				}
			}
			else
			{
				this.backgroundImage.color = newColor;
			}
		}
	}

	private void TextColorTween(Color targetColor, bool instant)
	{
		if (this.is_hard_color)
		{
			// Cancels the running fade so the new one starts from the color currently shown.
			Timer.Stop(ref this.timer_text_color);
			// This mode reads buttonText without a check, so it must be set.
			Color start_color = this.buttonText.color;
			this.timer_text_color = Timer.Add(base.colors.fadeDuration, delegate(float animationTime)
			{
				Color color = Color.Lerp(start_color, targetColor, animationTime);
				if (this.buttonText != null)
				{
					this.buttonText.color = color;
				}
				if (this.additionalText != null)
				{
					for (int i = 0; i < this.additionalText.Length; i++)
					{
						if (this.additionalText[i] != null)
						{
							this.additionalText[i].color = color;
						}
					}
				}
			}, null);
		}
		else
		{
			if (this.buttonText != null)
			{
				Timer.Stop(ref this.timer_text_color);
				Color start_color = this.buttonText.color;
				this.timer_text_color = Timer.Add(0.1f, delegate(float animationTime)
				{
					Color color = Color.Lerp(start_color, targetColor, animationTime);
					if (this.buttonText != null)
					{
						this.buttonText.color = color;
					}
				}, null);
			}
			if (this.additionalText != null)
			{
				if (this.additionalTimers != null)
				{
					for (int i = 0; i < this.additionalTimers.Length; i++)
					{
						Timer.Stop(ref this.additionalTimers[i]);
					}
				}
				// The timer array is rebuilt on each call to match additionalText's length; null
				// text entries leave a null timer.
				this.additionalTimers = new TimerUnit[this.additionalText.Length];
				for (int j = 0; j < this.additionalText.Length; j++)
				{
					if (this.additionalText[j] != null)
					{
						Color start_color = this.additionalText[j].color;
						// A copy of j so that each closure keeps its own index.
						int index = j;
						this.additionalTimers[j] = Timer.Add(0.1f, delegate(float animationTime)
						{
							Color color = Color.Lerp(start_color, targetColor, animationTime);
							if (this.additionalText[index] != null)
							{
								this.additionalText[index].color = color;
							}
						}, null);
					}
				}
			}
			if (this.additionalInvertImages != null)
			{
				for (int k = 0; k < this.additionalInvertImages.Length; k++)
				{
					if (this.additionalInvertImages[k] != null)
					{
						// These images take the target color at once, without a fade.
						this.additionalInvertImages[k].SetImageColor(targetColor);
					}
				}
			}
		}
	}

	private void SetGradientAlpha(float alpha = 0.7f)
	{
		if (this.gradient != null)
		{
			// Only alpha changes; the gradient's RGB is kept.
			this.gradient.color = new Color(this.gradient.color.r, this.gradient.color.g, this.gradient.color.b, alpha);
		}
	}
}
