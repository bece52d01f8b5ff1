/*
 * Builds a horizontal UI progress bar out of generated child objects and moves its fill to match a
 * 0..1 value. CreateBar must run first: it sizes the bar, creates the background, colored fill,
 * gradient overlay, border and label, and stores the fill, overlay and text references that
 * SetProgressValue and SetBarText need. SetProgressValue resizes the fill and overlay and, for
 * Download, Quest and Glory bars, moves an optional effector marker to the fill edge.
 * SetProgressValueWithAnimation and the AnimateProgressValue coroutine drive it step by step,
 * passing currentValue and newValue so that the effector shows only while the value is moving.
 */
using UnityEngine;
using System.Collections;
 
public class ProgressBar : MonoBehaviour {

    public ProgressBarType progressBarType;
    /// <summary>
    /// grey background alpha
    /// </summary>
    public float backgroundAlpha = 0.7f;
    /// <summary>
    /// Current progress value.
    /// </summary>
    public float currentProgressValue;
    /// <summary>
    /// parent_transform
    /// </summary>
    public RectTransform parentTransform;
    /// <summary>
    /// green_progress
    /// </summary>
    public RectTransform coloredTiledTransform;
    /// <summary>
    /// hover_green_progress
    /// </summary>
    public RectTransform hoverTiledTransform;
    /// <summary>
    /// text_ object
    /// </summary>
    public UnityEngine.UI.Text barTextComponent;
    /// <summary>
    /// Optional marker placed at the fill edge; only Download, Quest and Glory bars move or hide
    /// it.
    /// </summary>
    public RectTransform effector_transform;
    /// <summary>
    /// Progress value from the previous SetProgressValue call; the effector is positioned from it,
    /// so the marker trails the fill by one update.
    /// </summary>
    private float tempProgressValue;

    /// <summary>
    /// Creates the bar.
    /// </summary>
    /// <param name="width">Width.</param>
    /// <param name="height">Height.</param>
    public void CreateBar(float width = 200f, float height = 38f) {
        // The width passed here becomes sizeDelta.x, which SetProgressValue later reads as the
        // full bar width.
        parentTransform = this.gameObject.GetComponent<RectTransform>();
        parentTransform.sizeDelta = new Vector2(width, height);


        GameObject greyBackground = new GameObject("GrayBackground");
        UnityEngine.UI.Image backgroundImageComponent = greyBackground.AddComponent<UnityEngine.UI.Image>();
        backgroundImageComponent.sprite = (Sprite)Resources.Load<Sprite>("Images/bg/button_border_thin");
        backgroundImageComponent.color = new Color(0f, 0f, 0f, backgroundAlpha);
        SetStretchedProperties(greyBackground.GetComponent<RectTransform>());
        // Children are added in the order background, fill, overlay, border, text. In UGUI later
        // siblings draw on top, so the border and label stay above the fill.
        greyBackground.transform.SetParent(this.gameObject.transform, false);


        GameObject Tiled_colored_part = new GameObject("TiledColoredPart");
        UnityEngine.UI.Image coloredImageComponent = Tiled_colored_part.AddComponent<UnityEngine.UI.Image>();
        coloredImageComponent.color = new Color(0f, 1f, 0f);
        coloredTiledTransform = Tiled_colored_part.GetComponent<RectTransform>();
        coloredTiledTransform.anchorMin = new Vector2(0f, 0f);
        coloredTiledTransform.anchorMax = new Vector2(1f, 1f);
        coloredTiledTransform.sizeDelta = new Vector2(0f, 0f);
        // The anchors stretch across the bar and the pivot sits on the left edge, so a negative
        // sizeDelta.x pulls in only the right edge; SetProgressValue relies on this.
        coloredTiledTransform.pivot = new Vector2(0, 0.5f);
        coloredTiledTransform.SetParent(this.gameObject.transform, false);


        GameObject Tiled_hover_part = new GameObject("TiledHoverPart");
        UnityEngine.UI.Image hoverImageComponent = Tiled_hover_part.AddComponent<UnityEngine.UI.Image>();
        hoverImageComponent.sprite = (Sprite)Resources.Load<Sprite>("Interface/Textures/UI/progress_bar_gradient_1");
        hoverTiledTransform = Tiled_hover_part.GetComponent<RectTransform>();
        hoverTiledTransform.anchorMin = new Vector2(0f, 0f);
        hoverTiledTransform.anchorMax = new Vector2(1f, 1f);
        hoverTiledTransform.sizeDelta = new Vector2(0f, -6f);
        hoverTiledTransform.pivot = new Vector2(0, 0.5f);
        hoverTiledTransform.SetParent(this.gameObject.transform, false);


        GameObject borderFg = new GameObject("Border");
        UnityEngine.UI.Image borderImageComponent = borderFg.AddComponent<UnityEngine.UI.Image>();
        borderImageComponent.sprite = Resources.Load<Sprite>("Images/bg/button_border_thin");
        borderImageComponent.type = UnityEngine.UI.Image.Type.Sliced;
        // With fillCenter false, only the sliced frame of the sprite is drawn over the fill.
        borderImageComponent.fillCenter = false;
        SetStretchedProperties(borderFg.GetComponent<RectTransform>());
        borderFg.transform.SetParent(this.gameObject.transform, false);

        GameObject textGo = new GameObject("TextObject");
        barTextComponent = textGo.AddComponent<UnityEngine.UI.Text>();
        barTextComponent.text = "0%";
        barTextComponent.alignment = TextAnchor.MiddleCenter;
        barTextComponent.font = Resources.Load<Font>("Fonts/NotoSans-Regular");
        barTextComponent.color = Color.white;
        barTextComponent.fontSize = 25;
        SetStretchedProperties(textGo.GetComponent<RectTransform>());
        textGo.transform.SetParent(this.gameObject.transform, false);


        //Set progess bar
        currentProgressValue = 0f;
        // The bar starts empty: the fill collapses to zero width while the label reads "0%".
        SetProgressValue(currentProgressValue);
    }

