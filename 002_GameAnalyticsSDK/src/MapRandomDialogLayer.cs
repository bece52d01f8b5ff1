/*
 * Shows the dialog for the multiplayer map point: win and loss counts, a description that depends
 * on whether the player's title is high enough, fight and cancel buttons, difficulty and a skills
 * panel. A quick-view panel can replace the standard view. OpenWithCurrentPoint picks the point
 * and routes it through MapInfo.OpenInterace, and the static SetMapPoint fills and animates the
 * instance. The point and dialogState are shared with OnFightButtonClick, which moves the state to
 * ProcessingOnServer to replace the buttons with a progress bar until the server reply closes the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapRandomDialogLayer : BaseLayer
{
    public static MapRandomDialogLayer instance;

    public DialogComponent contentScript;
    public Text winCount;
    public Text loseCount;
    public Text titleText;
    public Text descriptionText;
    public GameObject statisticObject;
    public GameObject cancelButton;
    public GameObject fightButton;
    public Text txt_cancel;
    public Text txt_fight;
    public QuadProcessBar processBar;

    public LeaderBoardHorizontalComponent leaderBoardComponent;
    public LeaderBoardQuickViewComponent quickViewComponent;
    public GameObject standardViewObject;
    public FastSkillsPanel fastSkillPanel;
    public Text difficultyLabel;
    public Text difficulty;

    private MapCatalog.MapPoint currentPoint;
    private BaseMapDialog.DialogState dialogState;

    protected override void Init()
    {
        this.depth_level = 30;
    }

    public static void OpenWithCurrentPoint()
    {
        int id = -1;
        // Finds the lowest i from 0 to 9 that has an existing Multiplayer_i point. If none exists,
        // nothing is opened.
        for (int i = 0; i < 10; i++)
        {
            if (MapCatalog.IsMapPointExist("Multiplayer_" + i.ToString()))
            {
                id = i;
                break;
            }
        }
        if (id != -1)
        {
            // Picks the point for the player's level minus one, but never below the first existing
            // id. With first id 2, level 5 gives Multiplayer_4 and level 1 gives Multiplayer_2.
            string mapId = "Multiplayer_" + Mathf.Max(PlayerData.preferences.level - 1, id);

            MapCatalog.MapPoint point = MapCatalog.GetPoint(mapId);
            // A title requirement above the player's level opens the dialog in TitleMismatch
            // state, which hides the stats and buttons.
            if (point.titleNeeded > PlayerData.preferences.level)
            {
                MapInfo.OpenInterace(point, BaseMapDialog.DialogState.TitleMismatch, false);
            }
            else
            {
                MapInfo.OpenInterace(point, BaseMapDialog.DialogState.ChooseAction, false);
            }
        }
    }

    public static void SetMapPoint(MapCatalog.MapPoint point, BaseMapDialog.DialogState newState)
    {
        // Does nothing when no instance has been created yet.
        if (instance != null)
        {
            // Each opening starts from the standard view with the leaderboard hidden, undoing any
            // earlier ShowDetails.
            instance.ShowStandardView();
            instance.currentPoint = point;
            instance.dialogState = newState;

            instance.SetContentValues();
            instance.SetContentVisibleState();

            instance.leaderBoardComponent.gameObject.SetActive(false);
            instance.fastSkillPanel.SetSkillsData(true);

            instance.contentScript.ResetTrackedRenderers();
            // ShowLeaderboardData runs only after the show animation completes.
            instance.contentScript.ShowContent(
                () =>
                {
                    instance.ShowLeaderboardData();
                }
                );

            instance.difficulty.text = PlayerData.GetDifficultyLevelText(point);
            instance.difficulty.color = PlayerData.GetDifficultyLevelColor(point);
        }
    }

    public void SetContentValues()
    {
        winCount.text = PlayerData.preferences.MapPointProgress(currentPoint.id).winCount.ToString();
        loseCount.text = PlayerData.preferences.MapPointProgress(currentPoint.id).loseCount.ToString();

        if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
        {
            // A requirement of exactly 2 selects one mismatch text, and any other requirement
            // selects the second. Mismatch text is shown in red, normal text in white.
            if (currentPoint.titleNeeded == 2)
            {
                descriptionText.text = Localizations.GetString(LocalizationEnum.Choose_57, 0);
            }
            else
            {
                descriptionText.text = Localizations.GetString(LocalizationEnum.Choose_58, 0);
            }

            descriptionText.color = Color.red;
        }
        else
        {
            descriptionText.text = Localizations.GetString(LocalizationEnum.Choose_59, 0);
            descriptionText.color = Color.white;
        }
    }

    public void SetContentVisibleState()
    {
        // The bar is hidden first so that only ProcessingOnServer turns it on. That state leaves
        // the statistics block as it was.
        processBar.gameObject.SetActive(false);
        if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
        {
            statisticObject.SetActive(false);
            cancelButton.SetActive(false);
            fightButton.SetActive(false);
        }
        else if (dialogState == BaseMapDialog.DialogState.ProcessingOnServer)
        {
            cancelButton.SetActive(false);
            fightButton.SetActive(false);
            processBar.gameObject.SetActive(true);
            processBar.StartAnimation();
        }
        else
        {
            statisticObject.SetActive(true);
            cancelButton.SetActive(true);
            fightButton.SetActive(true);
        }
    }

    public void SetContentPositions()
    {
    }

    public void OnFightButtonClick()
    {
        if (PlayerData.preferences.LivesCount > 0 || PlayerData.preferences.healthSubscription > 0)
        {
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
        // The close button inside the content closes the dialog in any state.
        contentScript.button_close.onClick.AddListener(() =>
        {
            this.CloseDialog();
        });
        this.HandleBackAction();
    }

    public void OnBackPressed()
    {
        // A back press closes the dialog only in TitleMismatch or AwardInCooldown, whereas
        // OnBackActionApply closes it in every state.
        if (dialogState == BaseMapDialog.DialogState.TitleMismatch || dialogState == BaseMapDialog.DialogState.AwardInCooldown)
        {
            CloseDialog();
        }
    }

    public override bool OnBackActionApply()
    {
        CloseDialog();
        return true;
    }

    public void CloseDialog()
    {
        contentScript.HideContent(() =>
        {
            this.Hide();
        });
    }
    protected override void OnShow()
    {
        OnResize();
    }

    public void ShowLeaderboardData()
    {
    }
    #region QuickView

    public void ShowStandardView()
    {
        standardViewObject.SetActive(true);
        this.quickViewComponent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Replaces the standard view with the quick view for the given row; ShowStandardView switches
    /// back.
    /// </summary>
    public void ShowDetails(LeaderboardShortRowComponent detailedRow)
    {
        standardViewObject.SetActive(false);
        this.quickViewComponent.gameObject.SetActive(true);
        this.quickViewComponent.ShowDetails(detailedRow);
    }
    #endregion
    protected override void OnResize()
    {
        titleText.fontSize = DynamicFont.GetFontSizeByAspect(55, 65);
        descriptionText.fontSize = DynamicFont.GetFontSizeByAspect(35, 45);
        txt_cancel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
        txt_fight.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
        // The quick view is resized together with the dialog text even while it is hidden.
        this.quickViewComponent.OnResize();
    }

    void Update()
    {
    }
    #endregion
}
