/*
 * Shows a dialog for a quest point on the map: a title and text, up to four action buttons with
 * caller-supplied callbacks, a portrait or icon for the point, its difficulty and, optionally, a
 * quick skills panel. Callers fill it with SetText, SetButtons and SetMapPoint, then play the show
 * animation with StartShowDialog. A click on button N runs the Nth stored action. The current
 * point and dialogState are shared by SetMapPoint, the content setters and OnFightButtonClick,
 * which switches the state to ProcessingOnServer to replace the buttons with a progress bar until
 * the server call closes the dialog. The back action either closes the dialog or fires a chosen
 * button's action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MapQuestDialogLayer : BaseLayer
{
    /// <summary>
    /// Set in Awake to the instance being created, so other code can reach the layer without
    /// holding a reference.
    /// </summary>
    public static MapQuestDialogLayer instance;

    public DialogComponent contentScript;
    public Text titleText;
    public Text descriptionText;
    public WhiteButton[] buttonsObjects;
    public Text[] buttonsText;
    public ImageLoader[] buttonsIcons;
    /// <summary>
    /// Callbacks indexed like the buttons, set by SetButtons and read by OnButtonClick. Their count
    /// does not have to match the number of button texts.
    /// </summary>
    private Action[] buttonActions;
    public FastSkillsPanel fastSkillPanel;
    public Text difficultyLabel;
    public Text difficulty;

    public Image customImage;
    public Image customImageBack;
    public AvatarComponent avatarComponent;
    public QuadProcessBar processBar;

    private MapCatalog.MapPoint currentPoint;
    public BaseMapDialog.DialogState dialogState;

    /// <summary>
    /// -1 means the back action closes the dialog. Any other value is a button index whose action
    /// the back action runs instead. SetButtons resets it to -1, so SetCloseButtonOverrideIndex
    /// must be called after SetButtons.
    /// </summary>
    private int closeButtonOverrideIndex = -1;

    protected override void Init()
    {
        this.depth_level = 30;
    }

    public void SetText(string header, string content)
    {
        titleText.text = header;
        descriptionText.text = content;
    }
    public void SetButtons(string[] buttonTexts, Action[] actions, WhiteButton.ButtonTypes[] buttonType)
    {
        closeButtonOverrideIndex = -1;

        // Walks exactly four slots, so buttonsObjects, buttonsText and buttonsIcons need at least
        // four entries, and slots beyond buttonTexts.Length are hidden. Every slot also loses its
        // icon, so callers that want icons must call SetButtonIconVisibible afterwards.
        for (int buttonIndex = 0; buttonIndex < 4; buttonIndex++)
        {
            SetButtonIconVisibible(buttonIndex, false);
            if (buttonIndex < buttonTexts.Length)
            {
                this.buttonsObjects[buttonIndex].gameObject.SetActive(true);
                this.buttonsObjects[buttonIndex].buttonText.text = buttonTexts[buttonIndex];
                // Centres the row with 380 units between buttons using x = -190*(n-1) + 380*i. So
                // n = 1 gives 0, n = 2 gives -190 and 190, and n = 3 gives -380, 0 and 380. The y
                // position is fixed at -252.
                this.buttonsObjects[buttonIndex].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-190.0f * (buttonTexts.Length - 1) + 380.0f * buttonIndex, -252);
                // A null or too-short type array falls back to BrownType for the remaining
                // buttons.
                if (buttonType != null && buttonIndex < buttonType.Length)
                {
                    buttonsObjects[buttonIndex].SetColoredType(buttonType[buttonIndex]);
                }
                else
                {
                    buttonsObjects[buttonIndex].SetColoredType(WhiteButton.ButtonTypes.BrownType);
                }
            }
            else
            {
                this.buttonsObjects[buttonIndex].gameObject.SetActive(false);
            }
        }
        // The array is stored by reference, so later changes the caller makes to it are seen by
        // OnButtonClick.
        this.buttonActions = actions;
    }

    public void SetButtonIconVisibible(int buttonIndex, bool isVisible)
    {
        buttonsIcons[buttonIndex].gameObject.SetActive(isVisible);
        // With the icon shown, the label moves 25 units left to make room for it. With the icon
        // hidden, the label returns to the centre.
        if (isVisible == false)
        {
            this.buttonsText[buttonIndex].rectTransform.anchoredPosition = Vector2.zero;
        }
        else
        {
            this.buttonsText[buttonIndex].rectTransform.anchoredPosition = new Vector2(-25, 0);
        }
    }

    public void SetCloseButtonOverrideIndex(int newIndex)
    {
        closeButtonOverrideIndex = newIndex;
    }

    public void SetButtonsType(WhiteButton.ButtonTypes[] buttonType)
    {
        // Only recolours the buttons; visibility and actions stay unchanged. A null array is
        // ignored, and entries past the number of button objects are dropped.
        if (buttonType != null)
        {
            for (int buttonIndex = 0; buttonIndex < buttonType.Length; buttonIndex++)
            {
                if (buttonIndex < buttonsObjects.Length)
                {
                    buttonsObjects[buttonIndex].SetColoredType(buttonType[buttonIndex]);
                }
            }
        }
    }

    public void SetMapPoint(MapCatalog.MapPoint point, BaseMapDialog.DialogState newState, bool isNeedSkillsData = true)
    {
        // Point and state are stored before the two content calls because both of them read these
        // fields.
        this.currentPoint = point;
        this.dialogState = newState;

        this.SetContentValues();
        this.SetContentVisibleState();

        // The skills panel appears only when the caller asks for it and the NewSkillsGuide state
        // has reached 3 or more.
        if (isNeedSkillsData && PlayerData.preferences.guides.GetGuideState("NewSkillsGuide") >= 3)
        {
            fastSkillPanel.gameObject.SetActive(true);
            fastSkillPanel.SetSkillsData(true);
        }
        else
        {
            fastSkillPanel.gameObject.SetActive(false);
        }

        difficulty.text = PlayerData.GetDifficultyLevelText(point);
        difficulty.color = PlayerData.GetDifficultyLevelColor(point);
    }

    public void StartShowDialog()
    {
        // Plays the show animation with an empty completion callback, so content must already have
        // been set through SetText, SetButtons and SetMapPoint.
        contentScript.ResetTrackedRenderers();
        contentScript.ShowContent(
            () =>
            {
            }
            );
    }

    public void SetContentValues()
    {
        // All three visuals start hidden, so only the branch matching the point's icon type turns
        // one back on. An icon type with no branch shows nothing.
        avatarComponent.gameObject.SetActive(false);
        customImage.gameObject.SetActive(false);
        customImageBack.gameObject.SetActive(false);

        if (this.currentPoint.icon == MapCatalog.IconType.Lord)
        {
            avatarComponent.gameObject.SetActive(true);
            // titleId becomes titleNeeded + 1 and the avatar id becomes titleId - 2, that is
            // titleNeeded - 1. For titleNeeded 3 this gives titleId 4 and avatar id 2.
            avatarComponent.titleId = currentPoint.titleNeeded + 1;
            avatarComponent.avatarData = new AvatarData(AvatarData.Type.Title, avatarComponent.titleId - 2, 0);
            avatarComponent.isNeedUseMonsterShields = false;

            avatarComponent.isLeftSide = false;
            avatarComponent.UpdateImages();
        }

        if (this.currentPoint.icon == MapCatalog.IconType.Monster)
        {
            avatarComponent.gameObject.SetActive(true);
            // Monster points use the point's level as titleId, level and sublevel for the avatar,
            // and turn monster shields on.
            avatarComponent.titleId = currentPoint.level;
            avatarComponent.avatarData = new AvatarData(AvatarData.Type.Monster, currentPoint.level, currentPoint.sublevel);
            avatarComponent.isNeedUseMonsterShields = true;

            avatarComponent.isLeftSide = false;
            avatarComponent.UpdateImages();
        }

        if (this.currentPoint.icon == MapCatalog.IconType.Battle ||
            this.currentPoint.icon == MapCatalog.IconType.GuardianBattle ||
            this.currentPoint.icon == MapCatalog.IconType.Chest)
        {
            // Without an avatar, Battle gets a generated battle icon and Chest gets a chest icon.
            // GuardianBattle without an avatar shows no visual at all.
            if (this.currentPoint.avatar == null)
            {
                if (this.currentPoint.icon == MapCatalog.IconType.Battle)
                {
                    // Each sprite is loaded together with a matching alpha8 sprite, and the nested
                    // callback builds a material from the pair. The image therefore appears only
                    // once both loads have completed.
                    BundleSprite.GetSpriteFromAsset("newui_navigation_panel_atlas", "NavigationPanel", "battle_icon",
                    (sprite) =>
                    {
                        BundleSprite.GetSpriteFromAsset("newui_navigation_panel_atlas", "NavigationPanel", "battle_icon_alpha8", (sprite2) =>
                        {
                            customImage.gameObject.SetActive(true);
                            customImage.sprite = sprite;
                            customImage.material = BundleSprite.SetSeparateMaterial(sprite, sprite2, true);
                        });
                    });

                    // A second, background layer is loaded the same way and tinted with the
                    // point's iconColor.
                    BundleSprite.GetSpriteFromAsset("newui_navigation_panel_atlas", "NavigationPanel", "battle_icon_color_50",
                    (sprite) =>
                    {
                        BundleSprite.GetSpriteFromAsset("newui_navigation_panel_atlas", "NavigationPanel", "battle_icon_color_50_alpha8", (sprite2) =>
                        {
                            customImageBack.gameObject.SetActive(true);
                            customImageBack.sprite = sprite;
                            customImageBack.material = BundleSprite.SetSeparateMaterial(sprite, sprite2, true);
                            customImageBack.color = currentPoint.iconColor;
                        });
                    });
                }
                else if (this.currentPoint.icon == MapCatalog.IconType.Chest)
                {
                    BundleSprite.GetSpriteFromAsset("newui_mapatlas", "MapAtlas", "icon_chest",
                    (sprite) =>
                    {
                        BundleSprite.GetSpriteFromAsset("newui_mapatlas", "MapAtlas", "icon_chest_alpha8", (sprite2) =>
                        {
                            customImage.gameObject.SetActive(true);
                            customImage.sprite = sprite;
                            customImage.material = BundleSprite.SetSeparateMaterial(sprite, sprite2, true);
                        });
                    });
                }
            }
            else
            {
                // With an avatar set, its data is used directly. A monster avatar takes its own id
                // as titleId and enables shields; any other type uses titleNeeded + 1 without
                // shields.
                avatarComponent.gameObject.SetActive(true);
                avatarComponent.titleId = currentPoint.titleNeeded + 1;
                avatarComponent.avatarData = currentPoint.avatar.Value;
                if (avatarComponent.avatarData.type == AvatarData.Type.Monster)
                {
                    avatarComponent.isNeedUseMonsterShields = true;
                    avatarComponent.titleId = avatarComponent.avatarData.id;
                }
                else
                {
                    avatarComponent.titleId = currentPoint.titleNeeded + 1;
                    avatarComponent.isNeedUseMonsterShields = false;
                }

                avatarComponent.isLeftSide = false;
                avatarComponent.UpdateImages();
            }
        }
    }

    public void SetContentVisibleState()
    {
        // While the server processes the point, every button is hidden and the progress bar is
        // shown. Other states only hide the bar; they do not re-enable buttons, which SetButtons
        // manages.
        if (this.dialogState == BaseMapDialog.DialogState.ProcessingOnServer)
        {
            for (int i = 0; i < buttonsObjects.Length; i++)
            {
                this.buttonsObjects[i].gameObject.SetActive(false);
            }
            this.processBar.gameObject.SetActive(true);
        }
        else
        {
            this.processBar.gameObject.SetActive(false);
        }
    }

    public void SetContentPositions()
    {
    }

    public void OnButtonClick(int number)
    {
        // Indexes past the stored actions, a null array and null entries are all ignored, so a
        // button without an action does nothing.
        if (this.buttonActions != null && number < buttonActions.Length && this.buttonActions[number] != null)
        {
            buttonActions[number]();
        }
    }

    public void OnFightButtonClick()
    {
        // A fight needs at least one life or an active health subscription. Otherwise the no-lives
        // dialog opens and a ShowNoLives statistics event is sent with the map source.
        if (PlayerData.preferences.LivesCount > 0 || PlayerData.preferences.healthSubscription > 0)
        {
            // The result callback closes the dialog. The state switches to ProcessingOnServer
            // right after the request is sent, hiding the buttons so they cannot be pressed again
            // in the meantime.
            MapInfo.ProcessMapPoint(this.currentPoint.id, new ResultAction(() =>
            {
                this.CloseDialog();
            }));
            this.dialogState = BaseMapDialog.DialogState.ProcessingOnServer;
            this.SetContentVisibleState();
        }
        else
        {
            NotEnoughBattlesDialogLayer.ShowDialog(null);
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowNoLives,
                (int)ServerOperations.ShowNoLivesSource.map);
        }
    }

    #region system

    void Awake()
    {
        instance = this;
        this.HandleBackAction();
    }

    public void OnBackPressed()
    {
        // With no override, the back action closes the dialog. With an override, it behaves like a
        // click on that button, which does nothing if that index has no action.
        if (closeButtonOverrideIndex == -1)
        {
            CloseDialog();
        }
        else
        {
            OnButtonClick(closeButtonOverrideIndex);
        }
    }

    public override bool OnBackActionApply()
    {
        OnBackPressed();
        // Always returns true after running OnBackPressed.
        return true;
    }

    public void CloseDialog()
    {
        CloseDialog(null);
    }

    public void CloseDialog(Action onClose)
    {
        // Hide and then onClose run only after the hide animation completes, in that order.
        contentScript.ResetTrackedRenderers();
        contentScript.HideContent(() =>
        {
            Hide();
            if (onClose != null)
            {
                onClose();
            }
        });
    }
    protected override void OnShow()
    {
        // Font sizes are recomputed on every show as well as on every resize.
        OnResize();
    }

    protected override void OnResize()
    {
        // DynamicFont picks each size from a min/max pair by aspect. The description uses best-fit
        // text, so only its upper size limit changes.
        titleText.fontSize = DynamicFont.GetFontSizeByAspect(55, 65);
        descriptionText.resizeTextMaxSize = DynamicFont.GetFontSizeByAspect(35, 45);
        for (int i = 0; i < buttonsText.Length; i++)
        {
            buttonsText[i].fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
        }
    }
    #endregion
}