    /// <summary>
    /// Sets the stretched properties.
    /// </summary>
    /// <param name="rectTransform">Rect transform.</param>
    private void SetStretchedProperties(RectTransform rectTransform) {
        rectTransform.anchorMax = new Vector2(1f, 1f);
        rectTransform.anchorMin = new Vector2(0f, 0f);
        rectTransform.sizeDelta = new Vector2(0f, 0f);
    }

    /// <summary>
    /// Sets the smooth show hide effect.
    /// </summary>
    /// <param name="visibility">If set to <c>true</c> visibility.</param>
    private void SmoothShowHideEffect(bool visibility, bool firing_order)
    {
        // Fades the three effector renderers through the "_TintColor" alpha in 0.1 steps. Hiding
        // steps down to zero or below and then deactivates the effector; showing activates it,
        // zeroes the first two and steps up to at least 0.5. Both loops finish inside the single
        // call. These are sharedMaterial edits, so every renderer using those materials changes
        // too, and the whole body runs only when firing_order is true.
        float speed;
        float timer = 0f;
        Effector myefff = (Effector)effector_transform.GetComponent<Effector>();
        Renderer comp0 = myefff.visual_effects[0];
        Renderer comp1 = myefff.visual_effects[1];
        SpriteRenderer comp2 = myefff.visual_effects[2] as SpriteRenderer;
        if (effector_transform != null && firing_order != false) {
            speed = 0.1f;
            timer = comp0.sharedMaterial.GetColor("_TintColor").a;
            if (visibility == false && comp0 != null && comp1 != null && comp2 != null) {
                while (timer > 0f) {
                    timer = comp0.sharedMaterial.GetColor("_TintColor").a - speed;
                    Color col = new Color(0.5f, 0.5f, 0.5f, timer);
                    comp0.sharedMaterial.SetColor("_TintColor", col);
                    comp1.sharedMaterial.SetColor("_TintColor", col);
                    comp2.sharedMaterial.SetColor("_TintColor", col);
                }
                effector_transform.gameObject.SetActive(false);
            }
            else if (visibility == true && comp0 != null && comp1 != null && comp2 != null) {
                effector_transform.gameObject.SetActive(true);
                comp0.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f,0f));
                comp1.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0f));
                timer = 0f;
                while (timer < 0.5f) {
                    timer = comp0.sharedMaterial.GetColor("_TintColor").a + speed;
                    Color col = new Color(0.5f, 0.5f, 0.5f, timer);
                    comp0.sharedMaterial.SetColor("_TintColor", col);
                    comp1.sharedMaterial.SetColor("_TintColor", col);
                    comp2.sharedMaterial.SetColor("_TintColor",col);
                }
            }
        }
    }
    
    /// <summary>
    /// Sets the progress value.
    /// </summary>
    /// <param name="progressValue">Progress value.</param>
    public void SetProgressValue(float progressValue, string barText = "", float currentValue = 0, float newValue = 0) {
        // Does nothing until CreateBar or the inspector has supplied coloredTiledTransform;
        // progressValue is not clamped.
        if (coloredTiledTransform != null) {
            currentProgressValue = progressValue;
            float parentWidth = parentTransform.sizeDelta.x;
            // The fill width is parentWidth * progress. With width 200 and progress 0.25,
            // sizeDelta.x is -150 and a 50-wide strip remains at the left.
            coloredTiledTransform.sizeDelta = new Vector2(-parentWidth * (1f - currentProgressValue), 0f);
            hoverTiledTransform.sizeDelta = new Vector2(-parentWidth * (1f - currentProgressValue), 0f);
            if(effector_transform!=null)
            {
                if (progressBarType == ProgressBarType.Download || progressBarType == ProgressBarType.Quest || progressBarType == ProgressBarType.Glory) //add progress for Effector Visibility
                {
                    // A zero value means no earlier position is known, so the effector starts at
                    // the current value rather than at the left end.
                    if (tempProgressValue == 0)
                    {
                        tempProgressValue = progressValue;
                    }
                    // During an animation currentValue differs from the target newValue, so the
                    // effector stays visible. Once they match, including the default 0 and 0 of a
                    // plain call, a Quest or Glory bar hides it while a Download bar keeps it
                    // shown.
                    if (newValue != currentValue || progressBarType == ProgressBarType.Download) {
                        if (!effector_transform.gameObject.activeSelf) {
                            effector_transform.gameObject.SetActive(true);
                        }
                        effector_transform.anchoredPosition = new Vector2(parentWidth * tempProgressValue, 0f);
                    }
                    else if (newValue == currentValue && progressBarType != ProgressBarType.Download) {
                       effector_transform.gameObject.SetActive(false);
                    }
                    // Saved for the next call, which positions the effector here.
                    tempProgressValue = currentProgressValue;
                }
            }
            // An empty string leaves the current label unchanged.
            if (barText.Length > 0) {
                SetBarText(barText);
            }
        }
    }

    public void SetProgressValueWithAnimation(float progressValue, float maxAnimationTime, string barText = "", System.Action callBack = null) {
        if (barText.Length > 0) {
            SetBarText(barText);
        }
        // The start is captured once, so each tick interpolates between the value at call time and
        // progressValue.
        float startVal = currentProgressValue;
        float endVal = progressValue;
        Timer.Add(maxAnimationTime, (animationTime) => {
            float currentVal = Mathf.Lerp(startVal, endVal, animationTime);
            // Unity's overloaded null check stops the ticks after this component has been
            // destroyed; callBack is passed to Timer.Add as the completion action.
            if (this != null) {
                SetProgressValue(currentVal, "", currentVal, endVal);  //это анимация текущего progress
            }
        }, callBack);
    }

    /// <summary>
    /// Sets the bar text.
    /// </summary>
    /// <param name="barText">Bar text.</param>
    public void SetBarText(string barText) {
        if (barTextComponent != null) {
            barTextComponent.text = barText;
        }
    }

    
    /// <summary>
    /// Coroutine counterpart to SetProgressValueWithAnimation. It advances by Time.deltaTime after
    /// each end of frame and skips the loop when both values are equal. It then hides the effector,
    /// snaps to endVal and invokes callBack, so it needs effector_transform to be assigned.
    /// </summary>
    IEnumerator AnimateProgressValue(float startVal, float endVal, float animationTime, System.Action callBack) {
        float timer = 0f;
        Debug.Log("startVal " + startVal + " endVal " + endVal);
        if (startVal != endVal) {
            while (timer < animationTime) {
                float tempProgressValue = Mathf.Lerp(startVal, endVal, timer / animationTime);
                SetProgressValue(tempProgressValue, "", tempProgressValue, endVal);
                yield return new WaitForEndOfFrame();
                timer += Time.deltaTime;
            }
        }      
        effector_transform.gameObject.SetActive(false);
        // Called with default arguments, so the bar text is left as it is.
        SetProgressValue(endVal);
        if (callBack != null) {
            callBack();
        }
    }
    
    /// <summary>
    /// Download, Quest and Glory bars drive the effector in SetProgressValue; Battle bars leave it
    /// alone.
    /// </summary>
    public enum ProgressBarType
    {
        Download,
        Quest,
        Battle,
        Glory
    }
}
