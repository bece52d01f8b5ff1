/*
 * Runs a guide step that animates a hand over the profile name control. OnShow takes the name
 * input field from ProfileConfigLayer when that layer is displayed. A click on the name button
 * hides this layer, focuses that field and sends a statistics event. Once hiding finishes,
 * GuideManager resumes its guide sequence, and the back action opens the exit dialog.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuideProfileSettings_2_ChangeName : BaseLayer
{
    [SerializeField]
    GuideHandComponent helpHand;

    /// <summary>
    /// Assigned only in OnShow while ProfileConfigLayer is displayed, and read by
    /// OnNameButtonClick.
    /// </summary>
    InputField configNameInput;

    protected override void Init()
    {
        depth_level = 50;
    }

    protected override void OnShow()
    {
        if (IsDisplayed <ProfileConfigLayer> ())
        {
            ProfileConfigLayer profileLayer = registered_layers[typeof(ProfileConfigLayer)] as ProfileConfigLayer;
            configNameInput = profileLayer.inputField;
        }

        helpHand.gameObject.SetActive(true);
        helpHand.HideHand();
        helpHand.StartUsualClickAnimation();

        HandleBackAction();
    }
    protected override void OnFinishHiding()
    {
        GuideManager.GuidesSequenceLoop();
    }

    public void OnNameButtonClick()
    {
        PlayerData.preferences.guides["profileSettings"] = 9; //Hack for self hide, see GuideProfileSettings._9 layer

        Hide();
        configNameInput.ActivateInputField();
        configNameInput.Select();

        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideChangeName);
    }

    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();

        return true;
    }
}
