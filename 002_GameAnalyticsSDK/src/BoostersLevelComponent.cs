using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents boosters component of the following structure:
/// 1.) Level title text.
/// 2.) Level booster shield image with level text in the center.
/// 3.) List of boosters arranged in single rows one by one.
/// </summary>
public class BoostersLevelComponent : MonoBehaviour
{
    /// <summary>
    /// Transform component of the root object
    /// </summary>
    public RectTransform thisTransform;

    /// <summary>
    /// Anchor point for boosters
    /// </summary>
    public RectTransform boostersContent;

    /// <summary>
    /// Title text of this component
    /// </summary>
    public Text titleLabel;

    /// <summary>
    /// Boosters level shield image
    /// </summary>
    public ImageLoader shieldImage;

    /// <summary>
    /// Ribbon component with boosters level number
    /// </summary>
    public TitleRibbon ribbonComponent;

    /// <summary>
    /// Current boosters level
    /// </summary>
    private int boostersLevel;

    /// <summary>
    /// Booster prefab loaded from resources (only optimization)
    /// </summary>
    private static GameObject boosterPrefab;

    /// <summary>
    /// Instantiates and makes boosters list
    /// </summary>
    /// <returns>Booster components array</returns>
    public BoosterComponent[] CreateBoosters(int _boostersLevel)
    {
        // Zero-based index into BoostersCatalog.boostersTable.
        boostersLevel = _boostersLevel;

        // Uses the one-based level: index 0 loads "title_1".
        shieldImage.imageName = "title_" + (boostersLevel + 1).ToString();
        shieldImage.ShowImage(() => {
            shieldImage.SetImageComponentNativeSize();
        });
        ribbonComponent.titleId = boostersLevel + 1 + 1; //+1 as a first player level == 1, +1 for title level digit
        ribbonComponent.UpdateImages();

        // Loaded once and shared by every instance through the static field.
        if (boosterPrefab == null)
        {
            boosterPrefab = Resources.Load<GameObject>("Prefabs/Components/Boosters/BoosterComponent");
        }

        // One result per booster id listed for this level, in catalog order.
        BoosterComponent[] results = new BoosterComponent[BoostersCatalog.boostersTable[boostersLevel].boostersOnLevel.Length];
        for (int i = 0; i < BoostersCatalog.boostersTable[boostersLevel].boostersOnLevel.Length; i++)
        {
            GameObject currentBooster = GameObject.Instantiate<GameObject>(boosterPrefab);
            currentBooster.transform.SetParent(boostersContent.transform, false);
            // The anchors set below centre each booster in an equal share of the width. With 3
            // boosters, anchor x is 1/6, 3/6 and 5/6.
            currentBooster.transform.localScale = Vector3.one;

            //Changing anchors for arranging
            float currentPosition = (i * 2 + 1) / ((float)BoostersCatalog.boostersTable[boostersLevel].boostersOnLevel.Length * 2f);
            ((RectTransform)currentBooster.transform).anchorMin = new Vector2(currentPosition, 0.5f);
            ((RectTransform)currentBooster.transform).anchorMax = new Vector2(currentPosition, 0.5f);

            BoosterComponent boosterComponent = currentBooster.GetComponent<BoosterComponent>();
            boosterComponent.boosterId = BoostersCatalog.boostersTable[boostersLevel].boostersOnLevel[i];
            boosterComponent.boosterLevel = boostersLevel + 1; //+1 because we starts levels from 0 and service works with 1 based levels
            // Position within this level's list. Together with boosterLevel it identifies the
            // taken booster in IsHaveBooster.
            boosterComponent.boosterIndex = i;
            boosterComponent.UpdateImage();

            results[i] = boosterComponent;
        }
        return results;
    }

    /// <summary>
    /// Sets the component state according to user's level
    /// </summary>
    public float SetState()
    {
        // Open only when the player level is above the one-based booster level; index 0 needs
        // level 2 or more.
        if (PlayerData.preferences.level > boostersLevel + 1)
        {
            if (!PlayerData.preferences.IsAllBoostersTaken(boostersLevel + 1))
            {
                titleLabel.text = Localizations.GetString(LocalizationEnum.you_can_safely_take_boosters, 0);
                // The "also" wording is used when some boosters on this level are already taken.
                if (PlayerData.preferences.boostersInfo.ContainsKey(boostersLevel + 1) && PlayerData.preferences.boostersInfo[boostersLevel + 1].Count > 0)
                {
                    titleLabel.text = Localizations.GetString(LocalizationEnum.you_can_also_safely_take_boosters, 0);
                }
            }
            else
            {
                titleLabel.text = Localizations.GetString(LocalizationEnum.you_have_taken_the_maximum_number_boosters_on_the_1_2_0_level, 0);
            }
        }
        else
        {
            titleLabel.text = Localizations.GetString(LocalizationEnum.reach_x_level_to_get_rewards_for_boosters_on_this_level, 0);
        }

        // Width is set to zero and height kept; the unchanged height is returned.
        float previousHeight = thisTransform.sizeDelta.y;
        thisTransform.sizeDelta = new Vector2(0, previousHeight);

        return previousHeight;
    }
}
