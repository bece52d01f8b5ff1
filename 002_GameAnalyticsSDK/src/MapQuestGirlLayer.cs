/*
 * Shows a text message beside a character picture, with a "tap to continue" hint that fades in.
 * Callers chain SetText and SetEndAction before showing the layer. The end action runs once, after
 * the layer finishes hiding, and is then cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MapQuestGirlLayer : BaseLayer
{
    public static MapQuestGirlLayer instance;

    public DialogComponent contentScript;
    public Text descriptionText;
    public Text tapToContinueText;
    public ImageLoader girl;

    /// <summary>
    /// OnFinishHiding runs this action and then sets it to null, so it fires for one hide only.
    /// </summary>
    private Action endAction;

    protected override void Init()
    {
        this.depth_level = 30;
    }

    public MapQuestGirlLayer SetText(string content)
    {
        descriptionText.text = content;
        return this;
    }

    public MapQuestGirlLayer SetEndAction(Action action)
    {
        this.endAction = action;
        return this;
    }

    #region system
    void Awake()
    {
        instance = this;
        this.HandleBackAction();
    }

    protected override void OnFinishHiding()
    {
        if (endAction != null)
        {
            endAction();
            endAction = null;
        }
    }

    public void OnBackPressed()
    {
        CloseDialog();
    }

    public override bool OnBackActionApply()
    {
        CloseDialog();
        return true;
    }

    public void CloseDialog(Action onClose = null)
    {
        // The picture fades from opaque to transparent over 0.3 seconds alongside the content's
        // hide animation.
        Timer.Add(0.3f, (anim) =>
        {
            girl.ImageComponent.color = new Color(1, 1, 1, (1 - anim));
        });

        contentScript.HideContent(() =>
        {
            Hide();
            if (onClose != null)
            {
                onClose();
            }
        });
    }

    protected override void OnShow()
    {
        // Opacity is reset here because a previous close left the picture faded out.
        girl.ImageComponent.color = new Color(1, 1, 1, 1);
        girl.ShowImage(null);

        OnResize();

        // The hint starts fully transparent, fades in using the Timer's progress value, and is set
        // fully opaque in the completion callback.
        tapToContinueText.color = new Color(1, 1, 1, 0);
        Timer.Add(-3f, 0.6f,
            (anim) =>
            {
                tapToContinueText.color = new Color(1, 1, 1, anim);
            },
            () =>
            {
                tapToContinueText.color = new Color(1, 1, 1, 1);
            }
        );

        contentScript.ShowContent(null);
    }

    protected override void OnResize()
    {
        descriptionText.resizeTextMaxSize = DynamicFont.GetFontSizeByAspect(35, 45);
    }
    #endregion
}
