/*
 * Runs a scripted tutorial in which a hand sprite glides to points on screen, plays a
 * press-and-release scale animation, and on each press makes a battle move for the player (two
 * defend zones, one attack zone, then the turn). CreateHelpMenu builds the hand and a hint panel
 * once and registers OnMenuShowing, which resets the shared static flags each time the menu opens.
 * Update then works as a state machine driven by those flags: a running press animation takes
 * priority over a running move, and helpState advances only when neither is running. In the
 * continue stage the hint panel stays up until the player has two defend zones and one attack
 * zone; hiding it marks the guide complete and detaches the menu.
 */
using UnityEngine;

public class HelpMenu : MonoBehaviour
{
    /// <summary>
    /// These static flags are shared by every HelpMenu instance and by the static setup methods.
    /// Update checks them in the order isNeedPress, isNeedEmulateMove, isNeedStartHelp,
    /// isNeedContinueHelp, and acts only on the first one that is set each frame.
    /// </summary>
    public static bool isNeedStartHelp = false;
    public static bool isNeedContinueHelp = false;
    public static bool isGuideComplete = false;
    public static bool isNeedPress = false;
    public static bool isNeedEmulateMove = false;
    public static DialogWindow backgroundPaper;
    /// <summary>
    /// Script step counter. Even values 0 to 6 start a hand move and odd values 1 to 7 start a
    /// press. helpStatesCount (9) is the final state, in which the hand is hidden; the press that
    /// completes while helpState is 8 moves it there.
    /// </summary>
    public static int helpState = 0;
    public static int helpStatesCount = 9;

