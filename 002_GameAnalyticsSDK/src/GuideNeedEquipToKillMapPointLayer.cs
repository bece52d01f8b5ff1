/*
 * Suggests visiting the arsenal before three early map fights when the player owns too few items.
 * IsNeedShow keeps the point and dialog state in static fields so that OnNextButtonClick can
 * reopen that point's interface later. There are three exits: close or back just hides, the
 * arsenal button hides and opens EquipMenu, and next hides and reopens the point's dialog. Every
 * exit hides the layer, and OnFinishHiding then resumes the guide sequence loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideNeedEquipToKillMapPointLayer : BaseLayer
{
	public Text helpText;
    [SerializeField]
    DialogComponent dialog;
    [SerializeField]
    ImageLoader girl;
    static MapCatalog.MapPoint lastPoint;
    static BaseMapDialog.DialogState lastDialogState;

    public static bool IsNeedShow(MapCatalog.MapPoint point, BaseMapDialog.DialogState dialogState)
    {
        // These are stored on every call, even when the result is false, so they always hold the
        // latest point checked.
        lastPoint = point;
        lastDialogState = dialogState;
        // The total of weapons, shields and armors is compared with a per-point limit. For
        // example, one weapon, one shield and two armors make 4, which shows the guide for
        // Monster_1_1 (below 5) but not for Monster_1_0 (below 4).
        int itemsCount = 0;
        itemsCount += PlayerData.preferences.weaponsInfo.Count;
        itemsCount += PlayerData.preferences.shieldsInfo.Count;
        itemsCount += PlayerData.preferences.armorsInfo.Count;
        if (point.id == "Monster_1_0" && point.PlayerSatisfiesTheConditions() && itemsCount < 4)
        {
            return true;
        }
        else if (point.id == "Monster_1_1" && point.PlayerSatisfiesTheConditions() && itemsCount < 5)
        {
            return true;
        }
        else if (point.id == "Master_1" && point.PlayerSatisfiesTheConditions() && itemsCount < 6)
        {
            return true;
        }
        return false;
    }

    protected override void Init()
    {
        depth_level = 30;
    }

    protected override void OnShow()
    {
        HandleBackAction();
        dialog.ShowContent(null);
        girl.SetImgeColorAlpha(1);
        girl.ShowImage(null);
        OnResize();
        // The in-progress flag is set here when the layer shows.
        GuideManager.is_guide_in_process = true;
    }

    protected override void OnFinishHiding()
    {
        GuideManager.GuidesSequenceLoop();
    }

    public override bool OnBackActionApply()
    {
        // Fades the image loader's alpha out over 0.3 seconds while the dialog hides.
        Timer.Add(0.3f, delegate (float anim)
        {
            girl.SetImgeColorAlpha(1f - anim);
        });
        dialog.HideContent(delegate ()
        {
            Hide();
        });
        return true;
    }

    public void OnCloseButtonClick()
    {
        OnBackActionApply();
    }

    public void OnArsenalButtonClick()
    {
        Timer.Add(0.3f, delegate (float anim)
        {
            girl.SetImgeColorAlpha(1f - anim);
        });
        dialog.HideContent(delegate ()
        {
            Hide();
            BaseMenu.Show<EquipMenu>();
        });
    }

    public void OnNextButtonClick()
    {
        Timer.Add(0.3f, delegate (float anim)
        {
            girl.SetImgeColorAlpha(1f - anim);
        });
        dialog.HideContent(delegate ()
        {
            Hide();
            // Reopens the interface with the point and dialog state saved by the last IsNeedShow
            // call.
            MapInfo.OpenInterace(lastPoint, lastDialogState, true);
        });
    }

    protected override void OnResize()
    {
        helpText.fontSize = DynamicFont.GetFontSizeByAspect(35, 40);
    }
}
