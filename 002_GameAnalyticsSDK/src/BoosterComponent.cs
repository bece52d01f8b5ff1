using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds logic of booster representation
/// </summary>
public class BoosterComponent : MonoBehaviour
{
    /// <summary>
    /// Asset bundle name which contains booster icons
    /// </summary>
    public const string boostersBundleName = "newui_boosters";

    /// <summary>
    /// Unique identifier of booster.
    /// Identifier maps with special resource name of booster.
    /// </summary>
    public int boosterId;

    /// <summary>
    /// Level of booster (which is related to player's level)
    /// </summary>
    public int boosterLevel;

    /// <summary>
    /// Index in special user taken boosters array
    /// </summary>
    public int boosterIndex;

    /// <summary>
    /// Special image of booster
    /// </summary>
    public ImageLoader boosterImage;

    /// <summary>
    /// Glow image of booster
    /// </summary>
    public ImageLoader glow;

    /// <summary>
    /// Scale script as a component of glow object
    /// </summary>
    public ScaleScript scaleScript;

    /// <summary>
    /// Boolean value shows booster status. Is true, if you can press this booster. Is false in opposite case.
    /// </summary>
    public bool isEnabled = true;

    /// <summary>
    /// Special material for boosters
    /// </summary>
    public static Material boosterAlphaMaterial = null;

    /// <summary>
    /// Link to unique material instance of this booster
    /// </summary>
    private Material currentMaterial;

    /// <summary>
    /// Special material gray property hash
    /// </summary>
    private int grayPropertyHash;

    /// <summary>
    /// Show view dialog for this booster
    /// </summary>
    public void OnBoosterClick()
    {
        BoosterViewDialogLayer.ShowDialog(boosterId, boosterLevel, boosterIndex);
    }

    /// <summary>
    /// Starts image updating in image loader
    /// </summary>
    public void UpdateImage()
    {
        // Image and asset are both "booster_" plus the id, e.g. id 5 gives "booster_5", from the
        // newui_boosters bundle.
        boosterImage.imageName = "booster_" + boosterId.ToString();
        boosterImage.assetName = boosterImage.imageName;
        boosterImage.bundleName = boostersBundleName;
        // In the callback, _SpriteData gets the sprite rect divided by the texture size. A 128x128
        // rect at (256, 0) in a 1024x512 texture gives (0.25, 0, 0.125, 0.25).
        boosterImage.ShowImage(() => {

            // The shared template is loaded once. Each booster copies it, so setting the gray flag
            // on one does not change the others.
            if(boosterAlphaMaterial == null)
            {
                boosterAlphaMaterial = Resources.Load("Interface/Boosters/booster_alpha_material") as Material;
            }

            //Material creation
            currentMaterial = new Material(boosterAlphaMaterial);
            //Caching properties hashes
            grayPropertyHash = Shader.PropertyToID("_IsNeedGray");
            //Configuring shader parameters
            currentMaterial.SetVector("_SpriteData", new Vector4(boosterImage.ImageComponent.sprite.textureRect.x / boosterImage.ImageComponent.sprite.texture.width, boosterImage.ImageComponent.sprite.textureRect.y / boosterImage.ImageComponent.sprite.texture.height, boosterImage.ImageComponent.sprite.textureRect.width / boosterImage.ImageComponent.sprite.texture.width, boosterImage.ImageComponent.sprite.textureRect.height / boosterImage.ImageComponent.sprite.texture.height));
            //Assigning
            boosterImage.ImageComponent.material = currentMaterial;

            //Setting enable state after to avoid possible lifecycle errors
            SetEnableStatus(isEnabled);
        });
    }

    /// <summary>
    /// Update the material state according to booster enable status
    /// </summary>
    /// <param name="newStatus">New status.</param>
    public void SetEnableStatus(bool newStatus)
    {
        // Stored first so a call made before the material exists is applied when UpdateImage's
        // callback runs.
        isEnabled = newStatus;

        if (currentMaterial != null)
        {
            // Taken: the glow is shown and pulses, the tint is white, and the gray flag is off.
            if (PlayerData.preferences.IsHaveBooster(boosterLevel, boosterIndex))
            {
                //Booster is taken
                if (glow != null)
                {
                    glow.gameObject.SetActive(true);
                    glow.ShowImage(null);
                    scaleScript.Initialize(1f, 4.4f, 3.6f, ScaleScript.ScaleType.PinPong);
                }
                boosterImage.SetImageColor(new Color(1f, 1f, 1f, 1f));
                currentMaterial.SetFloat(grayPropertyHash, 0f);
            }
            else
            {
                //Have not taken
                if (glow != null)
                {
                    glow.gameObject.SetActive(false);
                }

                // Locked while the player level is not above boosterLevel. Only the tint dims to
                // 0.6 here, and the gray flag is not changed.
                if (PlayerData.preferences.level <= boosterLevel)
                {
                    boosterImage.SetImageColor(new Color(0.6f, 0.6f, 0.6f, 1f));
                }
                else
                {
                    boosterImage.SetImageColor(new Color(1f, 1f, 1f, 1f));
                    // Unlocked but not taken: it turns gray only once every booster on this level
                    // is taken.
                    if (PlayerData.preferences.IsAllBoostersTaken(boosterLevel))
                    {
                        //Have taken all boosters on this level
                        currentMaterial.SetFloat(grayPropertyHash, 1f);
                    }
                    else
                    {
                        currentMaterial.SetFloat(grayPropertyHash, 0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adjust the visual state of this booster.
    /// </summary>
    public void SetTakeState()
    {
        if (PlayerData.preferences.IsHaveBooster(boosterLevel, boosterIndex))
        {
			boosterImage.ImageComponent.transform.localScale = Vector3.one;
        }
        else
        {
            boosterImage.ImageComponent.transform.localScale = Vector3.one;
        }
    }
}
