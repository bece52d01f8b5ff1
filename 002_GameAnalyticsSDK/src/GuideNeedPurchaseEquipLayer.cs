/*
 * Tells the player to buy equipment and runs an optional callback once the guide is closed. Show
 * stores the callback on the new layer. Back and close fade the girl and hide the dialog, and the
 * stored action runs inside the hide callback after Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideNeedPurchaseEquipLayer : BaseLayer
{
    public Text helpText;
    [SerializeField]
    DialogComponent dialog;
    [SerializeField]
    Image girl;
    [SerializeField]
    Text needToContinueLabel;
    System.Action endAction;
    

    public static void Show(System.Action exitAction)
    {
        BaseLayer.Show<GuideNeedPurchaseEquipLayer>().endAction = exitAction;
    }

    protected override void Init()
    {
        depth_level = 30;
    }

    protected override void OnShow()
    {
        dialog.ShowContent(null);
        girl.color = new Color(1f, 1, 1f, 1f);
        needToContinueLabel.color = new Color(1f, 1, 1f, 0f);
        // The continue label fades in over 0.6 seconds. Unlike the guardian guide, closing does
        // not wait for this fade.
        Timer.Add(-3f, 0.6f, delegate (float anim)
        {
            needToContinueLabel.color = new Color(1f, 1, 1f, anim);
        }, delegate ()
        {
            needToContinueLabel.color = new Color(1f, 1, 1f, 1f);
        });
        HandleBackAction();
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideNeedEquip, 0);
    }

    public override bool OnBackActionApply()
    {
        Timer.Add(0.3f, delegate (float anim)
        {
            girl.color = new Color(1f, 1, 1f, 1f - anim);
        });
        // The action is copied to a local and the field cleared before HideContent, so a repeated
        // press during the hide captures null.
        System.Action action = endAction;
        endAction = null;
        dialog.HideContent(delegate ()
        {
            Hide();
            // endAction runs once, after the hide completes.
            if (action != null) action();
        });
        return true;
    }
    
    public void OnCloseButtonClick()
    {
        OnBackActionApply();
    }

    protected override void OnResize()
    {
        // Font size is chosen between 35 and 45 according to the screen aspect.
        helpText.fontSize = DynamicFont.GetFontSizeByAspect(35, 45);
    }
}
