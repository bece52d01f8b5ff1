/*
 * Skill-shop guide. After 1 s a click hand appears and the go-to-skill-section event is sent.
 * Clicking the section records GoToSkillSection in the skills guide before
 * GuideManager.ShowGuideLayers runs, so that call sees the new state; this layer does not hide
 * itself here. Back opens the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideGoSkillShopLayer : BaseLayer
{
    [SerializeField] private GuideHandComponent helpHand;
    protected override void Init()
    {
        depth_level = 50;
    }
    
    protected override void OnShow()
    {
        helpHand.gameObject.SetActive(false);
        Timer.Add(1f, () =>
        {
            helpHand.gameObject.SetActive(true);
            helpHand.HideHand();
            helpHand.StartUsualClickAnimation();

            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G16GoToSkillSection);
        });

        HandleBackAction();
    }
    
    public void OnSkillSectionButtonClick()
    {
        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G17SelectSection);
        PlayerData.Guides.SkillsGuide = Guides.SkillState.GoToSkillSection;
        GuideManager.ShowGuideLayers();
    }

    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }
}
