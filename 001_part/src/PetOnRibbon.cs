/*
 * Shows the pet image for titleId at size 1 once it loads, tints flagColoredImage from
 * AvatarComponent.labelOnFlagColors by playerFlagColorId, and passes titleId on to the ribbon when
 * one is assigned.
 */
using UnityEngine;

public class PetOnRibbon : MonoBehaviour {

    public int titleId;
    public ImageLoader petImage;
    public int playerFlagColorId;
    public UnityEngine.UI.Image flagColoredImage;
    public TitleRibbon ribbonScript;

    public void UpdateImages() {
        petImage.imageName = "title_pet_" + titleId;
        petImage.ShowImage(() => {
            petImage.SetImageSize(1f);
        });


        flagColoredImage.color = AvatarComponent.labelOnFlagColors[playerFlagColorId];

        if (ribbonScript != null){
            ribbonScript.titleId = titleId;
            ribbonScript.UpdateImages();
        }
    }
}
