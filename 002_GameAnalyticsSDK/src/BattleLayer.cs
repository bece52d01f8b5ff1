/*
 * Runs the battle screen's UI through one live instance, set in Awake and reached by static entry
 * points from the battle logic. A turn starts in InitializePlayers or OnTurnComplete: skills are
 * shown or skipped, then ActionAfterShowingSkills starts a delayed timer that reveals the fight
 * button and the power slider. PlayPowerWave drives a sine-shaped power value and a rising block
 * limit over repeated waves. A click, or running out of waves, calls OnFightButtonClick, which
 * hides the interface, calls MadeTurn and pops a power label. The flags isPlayerTurn,
 * isFightButtonAnimated and isSliderShowed and several TimerUnit handles are shared by all of
 * these steps, and ShowWinner and Update's turn countdown also end turns or the battle.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BattleLayer : BaseLayer {
    /// <summary>
    /// Assigned in Awake. Most static helpers return quietly when it is null, but ShowWinner and
    /// SetLimitLiniesPosition use it directly.
    /// </summary>
    public static BattleLayer instance;

    /// <summary>
    /// Index 0 is the first player's side and index 1 the other. ShowWinner gives the win animation
    /// to index 0 when isFirstPlayerWin is true, and OnShow makes only index 1's flag clickable.
    /// </summary>
    public BattlePlayerUIComponent[] playersUI = new BattlePlayerUIComponent[2];

    public ActiveSkillsComponent activeSkillsComponent;
    public SmileComponent smileComponent;

    public Image background;

    public GameObject goToResultMenuButton;
    /// <summary>
    /// Built in ShowWinner and cleared the first time it runs. Both the 4-second auto timer and
    /// GoToResultMenu check it for null, so whichever fires first wins and the other does nothing.
    /// </summary>
    public Action goToResultMenuAction;
    public RectTransform leaveButtonTransform;

    public Text roundText;
    public Text timerText;

    /// <summary>
    /// The whole-second timer value at which the red pulse last restarted. It is reset to 6 at the
    /// start of each turn, and Update lowers it one second at a time.
    /// </summary>
    private float redTime = 6;

    public QuadProcessBar processBar;
    public Text bottomText;

    private WinLabelComponent winLabelComponent;

    public bool isFinishInterfaceShowed;
    public bool isLeaveDialogShowed;

    public bool isNeedShowSmiles;

    /// <summary>
    /// Picks the button that matches the battle's power mode. InitializePlayers deactivates the
    /// other one, so callers always animate the visible one.
    /// </summary>
    public GameObject fightButtonObject{
        get {
            if (Battle.currentBattle != null && Battle.currentBattle.isNeedUsePower) {
                return newFightButton;
            }
            return oldFightButton;
        }
    }

    public GameObject oldFightButton;

    public GameObject newFightButton;

    /// <summary>
    /// Reports false when no battle screen instance exists.
    /// </summary>
    public static bool IsLeaveDialogShowed {
        get {
            if (BattleLayer.instance != null) {
                return BattleLayer.instance.isLeaveDialogShowed;
            }
            return false;
        }
    }

    public Gradient gradientColor;

    public Image[] powerImages;
    public Image[] innerCircleImage;
    public RectTransform[] powerTransforms;

    public GameObject powerObject;

    public Text powerText;

    public Text powerTextShadow;
    public Text powerPercentText;

    public Text powerPercentTextShadow;

    /// <summary>
    /// The power threshold, from the battle's blockLimit up to 1. SetLimitLiniesPosition turns it
    /// into the width of the central slider zone, and OnFightButtonClick compares currentPower
    /// against it.
    /// </summary>
    [NonSerialized]
    public float currentBlockLimit = 0.5f;

    /// <summary>
    /// Set by SetSliderParamemtersByAnimationTime to 1 - |sin(2πt)|, so it stays in 0..1. It peaks
    /// at the slider centre and is 0 at both ends.
    /// </summary>
    [NonSerialized]
    public float currentPower;

    public RectTransform mainSliderObject;
    public RectTransform sliderTransform;

    public Text percentText;

    public RectTransform blockLimitTop;
    public RectTransform blockLimitTop2;
    public RectTransform blockLimitBottom;
    public RectTransform blockLimitBottom2;

    public RectTransform centralPart;

    public Text HintText;

    public GameObject upShield;
    public GameObject downShield;

    public GameObject sword;

    public GameObject bottomPanelObject;

    public Image bottomPanelLeftPart;
    public Image bottomPanelRightPart;

    public GuideHandComponent guideHand;
    public GuideHandComponent guideHandForSkills;

    private bool isBottomPanelShowed;
    private bool isFightButtonAnimated;
    private bool isPlayerTurn;

    public bool IsPlayerTurn {
        get {
            return isPlayerTurn;
        }
    }

    private float animationTimer;

    private TimerUnit bottomPanelTimer;
    private TimerUnit hideInfoPanelTimer;
    private TimerUnit bottomPanelFadeOutTimer;
    public TimerUnit showSliderTimer;

    /// <summary>
    /// Read position in the battle's randValues. Because it starts at 5, the first GetRandomPower
    /// call reads index 5 without shuffling when the array has more than five entries.
    /// </summary>
    private int usedValuesFromArray = 5;

    private bool isSliderAnimationPlaying;
    private bool isSliderShowed;

    private TimerUnit fightButtonShowTimer;

    private LocalizationEnum[] guidePhrases = new LocalizationEnum[] {
        LocalizationEnum.battleGuide1,
        LocalizationEnum.battleGuide2,
        LocalizationEnum.battleGuide3
    };

    private LocalizationEnum[] guideSkillPhrases = new LocalizationEnum[] {
        LocalizationEnum.battleSkillGuide1,
        LocalizationEnum.battleSkillGuide2,
        LocalizationEnum.battleSkillGuide3
    };

    /// <summary>
    /// Speed multipliers for the three power-slider guide steps, indexed by guideState.
    /// PlayPowerWave multiplies the wave time by 2×value and maps the timer's progress through
    /// (t·2·value) mod 1.
    /// </summary>
    private float[] guideSliderPower = new float[] {
        0.37f * 2,
        0.405f * 2,
        0.375f * 2
    };

    /// <summary>
    /// Same role as guideSliderPower, used while the skill guide runs.
    /// </summary>
    private float[] guideSkillsSliderPower = new float[] {
        0.37f * 2,
        0.405f * 2,
        0.405f * 2
    };

    /// <summary>
    /// Counts the waves that have counted toward raising the block limit since the slider was
    /// shown. When it reaches wawesCount, the turn is forced with zero power.
    /// </summary>
    [NonSerialized]
    public float elapsedWawes = 0;
    public float wawesCount = 5;

    /// <summary>
    /// Loaded from the battle in ShowPowerSlider. While it is non-zero the block limit stays at the
    /// battle's base value, and PlayPowerWave spends one safe wave per cycle before elapsedWawes
    /// starts growing.
    /// </summary>
    [NonSerialized]
    private float safeWavesCount = 2;

    /// <summary>
    /// When this is set, the block limit is pinned to blockLimitOverrideValue instead of following
    /// the waves.
    /// </summary>
    [NonSerialized]
    public bool isBlockLimitOverridedBySkills;
    public float blockLimitOverrideValue = 0.9f;

    /// <summary>
    /// Handle to the running wave animation. OnFightButtonClick stops it so the slider freezes at
    /// the clicked power.
    /// </summary>
    private TimerUnit powerTimer;

    /// <summary>
    /// Resets the screen for a battle's first turn: health bars, guide hands, the turn timer's
    /// pulse, the slider, the fight button, skills and flags.
    /// </summary>
    public static void InitializePlayers()
    {
        // reset healths
        BattleLayer.UpdateHealthBar(0, -1);
        BattleLayer.UpdateHealthBar(1, -1);

        if (BattleLayer.instance != null)
        {
            BattleLayer.instance.guideHand.gameObject.SetActive(false);
            BattleLayer.instance.guideHandForSkills.gameObject.SetActive(false);

            BattleLayer.instance.redTime = 6;

            BattleLayer.instance.HidePowerSlider();
            BattleLayer.instance.fightButtonObject.transform.localScale = Vector3.zero;

            BattleLayer.instance.playersUI[0].InitSkills();
            BattleLayer.instance.playersUI[1].InitSkills();

            BattleLayer.instance.activeSkillsComponent.InitSkillsObjects();

            // Skills stay hidden during the power guide, and outside the skill guide until the
            // NewSkillsGuide state reaches 3, the value OnFightButtonClick saves once all three
            // skill guide steps are done. ActionAfterShowingSkills is then called directly instead
            // of as the ShowSkills callback.
            if (Battle.currentBattle.isGuideMode || !Battle.currentBattle.isSkillGuide && PlayerData.preferences.guides.GetGuideState("NewSkillsGuide") < 3) {
                // don't show skills to show smiles sooner
                BattleLayer.instance.activeSkillsComponent.isSkillsShowed = true;
                BattleLayer.instance.activeSkillsComponent.HideSkills();
                BattleLayer.instance.ActionAfterShowingSkills();
            } else {
                BattleLayer.instance.activeSkillsComponent.ShowSkills(BattleLayer.instance.ActionAfterShowingSkills);
            }

            // Must be true before the fight button timer fires, or ShowFightButton's completion
            // hides the button again.
            BattleLayer.instance.isPlayerTurn = true;

            BattleLayer.instance.powerObject.SetActive(false);

            // Only the variant chosen by fightButtonObject stays active.
            if (Battle.currentBattle != null && Battle.currentBattle.isNeedUsePower) {                
                BattleLayer.instance.oldFightButton.SetActive(false);
            } else {                
                BattleLayer.instance.newFightButton.SetActive(false);
            }

            BattleLayer.UpdateFlag(0);
            BattleLayer.UpdateFlag(1);
        }
    }

    /// <summary>
    /// Chooses how long to wait before the slider appears, then either starts the skill guide step
    /// or schedules the fight button and slider. The delay is 0.1 s normally, 1 s in the power
    /// guide, and 3 s when any of the first three active skills can be activated.
    /// </summary>
    private void ActionAfterShowingSkills() {
        float showSliderDelay = 0.1f;

        if (Battle.currentBattle.isGuideMode) {
            showSliderDelay = 1f;
        } else {
            for (int i = 0; i < 3; i++) {
                if (Battle.currentBattle.player.activeSkills[i].IsSkillCanBeActivated(Battle.currentBattle.player)) {
                    showSliderDelay = 3f;
                    break;
                }
            }
        }

        // The skill guide schedules no slider here. The 600-second panel stays up, and the hand
        // points at the skill slot for the current step.
        if (Battle.currentBattle.isSkillGuide) {
            ShowBottomPanel(Localizations.GetString(this.guideSkillPhrases[Battle.currentBattle.guideState]), 600f);
            this.guideHandForSkills.gameObject.SetActive(true);
            // The hand moves 245 units per guide step, so it sits at x = 170, 415 or 660 for steps
            // 0, 1 or 2.
            this.guideHandForSkills.GetComponent<RectTransform>().anchoredPosition = new Vector2(170f + 245f * (float)Battle.currentBattle.guideState, -331f);
            this.guideHandForSkills.StartUsualClickAnimation();

            switch (Battle.currentBattle.guideState) {
            case 0:
                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G47Skill1Guide);
                break;
            case 1:
                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G51Skill2Guide);
                break;
            case 2:
                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G55Skill3Guide);
                break;
            }
        } else {
            // Kept in showSliderTimer so ShowWinner can cancel it. In either guide the fight
            // button is held back here, and PlayPowerWave's completion shows it instead.
            showSliderTimer = Timer.Add(showSliderDelay, delegate {
                showSliderTimer = null;
                if (!Battle.currentBattle.isGuideMode && !Battle.currentBattle.isSkillGuide)
                {
                    ShowFightButton();
                }
                ShowPowerSlider();
            });
        }
    }

    /// <summary>
    /// Scales the slider in over 0.3 s from a starting phase, then starts the first wave. The wave
    /// and safe-wave counters are reset here, so each turn begins at the battle's base block limit.
    /// </summary>
    public void ShowPowerSlider() {
        isSliderAnimationPlaying = true;

        this.mainSliderObject.localScale = Vector3.zero;

        elapsedWawes = 0;
        safeWavesCount = Battle.currentBattle.safeWavesCount;

        // Phases 0.25 and 0.75 put the slider at its right and left ends (sin = ±1), both with
        // power 0, so a normal turn starts at a random end. The guide phase 0.25/p, for example
        // 0.25/0.74 ≈ 0.338, is set to match that step's speed.
        float startValue = 0.75f;
        if (Battle.currentBattle.isGuideMode) {
            startValue = 0.25f / guideSliderPower[Battle.currentBattle.guideState];
        } else if (Battle.currentBattle.isSkillGuide) {
            startValue = 0.25f / guideSkillsSliderPower[Battle.currentBattle.guideState];
        } else if (UnityEngine.Random.value > 0.5f) {
            startValue = 0.25f;
        }

        // Places the slider and limit lines before the scale-in, so the first visible frame
        // already shows the start position.
        SetSliderParamemtersByAnimationTime(startValue);

        Timer.Add(0f, 0.3f, delegate(float animationTime) {
            if (mainSliderObject != null)
            {
                mainSliderObject.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, animationTime);
            }
        }, delegate {
            // isSliderShowed must be true before PlayPowerWave, whose update and completion check
            // it.
            isSliderShowed = true;
            this.isSliderAnimationPlaying = false;
            if (mainSliderObject != null)
            {
                this.PlayPowerWave(startValue);
            }
        });
    }

    /// <summary>
    /// Clearing isSliderShowed right away stops PlayPowerWave's update from moving the slider and
    /// stops its completion from starting another wave. The 0.3 s scale-out is visual only.
    /// </summary>
    public void HidePowerSlider() {
        isSliderAnimationPlaying = true;

        isSliderShowed = false;

        Timer.Add(0.3f, delegate(float animationTime) {
            if (mainSliderObject != null)
            {
                mainSliderObject.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, animationTime);
            }
        }, delegate {
            this.isSliderAnimationPlaying = false;
        });
    }

    /// <summary>
    /// Turns currentBlockLimit into anchors: the central zone spans 0.5 ± 0.5·(1 - limit) of the
    /// width. A limit of 0.5 gives 0.25 to 0.75, and a limit of 1 collapses the zone to the centre
    /// line.
    /// </summary>
    public void SetLimitLiniesPosition() {
        instance.blockLimitTop2.anchorMax = new Vector2(0.5f - 0.5f * (1 - currentBlockLimit), 1);
        instance.blockLimitTop2.anchoredPosition = new Vector2(-25, 0);

        instance.blockLimitBottom2.anchorMin = new Vector2(0.5f + 0.5f * (1 - currentBlockLimit), 0);
        instance.blockLimitBottom2.anchoredPosition = new Vector2(0, 0);

        instance.centralPart.anchorMin = new Vector2(0.5f - 0.5f * (1 - currentBlockLimit), 0);
        instance.centralPart.anchorMax = new Vector2(0.5f + 0.5f * (1 - currentBlockLimit), 1);
        instance.centralPart.anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Called when a turn's exchange has finished. It refreshes the health bars, hides the skill
    /// rows and guide hands, gives the turn back to the player and shows the interface again.
    /// </summary>
    public static void OnTurnComplete() {
        BattleLayer.UpdateHealthBar(0, -1);
        BattleLayer.UpdateHealthBar(1, -1);

        if (BattleLayer.instance != null) {
            BotSmileController.OnRoundComplete();

            BattleLayer.instance.guideHand.gameObject.SetActive(false);
            BattleLayer.instance.guideHandForSkills.gameObject.SetActive(false);

            BattleLayer.instance.playersUI[0].HideSkills();
            BattleLayer.instance.playersUI[1].HideSkills();

            BattleLayer.instance.isPlayerTurn = true;
            BattleLayer.instance.redTime = 6;

            // The smile button, leave button and timer text come back only through this callback,
            // which ShowInterface runs right away rather than after its fade.
            BattleLayer.instance.ShowInterface(delegate {
                if (BattleLayer.instance.isNeedShowSmiles) {
                    BattleLayer.instance.smileComponent.ShowSmileButton();
                }

                BattleLayer.instance.ShowLeaveButton();

                if (Battle.currentBattle.isNeedShowTimer) {
                    BattleLayer.instance.timerText.gameObject.SetActive(true);
                }
            });
        }
    }

    /// <summary>
    /// Quietly ignores the call when the screen or that player's UI does not exist. playerIndex
    /// must be 0 or 1.
    /// </summary>
    public static void UpdateHealthBar(int playerIndex, float delayTime = -1) {
        if (BattleLayer.instance != null && BattleLayer.instance.playersUI != null && BattleLayer.instance.playersUI[playerIndex] != null) {
            BattleLayer.instance.playersUI[playerIndex].UpdateHealthBar(delayTime);
        }
    }

    public static void UpdateFlag(int playerIndex) {
        if (BattleLayer.instance != null && BattleLayer.instance.playersUI != null && BattleLayer.instance.playersUI[playerIndex] != null) {
            BattleLayer.instance.playersUI[playerIndex].UpdateFlag();
        }
    }

    public static void MakeFightButtonVisible() {
    }

    /// <summary>
    /// Ends the battle on screen. It stops any pending slider reveal, then after timeDelay it
    /// clears skills and statuses, plays the flag and sound results, and arms the move to the
    /// result menu.
    /// </summary>
    public static void ShowWinner(bool isFirstPlayerWin, float timeDelay = 0.1f) {
        instance.isFinishInterfaceShowed = true;
        InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.BattleFinish);
        // Without this stop, a pending ActionAfterShowingSkills timer could show the slider and
        // fight button after the battle is over.
        if (instance.showSliderTimer != null)
        {
            Timer.Stop(ref instance.showSliderTimer);
        }
        
        // Sends a guide statistics event only when the guide "stat" counter is exactly 9 or
        // exactly 59.
        if (PlayerData.Guides["stat"] == 9) {
            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G09EndBattleGuide);
        }

        if (PlayerData.Guides["stat"] == 59) {
            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G59EndSecondBattle);
        }

        Timer.Add(timeDelay, delegate {
            instance.activeSkillsComponent.HideSkills();

            instance.playersUI[0].statusesComponent.DeleteAllStatuses();
            instance.playersUI[1].statusesComponent.DeleteAllStatuses();

            instance.playersUI[0].HideSkills();
            instance.playersUI[1].HideSkills();
            
            // The winner's flag gets the win animation and the other side gets the lose animation.
            instance.playersUI[isFirstPlayerWin ? 0 : 1].PlayFlagWinAnimation();
            instance.playersUI[isFirstPlayerWin ? 1 : 0].PlayFlagLoseAnimation();

            instance.smileComponent.HideSmileButton();

            // Stopping a running show animation first keeps its completion from acting after the
            // battle ends.
            if (instance.fightButtonShowTimer != null) {
                Timer.Stop(ref instance.fightButtonShowTimer);
            }
            // The button and slider are hidden only if the button is visibly scaled up, which
            // skips HideFightButton's own zero-scale early return.
            if (instance.fightButtonObject.transform.localScale.x > 0.1f) {
                instance.HideFightButton();
                instance.HidePowerSlider();
            }
            instance.HideLeaveButton();

            instance.winLabelComponent.ShowWinLabel();

            if (!isFirstPlayerWin) {
                PlaySound.playSound("menu/LoseFight", 1f);
            } else {
                PlaySound.playSound("menu/WinFight", 1f);
                PlaySound.playSound("menu/Fireworks", 1f);
            }

            PlaySound.PauseGameMusic();

            // This action is reached from both the 4-second timer and the result button. It clears
            // itself first, so the friend dialog or result menu is opened only once.
            instance.goToResultMenuAction = delegate {
                if (BattleLayer.instance != null) {
                    BattleLayer.instance.goToResultMenuAction = null;
                }
                // The enemy is offered as a friend only when the battle asks for it and the enemy
                // is not already a server friend. Closing the dialog either way goes to the result
                // menu.
                if (Battle.currentBattle.isNeedShowFriendDialog && !FriendsManager.isServerFriend(Battle.currentBattle.enemy.serverId)) {
                    AddFriendDialogLayer.SetButtonsText(Localizations.GetString(LocalizationEnum.addEnemiesToFriends), Localizations.GetString(LocalizationEnum.general_add), Localizations.GetString(LocalizationEnum.gridMenuNo));

                    AddFriendDialogLayer.ShowWithParameters(Battle.currentBattle.enemy.experienceLevel, 
                        Battle.currentBattle.enemy.avatarData, 
                        Battle.currentBattle.enemy.alias, 
                        delegate (Action<string> actionOnComplete){
                            FriendsManager.AddNewFriend(Battle.currentBattle.enemy.serverId, actionOnComplete);
                        }, () => {
                            Battle.currentBattle.GoToResultMenu();
                    });
                } else {
                    Battle.currentBattle.GoToResultMenu();
                }
            };

            Timer.Add(4, delegate{
                if (BattleLayer.instance != null && BattleLayer.instance.goToResultMenuAction != null) {
                    BattleLayer.instance.goToResultMenuAction();
                }
            });

            instance.goToResultMenuButton.SetActive(true);
        });
    }
        
    /// <summary>
    /// Slides the leave button down over 0.3 s from y = 311.6 to y = -38.4, keeping its current x.
    /// </summary>
    public void ShowLeaveButton() {
        Vector3 startPosition = leaveButtonTransform.anchoredPosition;
        startPosition.y = 311.6f;

        Vector3 endPosition = leaveButtonTransform.anchoredPosition;
        endPosition.y = -38.4f;

        Timer.Add(0.3f, delegate(float animationTime) {
            leaveButtonTransform.anchoredPosition = Vector2.Lerp(startPosition, endPosition, animationTime);
        });

    }

    /// <summary>
    /// Slides the button 350 units up from wherever it is. From the shown position of -38.4 that
    /// ends at 311.6, the same start point ShowLeaveButton uses.
    /// </summary>
    public void HideLeaveButton() {
        Vector3 startPosition = leaveButtonTransform.anchoredPosition;
        Timer.Add(0.3f, delegate(float animationTime) {
            if (leaveButtonTransform != null) {
                leaveButtonTransform.anchoredPosition = Vector2.Lerp(startPosition, new Vector3(startPosition.x, startPosition.y + 350), animationTime);
            }
        });

    }

    /// <summary>
    /// Scales the fight button in over 0.3 s while its power rings grow to 0.1. A call during any
    /// button animation is ignored.
    /// </summary>
    public void ShowFightButton() {
        RectTransform fightButtontransform = (RectTransform)fightButtonObject.transform;
        if (isFightButtonAnimated) {
            return;
        }

        isFightButtonAnimated = true;

        // Rings are reset to red, with the inner circle at the gradient's low end and zero scale,
        // so each reveal starts from the same look.
        for (int i = 0; i < powerImages.Length; ++i) {
            powerImages[i].color = new Color(1, 0, 0, 1);
            innerCircleImage[i].color = this.gradientColor.Evaluate(0);
            powerTransforms[i].localScale = new Vector3(0, 0, 0);
        }

        // Kept in fightButtonShowTimer so ShowWinner can stop it mid-animation.
        this.fightButtonShowTimer = Timer.Add(0.3f, delegate(float animationTime) {
            if (fightButtontransform != null)
            {
                fightButtontransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, animationTime);

                for (int i = 0; i < powerImages.Length; ++i)
                {
                    float size = Mathf.Lerp(0, 0.1f, animationTime);
                    powerTransforms[i].localScale = new Vector3(size, size, size);
                }
            }
        }, delegate {
            // isFightButtonAnimated is cleared here because HideFightButton ignores calls while a
            // show is running.
            this.fightButtonShowTimer = null;
            isFightButtonAnimated = false;

            if (fightButtontransform != null)
            {
                // In power mode, the moment the button finished appearing is stored on the battle.
                if (Battle.currentBattle != null && Battle.currentBattle.isNeedUsePower)
                {
                    Battle.currentBattle.fightButtonShowTime = DateTime.Now;
                }
                // If the turn ended while the button was animating in, the hide request was
                // ignored during the animation, so the button and slider are hidden now.
                if (!isPlayerTurn)
                {
                    HideFightButton();
                    HidePowerSlider();
                }
            }

            if (Battle.currentBattle.isSkillGuide) {
                switch (Battle.currentBattle.guideState) {
                case 0:
                    ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G49Skill1Button);
                    break;
                case 1:
                    ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G53Skill2Button);
                    break;
                case 2:
                    ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G57Skill3Button);
                    break;
                }
            }
        });
    }

    /// <summary>
    /// Fisher–Yates shuffle, done in place: each pass swaps the last unsorted slot with a random
    /// index below it. Arrays of length 0 or 1 are left as they are.
    /// </summary>
    void Shuffle<T>(T[] array) {
        int n = array.Length;
        System.Random rnd = new System.Random();
        while (n > 1) {
            // rnd.Next(n--) picks k in 0..n-1 before n is decremented, so the swap partner for
            // slot n-1 may be that slot itself.
            int k = rnd.Next(n--);
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }

    /// <summary>
    /// Hands out randValues in order and reshuffles the battle's array in place whenever the read
    /// position reaches its end.
    /// </summary>
    public float GetRandomPower() {
        if (usedValuesFromArray >= Battle.currentBattle.randValues.Length) {
            Shuffle(Battle.currentBattle.randValues);
            usedValuesFromArray = 0;
        }

        float powerValue = Battle.currentBattle.randValues[usedValuesFromArray];
        usedValuesFromArray++;

        return powerValue;
    }

    /// <summary>
    /// Moves the slider knob to x = sin·295, from -295 to 295, and shows currentPower as a rounded
    /// percent. For example, a power of 0.456 shows "46%".
    /// </summary>
    private void SetSliderPosition(float animationValue) {
        if (sliderTransform != null) {
            sliderTransform.anchoredPosition = new Vector2(animationValue * 295, -37);
            percentText.text = Mathf.RoundToInt(this.currentPower * 100).ToString() + "%";
        }
    }

    /// <summary>
    /// Maps a phase in 0..1 to the slider position, currentPower and currentBlockLimit, then
    /// refreshes the limit lines and the knob.
    /// </summary>
    public void SetSliderParamemtersByAnimationTime(float animationTime) {
        // Lerp(0, 1, t) clamps the phase to 0..1. A phase of 0 gives sin 0, power 1 and the knob
        // at the centre. A phase of 0.25 gives sin 1, power 0 and the knob at +295.
        float sinusInput = Mathf.Sin(2 * Mathf.PI * Mathf.Lerp(0, 1, animationTime));

        float result = 1 - Mathf.Abs(sinusInput);

        this.currentPower = result;

        if (this.isBlockLimitOverridedBySkills) {
            this.currentBlockLimit = this.blockLimitOverrideValue;
        } else {
            // After the safe waves, the limit rises linearly from blockLimit toward 1 as waves
            // pass. For example, with blockLimit 0.5, wawesCount 5, 2 elapsed waves and phase 0.5,
            // the limit is 2.5/5·0.5 + 0.5 = 0.75.
            if (safeWavesCount == 0) {
                currentBlockLimit = (this.elapsedWawes + animationTime) / this.wawesCount * (1 - Battle.currentBattle.blockLimit) + Battle.currentBattle.blockLimit;
            } else {
                currentBlockLimit = Battle.currentBattle.blockLimit;
            }
        }



        SetLimitLiniesPosition();
        SetSliderPosition(sinusInput);
    }

    /// <summary>
    /// Runs one wave of the slider. In the guides it then shows the fight button and a hint.
    /// Otherwise it counts the wave and either starts the next one or forces the turn.
    /// </summary>
    public void PlayPowerWave(float additionalValue) {

        float waveTime = Battle.currentBattle.waveTime;
        // The first wave starts at the phase chosen in ShowPowerSlider. Later waves are chained
        // with 0 and begin at phase 0.
        float waveStartTime = waveTime * additionalValue;

        // Guide steps stretch the wave by 2·p and pick their own start value, so the slider moves
        // at the speed set for that step.
        if (Battle.currentBattle.isGuideMode) {
            waveTime *= 2 * this.guideSliderPower[Battle.currentBattle.guideState];
            waveStartTime = 0.25f / this.guideSliderPower[Battle.currentBattle.guideState];
        } else if (Battle.currentBattle.isSkillGuide) {
            waveTime *= 2 * this.guideSkillsSliderPower[Battle.currentBattle.guideState];
            waveStartTime = 0.25f / this.guideSkillsSliderPower[Battle.currentBattle.guideState];
        }

        this.powerTimer = Timer.Add(waveStartTime, waveTime, delegate(float animationTime) {
            // Updates stop once HidePowerSlider clears isSliderShowed, even though the timer keeps
            // running.
            if (instance != null && this.isSliderShowed) {
                if (Battle.currentBattle.isGuideMode) {
                    SetSliderParamemtersByAnimationTime((animationTime * 2 * this.guideSliderPower[Battle.currentBattle.guideState]) % 1);
                } else if (Battle.currentBattle.isSkillGuide) {
                    SetSliderParamemtersByAnimationTime((animationTime * 2 * this.guideSkillsSliderPower[Battle.currentBattle.guideState]) % 1);
                } else {
                    SetSliderParamemtersByAnimationTime(animationTime);
                }
            }
        }, delegate {
            // In either guide only one wave plays, and the fight button and hand then wait for the
            // player.
            if (BattleLayer.instance != null) {
                if (Battle.currentBattle.isGuideMode) {
                    switch (Battle.currentBattle.guideState) {
                    case 0:
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G03StartBattleGuide);
                        break;
                    case 1:
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G05ShieldGuide);
                        break;
                    case 2:
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G07MaxStrikeGuide);
                        break;
                    }
                    ShowFightButton();
                    ShowBottomPanel(Localizations.GetString(this.guidePhrases[Battle.currentBattle.guideState]), 600f);
                    this.guideHand.gameObject.SetActive(true);
                    this.guideHand.StartUsualClickAnimation();
                } else if (Battle.currentBattle.isSkillGuide) {
                    ShowFightButton();
                    this.guideHand.gameObject.SetActive(true);
                    this.guideHand.StartUsualClickAnimation();
                    ShowBottomPanel(Localizations.GetString(LocalizationEnum.attackHint), 600f);
                } else {
                    // if there was round passed, then elapsed waves counter will increase
                    if (safeWavesCount <= 0) {
                        elapsedWawes += 1;
                    } else {
                        safeWavesCount -= 1;
                    }

                    // Once all waves are used up, the turn is taken automatically with power 0 and
                    // a block limit of 1.
                    if (elapsedWawes >= wawesCount) {
                        currentPower = 0;
                        currentBlockLimit = 1;
                        OnFightButtonClick();
                    } else {
                        if (isSliderShowed) {
                            this.PlayPowerWave(0);
                        }
                    }
                }
            }
        });
    }
    
    /// <summary>
    /// Scales the fight button out over 0.3 s. It does nothing while a show or hide is animating or
    /// when the button is already at zero scale.
    /// </summary>
    public void HideFightButton() {
        RectTransform fightButtontransform = (RectTransform)fightButtonObject.transform;
        
        if (isFightButtonAnimated || fightButtontransform.localScale.x == 0) {
            return;
        }
        
        isFightButtonAnimated = true;
        
        Timer.Add(0.3f, delegate(float animationTime) {
            if (fightButtontransform != null)
            {
                fightButtontransform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, animationTime);
            }
        }, delegate {
            isFightButtonAnimated = false;
        });
    }

    /// <summary>
    /// Shown only for the battle types checked in OnFightButtonClick, and hidden again by
    /// ShowInterface.
    /// </summary>
    public static void ShowWaitBar() {
        if (instance != null) {
            instance.processBar.gameObject.SetActive(true);
            instance.processBar.StartAnimation();
        }
    }

    public static void HideWaitBar() {
        if (instance != null) {
            instance.processBar.gameObject.SetActive(false);
        }
    }

    public static void ShowBottomPanel(string text, float showTime = 1.5f) {
        // On a fresh show, the panels fade to 0.66 alpha and the text to 1 over 0.25 s, then
        // everything hides after showTime. If the panel is already shown, only the text changes
        // and the hide timer restarts; during the fade-in, the fade's end schedules the hide
        // instead. A show during the fade-out stops it and starts afresh.
        if (instance != null && instance.bottomPanelFadeOutTimer != null) {
            Timer.Stop(ref instance.bottomPanelFadeOutTimer);
            instance.isBottomPanelShowed = false;
        }
        if (instance != null && instance.bottomPanelTimer == null && !instance.isBottomPanelShowed) {
            if (instance.hideInfoPanelTimer != null)
            {
                Timer.Stop(ref instance.hideInfoPanelTimer);
            }

            instance.bottomPanelObject.SetActive(true);
            instance.isBottomPanelShowed = true;
            instance.bottomText.text = text;
            Color textColor = instance.bottomText.color;
            textColor.a = 0;
            instance.bottomText.color = textColor;
            instance.bottomPanelLeftPart.color = new Color(1,1,1,0);
            instance.bottomPanelRightPart.color = new Color(1,1,1,0);
            instance.bottomPanelTimer = Timer.Add(0.25f, delegate(float animationTime) {
                if (instance != null && instance.bottomPanelLeftPart != null) {
                    float alpha = Mathf.Lerp(0, 0.66f, animationTime);
                    instance.bottomPanelLeftPart.color = new Color(1, 1, 1, alpha);
                    instance.bottomPanelRightPart.color = new Color(1, 1, 1, alpha);
                    // Guide hints use white text and normal hints use red. HideBottomPanel keeps
                    // the same choice while fading.
                    if (Battle.currentBattle.isGuideMode || Battle.currentBattle.isSkillGuide) {
                        instance.bottomText.color = new Color(1, 1, 1, animationTime);
                    } else {
                        instance.bottomText.color = new Color(1,0,0, animationTime);
                    }
                }
            }, delegate {
                if (instance != null) {
                    instance.bottomPanelTimer = null;
                    // The hide countdown starts only once the fade-in finishes, so the panel stays
                    // up for showTime after it is fully visible.
                    instance.hideInfoPanelTimer = Timer.Add(showTime, delegate {
                        HideBottomPanel();
                    });
                }
            });
        } else if (instance != null && instance.isBottomPanelShowed) {
            if (instance.hideInfoPanelTimer != null)
            {
                Timer.Stop(ref instance.hideInfoPanelTimer);
            }

            if (instance.bottomPanelTimer == null)
            {
                instance.hideInfoPanelTimer = Timer.Add(showTime, delegate {
                    HideBottomPanel();
                });
            }
            
            instance.bottomText.text = text;
        }
    }

    /// <summary>
    /// Cancels any pending fade-in or hide countdown, then fades the panels from 0.66 to 0 and the
    /// text to 0 over 0.3 s before deactivating the panel.
    /// </summary>
    public static void HideBottomPanel() {
        if (instance != null) {
            if (instance.bottomPanelTimer != null) {
                Timer.Stop(ref instance.bottomPanelTimer);
            }
            if (instance.hideInfoPanelTimer != null) {
                Timer.Stop(ref instance.hideInfoPanelTimer);
            }

            instance.hideInfoPanelTimer = null;
            // Kept so ShowBottomPanel can stop the fade-out and restart the panel.
            instance.bottomPanelFadeOutTimer = Timer.Add(0.3f, delegate(float animationTime) {
                if (instance != null && instance.bottomPanelLeftPart != null) {
                    float alpha = Mathf.Lerp(0.66f, 0f, animationTime);
                    instance.bottomPanelLeftPart.color = new Color(1,1,1, alpha);
                    instance.bottomPanelRightPart.color = new Color(1,1,1, alpha);

                    if (Battle.currentBattle.isGuideMode || Battle.currentBattle.isSkillGuide) {
                        instance.bottomText.color = new Color(1, 1, 1, 1 - animationTime);
                    } else {
                        instance.bottomText.color = new Color(1, 0, 0, 1 - animationTime);
                    }
                }
            }, delegate {
                instance.isBottomPanelShowed = false;
                instance.bottomPanelFadeOutTimer = null;
                if (instance != null)
                {
                    instance.bottomPanelObject.SetActive(false);
                    instance.bottomPanelTimer = null;
                }
                
            });
        }
    }

    /// <summary>
    /// Commits the player's turn with the current slider value. The same path runs for the
    /// automatic strike when waves run out.
    /// </summary>
    public void OnFightButtonClick() {

        // Clicks are ignored while the button is animating or when the turn already belongs to the
        // other side.
        if (isFightButtonAnimated) {
            return;
        }

        if (!isPlayerTurn) {
            return;
        }

        if (Battle.currentBattle.isGuideMode) {
            switch (Battle.currentBattle.guideState) {
            case 0:
                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G04FirstStrike);
                break;
            case 1:
                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G06ShieldStrike);
                break;
            case 2:
                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G08MaxStrike);
                break;
            }
        }

        if (Battle.currentBattle.isSkillGuide) {
            switch (Battle.currentBattle.guideState) {
            case 0:
                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G50Skill1Strike);
                break;
            case 1:
                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G54Skill2Strike);
                break;
            case 2:
                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G58Skill3Strike);
                break;
            }
        }

        PlaySound.playSound("menu/AttackConfirm", 1f, false, 0.7f);

        if (Battle.currentBattle.isNeedShowTimer) {
            timerText.gameObject.SetActive(false);
        }

        if (Battle.currentBattle.battleType == BattleType.RANDOM_PEOPLE_BATTLE || Battle.currentBattle.battleType == BattleType.CHAT_PEOPLE_BATTLE) {
            BattleLayer.ShowWaitBar();
        }

        // Freezing the wave here keeps currentPower and currentBlockLimit at the clicked values
        // for the label below.
        if (this.powerTimer != null && this.powerTimer.is_active) {
            this.powerTimer.Stop();
        }

        // HideInterface sets isPlayerTurn to false first, which blocks repeated clicks, then runs
        // this callback right away.
        this.HideInterface(delegate {
            if (Battle.currentBattle.isGuideMode || Battle.currentBattle.isSkillGuide) {

                this.guideHand.StartHidingAnimation();
                this.guideHandForSkills.StartHidingAnimation();

                HideBottomPanel();
                // Each strike advances the guide one step. After three steps the guide's state is
                // saved and its mode is switched off, so the next turn plays normally.
                Battle.currentBattle.guideState += 1;

                if (Battle.currentBattle.isGuideMode && Battle.currentBattle.guideState >= guidePhrases.Length) {
                    PlayerData.preferences.guides.SetGuideState("PowerSliderGuide", Battle.currentBattle.guideState);
                    Battle.currentBattle.isGuideMode = false;
                }

                if (Battle.currentBattle.isSkillGuide && Battle.currentBattle.guideState >= guideSkillPhrases.Length) {
                    PlayerData.preferences.guides.SetGuideState("NewSkillsGuide", Battle.currentBattle.guideState);
                    Battle.currentBattle.isSkillGuide = false;
                }
            }

            // The turn is handed to the battle before the power label is built, while currentPower
            // still holds the clicked value.
            Battle.currentBattle.MadeTurn();

            if (Battle.currentBattle != null && Battle.currentBattle.isNeedUsePower) {
                this.powerObject.SetActive(true);

                // The percent text's colour comes from the gradient at the clicked power.
                UnityEngine.Color resultColor = this.gradientColor.Evaluate(this.currentPower);

                float powerTextTouchValue = this.currentPower / 1;

                string percentResultText = string.Empty;

                // Above the block limit, the shown percent is power × the skills' attack change.
                // The label text comes from the first powerLimits entry whose [minValue, maxValue)
                // range holds the power.
                if (this.currentPower > this.currentBlockLimit) {
                    percentResultText = Mathf.RoundToInt(100 * this.currentPower * Battle.currentBattle.GetSkillsAttackPowerChange(Battle.currentBattle.player)) + Battle.currentBattle.powerLabelPostfix;

                    for (int i = 0; i < Battle.currentBattle.powerLimits.Length; ++i) {
                        if (powerTextTouchValue >= Battle.currentBattle.powerLimits[i].minValue && powerTextTouchValue < Battle.currentBattle.powerLimits[i].maxValue) {
                            if (!string.IsNullOrEmpty(Battle.currentBattle.powerLimits[i].textKey)) {
                                powerText.text = Localizations.GetString(Battle.currentBattle.powerLimits[i].textKey);
                            } else {
                                powerText.text = string.Empty;
                            }
                            break;
                        }
                    }
                } else {
                    // At or below the limit, the percent is mapped into 50–100% of the limit. For
                    // example, power 0.3 with limit 0.6 gives Lerp(0.5, 1, 0.5) = 0.75, so 75%
                    // before the skills' change, and the label uses powerLimits[0].
                    float powerPercent = Mathf.Lerp(0.5f, 1, this.currentPower/this.currentBlockLimit);
                    // An activated final-hit skill has its attackPowerChange zeroed here, before
                    // GetSkillsAttackPowerChange is read for the percent.
                    for (int i = 0; i < Battle.currentBattle.player.activeSkills.Count; ++i) {
                        if (Battle.currentBattle.player.activeSkills[i].skillId == BaseSkill.SkillsNames.SkillActiveFinalHit && Battle.currentBattle.player.activeSkills[i].isSkillActivated) {
                            Battle.currentBattle.player.activeSkills[i].attackPowerChange = 0;
                        }
                    }
                    percentResultText = Mathf.RoundToInt(100 * powerPercent * Battle.currentBattle.GetSkillsAttackPowerChange(Battle.currentBattle.player)) + Battle.currentBattle.powerLabelPostfix;
                    
                    if (!string.IsNullOrEmpty(Battle.currentBattle.powerLimits[0].textKey)) {
                        powerText.text = Localizations.GetString(Battle.currentBattle.powerLimits[0].textKey);
                    } else {
                        powerText.text = string.Empty;
                    }
                }
                powerTextShadow.text = powerText.text;
                powerPercentText.text = percentResultText;
                powerPercentTextShadow.text = powerPercentText.text;

                // The label starts at zero scale and full opacity, then pops in and fades out
                // below.
                powerObject.transform.localScale = Vector3.zero;
                powerText.color = new Color(1, 1, 0, 1);
                powerTextShadow.color = new Color(0, 0, 0, 1);

                powerPercentText.color = resultColor;
                powerPercentTextShadow.color = new Color(0, 0, 0, 1);

                Timer.Add(0.5f, delegate(float animationTime) {
                    // Scale grows with power: 1 at minimalPower and 1.3 at power 1. The factor
                    // sin(0.7πt)/sin(0.7π) overshoots to about 1.24 near t ≈ 0.71 and settles at 1
                    // when t = 1.
                    float powerCoef = 1 + (this.currentPower - Battle.currentBattle.minimalPower) / (1 - Battle.currentBattle.minimalPower) * 0.3f;
                    this.powerObject.transform.localScale = new Vector3(powerCoef, powerCoef, powerCoef) * Mathf.Sin(animationTime * 0.7f * Mathf.PI) / Mathf.Sin(0.7f * Mathf.PI);
                }, delegate {
                    
                    Timer.Add(-0.5f, 0.5f, delegate (float animationTime) {
                        float value = Mathf.SmoothStep(1, 0, animationTime);
                        this.powerText.color = new Color(1, 1, 0, Mathf.SmoothStep(1, 0, animationTime));

                        this.powerTextShadow.color = new Color(0, 0, 0, value);

                        resultColor.a = value;
                        this.powerPercentText.color = resultColor;
                        this.powerPercentTextShadow.color = new Color(0, 0, 0, value);
                    },
                     delegate {
                         this.powerObject.SetActive(false);
                     });
                });
            }
        });
    }

    /// <summary>
    /// Ends the player's input phase: it clears the turn flag, hides skills and the leave button,
    /// fades the background and hides the button and slider. It runs actionAfterHide right away,
    /// not after the fades.
    /// </summary>
    public void HideInterface(Action actionAfterHide) {
        isPlayerTurn = false;
        activeSkillsComponent.HideSkills();

        instance.HideLeaveButton();

        // Clears the battle's time-out help flag each time the interface hides.
        Battle.currentBattle.isTimeOutAndNeedHelp = false;

        Timer.Add(0.3f, delegate(float animationTime) {
            if (background != null) {
                background.color = new Color(0, 0, 0, Mathf.Lerp(0.4f, 0f, animationTime));
            }
        }, delegate {
            background.gameObject.SetActive(false);
        });

        HideFightButton();
        HidePowerSlider();
        ShowRoundLabel();

        if (actionAfterHide != null) {
            actionAfterHide();
        }
    }

    /// <summary>
    /// Starts a new input phase: it hides the wait bar for the two battle types that show it,
    /// brings back skills or goes straight to the slider timer, fades the background in, then runs
    /// actionAfterShow right away.
    /// </summary>
    public void ShowInterface(Action actionAfterShow) {
        if (Battle.currentBattle.battleType == BattleType.RANDOM_PEOPLE_BATTLE || Battle.currentBattle.battleType == BattleType.CHAT_PEOPLE_BATTLE) {
            BattleLayer.HideWaitBar();
        }


        // Same skill-visibility rule as InitializePlayers.
        if (Battle.currentBattle.isGuideMode || !Battle.currentBattle.isSkillGuide && PlayerData.preferences.guides.GetGuideState("NewSkillsGuide") < 3) {
            activeSkillsComponent.HideSkills();
            ActionAfterShowingSkills();
        } else {
            activeSkillsComponent.ShowSkills(this.ActionAfterShowingSkills);
        }



        // HideInterface deactivated the background, so it must be active again before the fade-in.
        background.gameObject.SetActive(true);

        Timer.Add(0.3f, delegate(float animationTime) {
            background.color = new Color(0, 0, 0, Mathf.Lerp(0, 0.4f, animationTime));
        });
        if (actionAfterShow != null) {
            actionAfterShow();
        }
    }

    /// <summary>
    /// Shows "round N", where N is roundCount + 1. When a round limit applies and this is the last
    /// allowed round, a second line is added and the text turns red.
    /// </summary>
    public void ShowRoundLabel() {
        roundText.gameObject.SetActive(true);

        string text = Localizations.GetString(LocalizationEnum.roundWord) + " " +(Battle.currentBattle.roundCount + 1).ToString();
        Color textColor = Color.yellow;

        if (Battle.currentBattle.isNeedUseRoundLimit && Battle.currentBattle.roundCount == BattleCatalog.maxRoundsInBattle - 1) {
            text += "\n" + Localizations.GetString(LocalizationEnum.lastRoundWasWord);
            textColor = Color.red;
        }
        
        roundText.text = text;
        roundText.color = textColor;
        roundText.rectTransform.localScale = Vector3.zero;

        // Pops the label in with the same overshoot curve as the power label, then fades its alpha
        // to 0 and deactivates it.
        Timer.Add(-0.5f, 0.25f, delegate(float animationTime) {
            if (roundText != null)
            {
                roundText.rectTransform.localScale = Vector3.one * Mathf.Sin(animationTime * 0.7f * Mathf.PI) / Mathf.Sin(0.7f * Mathf.PI);
            }
        }, delegate {
            if (roundText != null) {
                Timer.Add(-1f, 0.5f, delegate (float animationTime) {
                    Color color = roundText.color;
                    color.a = 1 - animationTime;
                    roundText.color = color;
                }, delegate {
                    roundText.gameObject.SetActive(false);
                });
            }
        });
    }

    /// <summary>
    /// Opens a yes/no dialog. isLeaveDialogShowed stays true until either button is used, and
    /// IsLeaveDialogShowed exposes it.
    /// </summary>
    public void OnLeaveButtonClick() {
        string text = Localizations.GetString(LocalizationEnum.areYouSureCharacterDataWillBeLost) + "\n";
        text += "<color=red>" + Localizations.GetString(LocalizationEnum.ifYouLeaveRatingWillBeDecreased) + "</color>";
        isLeaveDialogShowed = true;
        DialogLayer.ShowWithText2Buttons(text
            , OnConfirmLeave
            , delegate {
                isLeaveDialogShowed = false;
            }
        , Localizations.GetString(LocalizationEnum.general_yes_txt), Localizations.GetString(LocalizationEnum.general_no_txt), true);
    }

    /// <summary>
    /// Leaving is handed to the battle only when one exists. The flag is cleared in that case.
    /// </summary>
    public void OnConfirmLeave() {
        if (Battle.currentBattle != null) {
            isLeaveDialogShowed = false;
            Battle.currentBattle.OnMainPlayerWantLeaveFromBattle();
        }
    }

    /// <summary>
    /// Lets the result button run the action ShowWinner armed. After the first run the action is
    /// null, so later presses do nothing.
    /// </summary>
    public void GoToResultMenu() {
        if (goToResultMenuAction != null) {
            goToResultMenuAction();
        }
    }

    protected override void Init() {
        isFinishInterfaceShowed = false;

        HandleBackAction();
    }

    /// <summary>
    /// The back action opens the same leave dialog as the leave button.
    /// </summary>
    public override bool OnBackActionApply() {
        OnLeaveButtonClick();

        return true;
    }

    /// <summary>
    /// Prepares the screen each time it is shown, then initialises both players. The order matters:
    /// the wait bar, button flag and bottom panel are reset before InitializePlayers starts any
    /// timers.
    /// </summary>
    protected override void OnShow() {

        goToResultMenuButton.SetActive(false);

        roundText.gameObject.SetActive(false);

        winLabelComponent = WinLabelComponent.InitComponent((RectTransform)instance.transform);

        BattleLayer.HideWaitBar();

        isFightButtonAnimated = false;

        bottomPanelObject.SetActive(false);

        InitializePlayers();

        // Only a real opponent's flag can be clicked.
        playersUI[1].flagComponent.isFlagClickable = Battle.currentBattle.isRealPlayer;

        if (Battle.currentBattle.isRealPlayer) {
            // Smiles are created and shown only after the asset bundle loads, so isNeedShowSmiles
            // turns true later than the rest of OnShow.
            BundleManager.GetAssetBundleAsync("Environment_Smiles", delegate {
                smileComponent.CreateSmilesSet(PlayerData.preferences.isMale == 1 ? true : false);
                smileComponent.CreateBigSmiles();
                isNeedShowSmiles = true;
                smileComponent.ShowSmileButton();
                smileComponent.SetActive();
            });
        } else {
            isNeedShowSmiles = false;
        }

        // The timer text stays hidden for battles that do not count down.
        if (!Battle.currentBattle.isNeedShowTimer) {
            timerText.gameObject.SetActive(false);
        }

        if (Battle.currentBattle.needShowTrainingGuide) {
            BaseLayer.Show<GuideTrainingBattleLayer>();
        }

        PlaySound.ChangeAmbientToBattle();
        GoogleAnalytics.SetScreen("battle");
    }

    /// <summary>
    /// Builds a 700×100 text label under this layer at the given position, with size-40 text, no
    /// raycasts and the "UI" layer, and returns it to the caller.
    /// </summary>
    public Text CreateTextLabel(string text, Vector2 position) {
        GameObject debugLabelObject = new GameObject("DebugLabel");
        RectTransform textLabelTransform = debugLabelObject.AddComponent<RectTransform>();
        Text textLabel = debugLabelObject.AddComponent<Text>();

        textLabelTransform.SetParent(instance.transform, false);
        textLabelTransform.anchoredPosition = position;
        textLabelTransform.sizeDelta = new Vector2(700, 100);
        textLabel.raycastTarget = false;
        textLabel.gameObject.layer = LayerMask.NameToLayer("UI");
        textLabel.font = Resources.Load("Fonts/NotoSans-Regular") as Font;
        textLabel.fontSize = 40;
        textLabel.text = text;
        return textLabel;
    }

    /// <summary>
    /// Clearing isFightButtonAnimated here means a show or hide that was cut off by closing the
    /// screen cannot block the button next time.
    /// </summary>
    protected override void OnFinishHiding() {
        smileComponent.ReleaseResources();
        PlaySound.ChangeBattleToAmbient();
        isFightButtonAnimated = false;
    }
        
    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Counts down the turn timer each frame and shows it. The countdown pauses while the camera
    /// rotates, a turn animation plays, or the turn has already been sent.
    /// </summary>
    void Update() {
        if (Battle.currentBattle.isNeedShowTimer && !Battle.currentBattle.isBattleFinished) {
            if (!CameraAnimator.IsCameraRotating() && !CharacterAnimation.isTurnAnimationStarted && !Battle.currentBattle.isTurnSendedToOpponent && Battle.currentBattle.turnTimer > 0) {
                Battle.currentBattle.turnTimer -= Time.deltaTime;

                // When time runs out the timer is clamped to 0 and the interface is hidden. The
                // callback undoes any activated skill and clears the turn's entries and zones, so
                // MadeTurn submits an empty turn.
                if (Battle.currentBattle.turnTimer < 0) {
                    Battle.currentBattle.turnTimer = 0;
                    HideInterface(() => {
                        if (Battle.currentBattle.player.activatedSkillId != -1) {
                            Battle.currentBattle.player.activeSkills[Battle.currentBattle.player.activatedSkillId].DeactivateSkill(Battle.currentBattle.player);
                            Battle.currentBattle.player.activatedSkillId = -1;
                        }
                        //skipped turn
                        Battle.currentBattle.turnDictionary.Clear();
                        Battle.currentBattle.player.attackZones.Clear();
                        Battle.currentBattle.player.defendZones.Clear();

                        Battle.currentBattle.MadeTurn();
                    });
                    BotSmileController.OnPlayerMissTurn();
                }
            }
            // The display is refreshed only when no camera return, camera rotation, turn
            // animation, sent turn or card clearing is in progress.
            if (!CharacterAnimation.isNeedReturnCamera && !CameraAnimator.IsCameraRotating() && !CharacterAnimation.isTurnAnimationStarted && !Battle.currentBattle.isTurnSendedToOpponent && !CardShower.isNeedClearCards) {

                // The cast truncates the time, so 5.9 s shows as 5.
                int seconds = (int)Battle.currentBattle.turnTimer;

                // When the shown second drops below redTime, the pulse restarts. For example, at
                // 5.9 s seconds is 5, so redTime becomes 5 and animationTimer becomes Round(5.9) =
                // 6. Above the last six seconds the text stays yellow at scale 1.
                if (seconds < this.redTime) {
                    this.redTime = seconds;
                    this.animationTimer = Mathf.Round(Battle.currentBattle.turnTimer);
                } else {
                    this.timerText.rectTransform.localScale = new Vector3(1,1, 1);
                    this.timerText.color = Color.yellow;
                }

                if (seconds < 6) {
                    // The elapsed part of the current second, animationTimer - turnTimer, drives
                    // the scale. Lerp clamps it to 0..1, so at 5.9 s the scale is 0.125 and by 5.0
                    // s it is 1.25.
                    float endValue = Mathf.Lerp(0, 1.25f, animationTimer - Battle.currentBattle.turnTimer);
                    this.timerText.rectTransform.localScale = new Vector3(endValue, endValue, endValue);

                    // Alpha stays 1 until 0.8 s of the second have passed, then falls to 0. For
                    // example, at 0.9 s elapsed the input is (0.2 - 0.1)/0.2 = 0.5, giving an
                    // alpha of 0.5.
                    this.timerText.color = new Color(1, 0.015f, 0.015f, UnityEngine.Mathf.Lerp(1, 0, (0.2f - (1f - Mathf.Max(animationTimer - Battle.currentBattle.turnTimer, 0.8f))) / 0.2f));
                }

                timerText.text = seconds.ToString();
            }
        }
    }
}
