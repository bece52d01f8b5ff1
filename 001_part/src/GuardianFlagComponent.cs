/*
 * Drives one guardian flag card in the UI. SetComponentParameters fills in the name, avatar, award
 * count and difficulty, picks black or white label ink from the flag color, and loads the border
 * artwork through UpdateFlagForm. The Set*Configuration methods then switch the card between its
 * initial, won, not-yet-collected and defeat states by toggling the win icon, defeat icon,
 * difficulty and award objects. AnimateGettingAwardProcess and SetToWinNonGettedConfiguration
 * animate those changes through Timer callbacks. currentColor is the shared tint: it is set before
 * the colored borders load so their load callbacks can apply it, and UpdateFlagColor later changes
 * it and repaints.
 */
using UnityEngine;

public class GuardianFlagComponent : MonoBehaviour {

    public GameObject awardObject;
    public GameObject goldIcon;
    public GameObject crystalsIcon;
    public UnityEngine.UI.Text playerNameText;
    public UnityEngine.UI.Text awardCountText;
    public UnityEngine.UI.Text awardLabelText;
    public RectTransform winIconTransform;
    public RectTransform defeatIconTransform;
    public AvatarComponent avatarComponent;
    public UnityEngine.UI.Image mainColoredPart;
    public ImageLoader leftBottomBorder;
    public ImageLoader leftBottomBorderColored;
    public ImageLoader rightBottomBorder;
    public ImageLoader rightBottomBorderColored;
    public Color32 sourceColor;
    public UnityEngine.UI.Text difficulty;

    /// <summary>
    /// These positions are static, so every instance shares them. The win icon sits at
    /// upIconPosition while the award is still to be collected and at downIconPosition once it has
    /// been taken; AnimateGettingAwardProcess slides it from one to the other.
    /// </summary>
    public static Vector2 upIconPosition = new Vector2(0, -68.7f);
    public static Vector2 downIconPosition = new Vector2(0, -127.8f);

    /// <summary>
    /// Tint applied to mainColoredPart and to both colored bottom borders; the ShowImage callbacks
    /// in UpdateFlagForm read it later.
    /// </summary>
    private Color32 currentColor;
    /// <summary>
    /// When true, the flag is painted from sourceColor; when false, the existing mainColoredPart
    /// color, or the color passed to UpdateFlagColor, is used.
    /// </summary>
    private bool isNeedUseFlagColor;
    private int flagColorId;
    


    public void SetComponentParameters(string guardianName, int titleId, AvatarData avatarData, int flagBorderIndex, int awardCount, bool isAwardInGold, Color32 _sourceColor, bool _isNeedUseFlagColor, string difficultyName, Color diffColor) {
        playerNameText.text = guardianName;

        avatarComponent.titleId = titleId;
        avatarComponent.avatarData = avatarData;
        avatarComponent.UpdateImages();

        awardCountText.text = awardCount.ToString();

        // Weighted brightness test that chooses dark ink on light flags. White (255,255,255)
        // scores 1.2+1.4+1.0=3.6, above 2, so the labels turn black; pure red (255,0,0) scores
        // 1.2, so the labels stay white.
        bool isWhiteLabelColor = _sourceColor.r / 255f * 1.2f + _sourceColor.g / 255f * 1.4f + _sourceColor.b / 255f > 2f;
        // This one exact color scores about 2.41 and would get black ink, but it is forced to
        // white labels.
        if (_sourceColor.r == 255 && _sourceColor.g == 110 && _sourceColor.b == 155) {
            isWhiteLabelColor = false;
        }

        awardCountText.color = isWhiteLabelColor ? Color.black : Color.white;
        awardLabelText.color = isWhiteLabelColor ? Color.black : Color.white;

        ImageLoader winImageLoader = winIconTransform.GetComponent<ImageLoader>();
        // The icon color is applied directly only once the image has loaded; before that it is
        // only stored in workColor and SetImageColor is not called.
        if (winImageLoader != null) {
            if (winImageLoader.isLoaded) {
                winImageLoader.SetImageColor(isWhiteLabelColor ? Color.black : Color.white);
            } else {
                winImageLoader.workColor = isWhiteLabelColor ? Color.black : Color.white;
            }
        }

        ImageLoader defeatImageLoader = defeatIconTransform.GetComponent<ImageLoader>();
        if (defeatImageLoader != null) {
            if (defeatImageLoader.isLoaded) {
                defeatImageLoader.SetImageColor(isWhiteLabelColor ? Color.black : Color.white);
            } else {
                defeatImageLoader.workColor = isWhiteLabelColor ? Color.black : Color.white;
            }
        }

        if (isAwardInGold) {
            goldIcon.SetActive(true);
            crystalsIcon.SetActive(false);
        } else {
            goldIcon.SetActive(false);
            crystalsIcon.SetActive(true);
        }

        isNeedUseFlagColor = _isNeedUseFlagColor;
        sourceColor = _sourceColor;
        // currentColor must be settled before UpdateFlagForm runs, because the colored border
        // callbacks read it when their images finish loading.
        if (isNeedUseFlagColor) {
            currentColor = sourceColor;
            mainColoredPart.color = currentColor;
        } else {
            currentColor = mainColoredPart.color;
        }

        UpdateFlagForm(flagBorderIndex);

        //difficulty
        difficulty.text = difficultyName;
        difficulty.color = diffColor;

    }

    public void SetToInitialConfiguration() {
        // Initial state: only the award and the difficulty are visible, and both icons are hidden.
        winIconTransform.gameObject.SetActive(false);
        defeatIconTransform.gameObject.SetActive(false);
        difficulty.gameObject.SetActive(true);

        awardObject.SetActive(true);
    }

