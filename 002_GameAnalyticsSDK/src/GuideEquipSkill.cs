/*
 * Equip-skill notice. It marks the "equipSkill" guide as 9, opens the dialog, fades in the
 * continue label and sends a statistic. Back and the close button share one path: it fades the
 * girl over 0.3 s and hides the layer once the dialog closes. Finishing the hide resumes the guide
 * sequence loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideEquipSkill : BaseLayer
{
	[SerializeField] private DialogComponent dialog;
    [SerializeField] private Image girl;
    [SerializeField] private Text needToContinueLabel;

    protected override void Init()
    {
        depth_level = 30;
    }

    protected override void OnShow()
    {
		PlayerData.preferences.guides["equipSkill"] = 9;
        dialog.ShowContent();
        
        needToContinueLabel.color = new Color(1, 1, 1, 0);
        Timer.Add(-3f, 0.6f, delegate (float anim)
        {
            needToContinueLabel.color = new Color(1, 1, 1, anim);
        }, delegate()
        {
            needToContinueLabel.color = new Color(1, 1, 1, 1);
        });
        
        HandleBackAction();
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideNeedEquipSkill, 0);
    }

    protected override void OnFinishHiding()
    {
        GuideManager.GuidesSequenceLoop();
    }

    public override bool OnBackActionApply()
    {
        Timer.Add(0.3f, delegate(float anim)
        {
            girl.color = new Color(1, 1, 1, 1 - anim);
        }, null);
        dialog.HideContent(delegate
        {
            Hide();
        });
        return true;
    }
    
    public void OnCloseButtonClick()
    {
        // Close reuses the back path; its return value is ignored.
        OnBackActionApply();
    }
}
