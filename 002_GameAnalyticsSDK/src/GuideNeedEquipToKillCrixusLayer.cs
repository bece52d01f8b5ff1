/*
 * Warns the player before the Master_0 fight if they still own only their starting equipment.
 * IsNeedShow both tests and writes the "crixus_alert" guide state. The first time the point's
 * conditions are met while that state is 0, it becomes 1. The method then returns true if exactly
 * one weapon, one shield and one armor are owned; otherwise it stores 6 and returns false. Show
 * marks a guide as in progress before showing the layer. Closing fades the girl, hides the dialog
 * and sends an event, and the hide's end resumes the guide sequence loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideNeedEquipToKillCrixusLayer : BaseLayer
{
    public Text helpText;
    [SerializeField]
    DialogComponent dialog;
    [SerializeField]
    Image girl;
    [SerializeField]
    Text needToContinueLabel;
    bool isCanBeClosed = false;

    public static bool IsNeedShow(MapCatalog.MapPoint point)
    {
        if (point.id == "Master_0")
        {
            if (point.PlayerSatisfiesTheConditions())
            {
                // Once the state leaves 0, later calls return false, so the alert is decided only
                // once.
                if (PlayerData.preferences.guides["crixus_alert"] == 0)
                {
                    PlayerData.preferences.guides["crixus_alert"] = 1;

                    // For example, owning two weapons means state 6 and no alert.
                    if (PlayerData.preferences.weaponsInfo.Count == 1 && PlayerData.preferences.shieldsInfo.Count == 1 && PlayerData.preferences.armorsInfo.Count == 1)
                    {
                        return true;
                    }
                    else
                    {
                        // State 6 records that the check ran but the alert was not needed.
                        PlayerData.preferences.guides["crixus_alert"] = 6;
                    }
                }
            }
        }
        return false;
    }

    public static void Show()
    {
        GuideManager.is_guide_in_process = true;
        BaseLayer.Show<GuideNeedEquipToKillCrixusLayer>();
    }

    protected override void Init()
    {
        depth_level = 30;
    }

    protected override void OnShow()
    {
        OnResize();
        dialog.ShowContent(null);
        HandleBackAction();
        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G64CrixusAlert);
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideCrixusAlert, 0);
    }

    protected override void OnFinishHiding()
    {
        GuideManager.GuidesSequenceLoop();
    }

    /// <summary>
    /// Back and close share this path. Each call fades the girl over 0.3 seconds and sends the
    /// arsenal click event.
    /// </summary>
    public override bool OnBackActionApply()
    {
        Timer.Add(0.3f, delegate (float anim)
        {
            girl.color = new Color(1f, 1, 1f, 1f - anim);
        });
        dialog.HideContent(delegate ()
        {
            Hide();
        });
        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G65GoToArsenalClick);
        return true;
    }

    public void OnCloseButtonClick()
    {
        OnBackActionApply();
    }

    protected override void OnResize()
    {
        helpText.fontSize = DynamicFont.GetFontSizeByAspect(35, 40);
    }
}