    public void SetWinGettedAwardConfiguration() {
        // Award already collected: the win icon is at its lower spot, and the award and difficulty
        // are hidden.
        winIconTransform.gameObject.SetActive(true);
        winIconTransform.anchoredPosition = downIconPosition;

        difficulty.gameObject.SetActive(false);
        defeatIconTransform.gameObject.SetActive(false);

        awardObject.SetActive(false);
    }

    public void SetDefeatConfiguration() {
        winIconTransform.gameObject.SetActive(false);
        defeatIconTransform.gameObject.SetActive(true);

        difficulty.gameObject.SetActive(false);

        awardObject.SetActive(false);
    }

    public void SetToWinNonGettedConfiguration() {
        winIconTransform.gameObject.SetActive(true);
        winIconTransform.anchoredPosition = upIconPosition;
        // The icon starts at zero scale and grows to 0.55 over 0.5 s; the null check stops the
        // callback from touching the icon after the card is destroyed.
        winIconTransform.localScale = Vector2.zero;
        Timer.Add(0.5f, (animationTime) => {
            if (winIconTransform != null) {
                winIconTransform.localScale = new Vector3(0.55f, 0.55f, 0.55f) * Mathf.Lerp(0, 1, animationTime);
            }
        });
        defeatIconTransform.gameObject.SetActive(false);

        difficulty.gameObject.SetActive(false);

        awardObject.SetActive(true);
    }

    /// <summary>
    /// Over 0.5 s slides the win icon from the up to the down position and shrinks the award and
    /// difficulty to zero. At the end both are hidden and both scales are reset so a later
    /// SetToInitialConfiguration shows them at full size.
    /// </summary>
    public void AnimateGettingAwardProcess() {
        // The awardObject null check guards against the card being destroyed while the timer still
        // runs; the position and both scales share the same interpolation fraction.
        Timer.Add(0.5f, (animationTime) => {
            if (awardObject != null) {
                winIconTransform.anchoredPosition = Vector3.Lerp(upIconPosition, downIconPosition, animationTime);
                awardObject.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, animationTime);
                difficulty.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, animationTime);
            }
        }, () => {
            if (awardObject != null) {
                awardObject.SetActive(false);
                difficulty.gameObject.SetActive(false);
                difficulty.transform.localScale = Vector3.one;
                awardObject.transform.localScale = Vector3.one;
            }
        });
    }

    public void UpdateFlagForm(int flagFormId) {
        // The plain border sprites and their "back" counterparts share the same flagFormId suffix;
        // for example, id 3 loads "flag_new_3" and "flag_new_back_3".
        leftBottomBorder.imageName = "flag_new_" + flagFormId;
        leftBottomBorder.isShowImmediate = true;
        leftBottomBorder.ShowImage();

        rightBottomBorder.imageName = "flag_new_" + flagFormId;
        rightBottomBorder.isShowImmediate = true;
        rightBottomBorder.ShowImage();


        leftBottomBorderColored.imageName = "flag_new_back_" + flagFormId;
        leftBottomBorderColored.isShowImmediate = true;
        // Tinting waits for the load callback, so it uses whatever currentColor holds when the
        // image arrives, which is not necessarily the value at call time.
        leftBottomBorderColored.ShowImage(() => {
            leftBottomBorderColored.SetImageColor(currentColor);
        });

        rightBottomBorderColored.imageName = "flag_new_back_" + flagFormId;
        rightBottomBorderColored.isShowImmediate = true;
        rightBottomBorderColored.ShowImage(() => {
            rightBottomBorderColored.SetImageColor(currentColor);
        });
    }


    public void UpdateFlagColor(Color32 newColor, bool isNeedAnimation, bool darkColor) {
        // Captured before currentColor changes so that the animation blends from the color
        // actually on screen.
        Color32 lastColor = mainColoredPart.color;
        if (isNeedUseFlagColor) {
            // Alpha is forced to 255 regardless of sourceColor. With darkColor, each channel is
            // scaled by 0.66 and rounded, so 200 becomes 132 and 255 becomes 168.
            Color32 colorOfFlag = new Color32(sourceColor.r, sourceColor.g, sourceColor.b, 255);
            if (darkColor) {
                colorOfFlag.r = (byte)Mathf.RoundToInt(colorOfFlag.r * 0.66f);
                colorOfFlag.g = (byte)Mathf.RoundToInt(colorOfFlag.g * 0.66f);
                colorOfFlag.b = (byte)Mathf.RoundToInt(colorOfFlag.b * 0.66f);
                currentColor = colorOfFlag;
            } else {
                currentColor = colorOfFlag;
            }
        } else {
            // Without flag coloring, the supplied color is used as it is and darkColor has no
            // effect.
            currentColor = newColor;
        }

        if (isNeedAnimation) {
            // Over 0.3 s only mainColoredPart blends from lastColor; the two colored borders
            // receive the final currentColor on every tick, so they switch at once.
            Timer.Add(0.3f, (animationTime) => {
                if (awardObject != null) {
                    Color32 newFlagColor = Color32.Lerp(lastColor, currentColor, animationTime);
                    mainColoredPart.color = newFlagColor;
                    leftBottomBorderColored.SetImageColor(currentColor);
                    rightBottomBorderColored.SetImageColor(currentColor);
                }
            }, null);
        } else {
            mainColoredPart.color = currentColor;
            leftBottomBorderColored.SetImageColor(currentColor);
            rightBottomBorderColored.SetImageColor(currentColor);
        }

    }
}
