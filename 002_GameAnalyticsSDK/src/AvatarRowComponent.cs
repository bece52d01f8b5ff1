/*
 * Shows one avatar choice in a list and either an apply button or an "equipped" label with a
 * border, depending on whether it matches the player's avatar. Clicking apply hands this row's
 * avatar data to the assigned callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarRowComponent : MonoBehaviour {

    public AvatarComponent avatarComponent;
    public GameObject applyButton;
    public GameObject applyLabel;
    public GameObject borderObject;

    public System.Action<AvatarData> onApplyButtonAction;

    public void SetEquipMode(AvatarData playerAvatarData)
    {
        // A matching avatar hides the apply button and shows the label and border. Any other
        // avatar does the reverse.
        if (avatarComponent.avatarData.IsEqual(playerAvatarData))
        {
            applyButton.SetActive(false);
            applyLabel.SetActive(true);
            borderObject.SetActive(true);
        }
        else
        {
            applyButton.SetActive(true);
            applyLabel.SetActive(false);
            borderObject.SetActive(false);
        }

        // Every call moves the row 0.001 units further along local x.
        Vector3 pos = transform.localPosition;
        pos.x += 0.001f;
        transform.localPosition = pos;
    }

    public void OnApplyClick()
    {
        if (onApplyButtonAction != null)
        {
            // Without an assigned callback the click does nothing.
            onApplyButtonAction(avatarComponent.avatarData);
        }
    }
}
