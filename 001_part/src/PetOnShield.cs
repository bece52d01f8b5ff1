/*
 * Loads three layered images for one titleId (the pet, its shield and the shield background), and
 * each is resized from imageSize in its own load callback.
 */
using UnityEngine;

public class PetOnShield : MonoBehaviour {

    public int titleId;
    public ImageLoader petImage;
    public ImageLoader shieldImage;
    public ImageLoader backgroundImage;
    public float imageSize = 1f;

    public void UpdateImages() {
        petImage.imageName = "title_pet_" + titleId;
        petImage.ShowImage(() => {
            petImage.SetImageSize(imageSize);
        });

        //shield
        shieldImage.imageName = "title_shield_" + titleId;
        shieldImage.ShowImage(() => {
            shieldImage.SetImageSize(imageSize);
        });

        //background
        backgroundImage.imageName = "title_shield_" + titleId + "_background";
        backgroundImage.ShowImage(() => {
            // The background is drawn at 2.78 times imageSize and tinted with the fixed color
            // (222,181,122) after loading.
            backgroundImage.SetImageSize(imageSize * 2.78f);
            backgroundImage.ImageComponent.color = new Color(222f / 255f, 181f / 255f, 122f / 255f, 1f);
        });
    }
}