    /// <summary>
    /// Move progress in seconds, from 0 to 1, so every move lasts one second whatever its distance.
    /// </summary>
    private float timer = 0;
    private float pressAnimationTime = 0.2f;
    /// <summary>
    /// Press animation clock: 0 to pressAnimationTime is the press-in, and the span up to twice
    /// that value is the release.
    /// </summary>
    private float pressTimer = 0;
    private Vector3 handPosition = new Vector3();
    private Vector3 handScale = new Vector3(1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Endpoints of the current hand move in the menu's local space. Each move starts where the
    /// previous one ended.
    /// </summary>
    private Vector2 startPosition = new Vector3(0, 0);
    private Vector2 endPosition = new Vector3(0, 0);

    private static GameObject helpHand;
    private static GameObject continueHelpObject;
    private static DialogWindow.OnFinishHiddingDelegate up;

    // Use this for initialization
    public static GameObject CreateHelpMenu(string menuName)
    {
        // The menu is built only once; a later call returns the interface already registered under
        // menuName.
        var menu = MenuProcessor.GetInterface(menuName);
        if (menu == null)
        {
            menu = new GameObject(menuName);
            helpHand = SpriteCreator.CreateSpriteFromAtlas("HelpHend", "Atlases/Interface2", "help_hand.png",
                new Vector2(0.0f, 1.0f), 1.0f, false);
            // The hand is a direct child of the menu, so the handPosition and handScale that
            // Update writes are relative to the menu.
            helpHand.transform.parent = menu.transform;

            continueHelpObject = new GameObject("ContinueHelp");
            continueHelpObject.transform.parent = menu.transform;

            //Creating the labels
            GameObject labels = new GameObject("Labels");
            labels.transform.parent = continueHelpObject.transform;
            labels.transform.localPosition = new Vector3(0, 0, 0);
            GameObject label = SpriteCreator.createTextLabel("ZoneLabel", Localizations.GetString(LocalizationEnum.ZoneLabel, 0),
                0.2f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(88.0f / 255.0f, 7.0f / 255.0f, 0.0f),
                null);
            label.transform.parent = labels.transform;
            label.transform.localPosition = new Vector3(0, 0.17f, -0.1f);


            // The "#time" placeholder is filled with BattleCatalog.turnTimerMax when the menu is
            // built, so a later change to that value does not reach the label.
            string label2String = Localizations.GetString("LocalizationEnum.TimeLimit", 0, true).Replace("#time", BattleCatalog.turnTimerMax.ToString());

            label = SpriteCreator.createTextLabel("ZoneLabel2", label2String,
                0.15f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(88.0f / 255.0f, 7.0f / 255.0f, 0.0f), null);
            label.transform.parent = labels.transform;
            label.transform.localPosition = new Vector3(0, -1.14f, -0.1f);


            //Background
            backgroundPaper = DialogWindow.NewDialogWindow("Background");
            backgroundPaper.transform.parent = continueHelpObject.transform;

            backgroundPaper.CreateBackground(4.5f, 3.0f);
            backgroundPaper.ContentObject = labels;
            // Runs when the background finishes hiding, which the continue branch of Update
            // starts. It hides the panel, marks the guide complete and detaches the HelpMenu
            // interface.
            backgroundPaper.onFinishHidingDelegate = () =>
            {
                continueHelpObject.SetActive(false);
                isGuideComplete = true;
                MenuProcessor.DetachInterface("HelpMenu");

            };

            //При открытии меню - устанавливаем все флаги
            MenuProcessor.RegisterInterface(menu, OnMenuShowing, null, ExitDialogLayer.ShowExitLayer, null);

            // The menu starts inactive; OnMenuShowing restarts the script each time it is shown.
            menu.SetActive(false);
        }

        return menu;
    }

    /// <summary>
    /// Restarts the script at step 0 and clears every other flag, so reopening the menu mid-guide
    /// begins again with the hand visible and the hint panel hidden.
    /// </summary>
    public static void OnMenuShowing()
    {
        isNeedStartHelp = true;
        helpState = 0;

        continueHelpObject.SetActive(false);
        isNeedContinueHelp = false;
        isGuideComplete = false;

        isNeedPress = false;
        isNeedEmulateMove = false;

        helpHand.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (isNeedPress)
        {
            // Press-in phase: the scale shrinks from 1 to 0.9 over pressAnimationTime (0.2 s). The
            // timer is clamped so that it lands exactly on 0.2 and the equality test below can
            // match.
            if (pressTimer <= pressAnimationTime)
            {
                pressTimer += Time.deltaTime;
                if (pressTimer > pressAnimationTime)
                {
                    pressTimer = pressAnimationTime;
                }

                handScale.x = Mathf.Lerp(1.0f, 0.9f, pressTimer / pressAnimationTime);
                handScale.y = Mathf.Lerp(1.0f, 0.9f, pressTimer / pressAnimationTime);
                helpHand.transform.localScale = handScale;

                if (pressTimer == pressAnimationTime)
                {
                    // Pushing the timer 0.01 past the end (to 0.21) means the action below runs
                    // only once. It also hands the following frames to the release branch.
                    pressTimer += 0.01f;
                    // helpState was already advanced when the press was requested. So the press
                    // started at step 1 completes with helpState 2, step 3 with 4, step 5 with 6
                    // and step 7 with 8.
                    if (helpState == 2)
                    {
                        Battle.currentBattle.player.AddDefendZone(0);
                        PlaySound.playSound("menu/ZoneSelect");
                    }  
                    else if (helpState == 4)
                    {
                        Battle.currentBattle.player.AddDefendZone(2);
                        PlaySound.playSound("menu/ZoneSelect");
                    }
                    else if (helpState == 6)
                    {
                        PlaySound.playSound("menu/ZoneSelect");
                        Battle.currentBattle.player.AddAttackZone(0);
                        BattleMenu.SetFightButtonVisible(true);
                    }
                    else if (helpState == 8)
                    {
                        PlaySound.playSound("menu/AttackConfirm", 1.0f, false, 0.7f);
                        Battle.currentBattle.MadeTurn();
                        // This last action also advances to 9 (helpStatesCount), the state that
                        // hides the hand.
                        helpState++;
                    }
                }

            }
            else if (pressTimer > pressAnimationTime && pressTimer < pressAnimationTime * 2)
            {
                pressTimer += Time.deltaTime;
                if (pressTimer > pressAnimationTime * 2)
                {
                    pressTimer = pressAnimationTime * 2;
                    isNeedPress = false;
                }

                handScale.x = Mathf.Lerp(0.9f, 1.0f, (pressTimer - pressAnimationTime) / pressAnimationTime);
                handScale.y = Mathf.Lerp(0.9f, 1.0f, (pressTimer - pressAnimationTime) / pressAnimationTime);
                helpHand.transform.localScale = handScale;

                if (pressTimer == pressAnimationTime * 2)
                {
                    pressTimer = 0;
                }

            }
        }
        else if (isNeedEmulateMove)
        {
            // The move clock advances by real time and is clamped at 1. The final frame therefore
            // puts the hand exactly on endPosition before the flag clears.
            if (timer < 1.0f)
            {

                timer += Time.deltaTime;
                if (timer > 1.0f)

                {
                    timer = 1.0f;
                    isNeedEmulateMove = false;

                }

            }

            // Only x and y are interpolated; handPosition.z stays 0.
            handPosition.x = Mathf.Lerp(startPosition.x, endPosition.x, timer / 1.0f);
            handPosition.y = Mathf.Lerp(startPosition.y, endPosition.y, timer / 1.0f);
            helpHand.transform.localPosition = handPosition;

            // Reset after the final frame so that the next move starts from 0.
            if (timer == 1.0f)
            {
                timer = 0;
            }
        }
        else if (isNeedStartHelp)
        {

            
            // Each step below only queues an animation and advances helpState. The next step runs
            // on the first frame after that animation has finished.
            if (helpState == 0)
            {
                startPosition.x = 0;
                startPosition.y = 0;
                // The x is offset 2.5 from SpriteCreator.getRealXCoordinate(0). The fourth target
                // instead uses getRealXCoordinate(1) minus 2.5.
                endPosition.x = SpriteCreator.getRealXCoordinate((float)0.0f) + 2.5f;
                endPosition.y = 2f;
                isNeedEmulateMove = true;
                helpState++;
            }
            else if (helpState == 1)
            {
                isNeedPress = true;
                helpState++;
            }
            else if (helpState == 2)
            {
                // Vector2 is a struct, so this copies the value; changing endPosition afterwards
                // leaves startPosition on the previous target.
                startPosition = endPosition;
                endPosition.x = SpriteCreator.getRealXCoordinate((float)0.0f) + 2.5f;
                endPosition.y = -1.4f;
                isNeedEmulateMove = true;
                helpState++;
            }
            else if (helpState == 3)
            {
                isNeedPress = true;
                helpState++;
            }
            else if (helpState == 4)
            {
                startPosition = endPosition;
                endPosition.x = SpriteCreator.getRealXCoordinate((float)1.0f) - 2.5f;
                endPosition.y = 2f;
                isNeedEmulateMove = true;
                helpState++;
            }
            else if (helpState == 5)
            {
                isNeedPress = true;
                helpState++;
            }
            else if (helpState == 6)
            {
                startPosition = endPosition;

                endPosition.x = -0.1f;

                // The final target, for the press that makes the turn, takes a different y
                // depending on MainInterface.isNeedApplyNewMechanic.
                if (MainInterface.isNeedApplyNewMechanic)
                {
                    endPosition.y = 0.7f;
                }
                else
                {
                    endPosition.y = -2.2f;
                }

                isNeedEmulateMove = true;
                helpState++;
            }
            else if (helpState == 7)
            {
                isNeedPress = true;
                helpState++;
            }
            else if (helpState == helpStatesCount)
            {
                //Финальный момент Гайда
                helpHand.SetActive(false);

            }


       
        }
        else if (isNeedContinueHelp)
        {
            // The hint panel is kept visible every frame until the player has exactly two defend
            // zones and one attack zone. Then hiding starts once: the flag is cleared so that
            // StartHiddingDialog is not called again.
            if (Battle.currentBattle.player.defendZones.Count == 2 && Battle.currentBattle.player.attackZones.Count == 1)
            {
                backgroundPaper.StartHiddingDialog();
                isNeedContinueHelp = false;
            }
            else
            {
                continueHelpObject.SetActive(true);
            }


        }

    }
}
