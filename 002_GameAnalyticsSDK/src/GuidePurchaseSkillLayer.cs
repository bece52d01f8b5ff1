/*
 * Walks the player through buying and equipping a fixed list of guide skills, then sends them to
 * the battle map. DetectCurrentState picks the first skill in needSkills that is not owned (buy)
 * or owned but not in activeSkills (equip), or finishes when every skill is owned and equipped.
 * PlayCurrentState then starts the matching hand animation. Button handlers and SkillsSlotsLayer
 * callbacks all re-run that detect-then-play pair, so the guide advances from whatever the player
 * data now shows. OnSkillsLayerLoaded is the entry point, and OnFinishHiding undoes the slot
 * restrictions that OnPointerDown installs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuidePurchaseSkillLayer : BaseLayer, IPointerDownHandler, IPointerUpHandler
{
    const int healSkillId = 13;

    /// <summary>
    /// Read in groups of three per target skill. For k = targetSkillIndex, index 3k+2 is the end of
    /// the equip curve and 3k+1 is its control point, so the inspector array needs 3 entries per
    /// guide skill.
    /// </summary>
    [SerializeField]
    RectTransform[] animationPivots = new RectTransform[3];

    [SerializeField]
    Button detailButton;
    [SerializeField]
    GuideHandComponent helpDetailHand;
    [SerializeField]
    Button purchaseButton;
    [SerializeField]
    GuideHandComponent helpBuyHand;
    [SerializeField]
    Button purchaseOkButton;
    [SerializeField]
    GuideHandComponent helpBuyOkHand;
    [SerializeField]
    GuideHandComponent helpEquipHand;
    /// <summary>
    /// Both the defaults here and the catalog list may be replaced in Init, and DetectCurrentState
    /// walks them in order. targetSkillIndex indexes into them, and the per-index stat switches
    /// cover only 0, 1 and 2.
    /// </summary>
    [SerializeField]
    RectTransform[] slotRects = new RectTransform[3];

    [SerializeField]
    Button goToMapButton;
    [SerializeField]
    GuideHandComponent goToMapHand;

    [SerializeField]
    Text[] guideText = new Text[3];
    [SerializeField]
    RectTransform guideHealIcon;

    [SerializeField]
    RectTransform healCardRect;

    [SerializeField]
    RectTransform textPanel;

    EquipmentData equipData = new EquipmentData(ModelType.Man, healSkillId, ModelPart.Skill, 0);

    public SkillPictureComponent movedSkillPicture;

    Camera interfaceCamera;

    SkillAction currentAction;

    /// <summary>
    /// Default list, replaced in Init by MainCatalog.guideSkills whenever that is non-null.
    /// </summary>
    int[] needSkills = { 17, 13, 14 };
    int targetSkillIndex;

    static int state;

    /// <summary>
    /// -1 means no guide text is shown yet. SetText uses this to choose between sliding the panel
    /// straight in and sliding the old text out first.
    /// </summary>
    int currentGuideText = -1;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static GuidePurchaseSkillLayer instance = null;

	void Awake()
    {
        instance = this;
    }

    protected override void Init()
    {
        depth_level = 50;

        if (MainCatalog.guideSkills != null)
        {
            needSkills = MainCatalog.guideSkills;
        }
    }
    protected override void OnShow()
    {
        // Raises the opened-skill count to 3 through the server when it is lower.
        if (PlayerData.preferences.openedSkills < 3)
        {
            ServerOperations.SetOpenSkill(3);
        }

        HandleBackAction();
        // Camera used by OnPointerDown to hit-test the detail button against screen positions.
        interfaceCamera = GameObject.Find("2DCamera").GetComponent <Camera>();

        // y 2000 is the parking spot used throughout this class to keep the dragged-skill icon out
        // of view until AnimateEquip moves it.
        guideHealIcon.position = new Vector3(0, 2000, 0);

        DisableAll();
    }

    protected override void OnFinishHiding()
    {
        // Undoes what OnPointerDown set up: all three slots accept drops again and both guide
        // callbacks are removed.
        SkillsSlotsLayer.instance.slotConstraints = new bool[] { true, true, true };
        SkillsSlotsLayer.instance.additionalActionAfterSetSkill = null;
        SkillsSlotsLayer.instance.additionalActionIfDropSkill = null;
    }

    /// <summary>
    /// Entry point from outside, called once the skills layer exists, so SetDetailBlockPosition can
    /// find the shop scroll elements.
    /// </summary>
    public void OnSkillsLayerLoaded()
    {
        DetectCurrentState();
        PlayCurrentState();
    }

    void DisableAll()
    {
        detailButton.gameObject.SetActive(false);
        helpDetailHand.gameObject.SetActive(false);

        purchaseButton.gameObject.SetActive(false);
        helpBuyHand.gameObject.SetActive(false);

        purchaseOkButton.gameObject.SetActive(false);
        helpBuyOkHand.gameObject.SetActive(false);

        helpEquipHand.gameObject.SetActive(false);

        goToMapButton.gameObject.SetActive(false);
        goToMapHand.gameObject.SetActive(false);
    }

    /// <summary>
    /// Example with needSkills {17, 13, 14}: skill 17 is owned and in activeSkills, and skill 13 is
    /// owned but not equipped, so this gives NeedEquip with targetSkillIndex 1. A skill missing
    /// from skillsInfo or with itemsCount 0 gives NeedBuy instead. If the loop finishes without a
    /// break, the result is NeedFinish and targetSkillIndex keeps its previous value (0 on the
    /// first run). An empty list also gives NeedFinish.
    /// </summary>
    void DetectCurrentState()
    {
        currentAction = SkillAction.NeedFinish;

        for (int i = 0; i < needSkills.Length; ++i)
        {
            if (PlayerData.preferences.skillsInfo.ContainsKey(needSkills[i]) && PlayerData.preferences.skillsInfo[needSkills[i]].itemsCount > 0)
            {
                bool isEquiped = false;

                for (int j = 0; j < PlayerData.preferences.activeSkills.Length; ++j)
                {
                    if (PlayerData.preferences.activeSkills[j] == needSkills[i])
                    {
                        isEquiped = true;
                        break;
                    }
                }

                if (!isEquiped)
                {
                    targetSkillIndex = i;
                    currentAction = SkillAction.NeedEquip;
                    break;
                }
            }
            else
            {
                targetSkillIndex = i;
                currentAction = SkillAction.NeedBuy;
                break;
            }
        }

        // Runs for every outcome, including NeedFinish, so needSkills[targetSkillIndex] must stay
        // valid.
        SetDetailBlockPosition();
    }

    void PlayCurrentState()
    {
        if (currentAction == SkillAction.NeedBuy)
        {
            StartDetailsAnimation();
        }
        else if (currentAction == SkillAction.NeedEquip)
        {
            StartEquipAnimation();
        }
        else if (currentAction == SkillAction.NeedFinish)
        {
            ShowGoToMapHand();
        }
    }

    /// <summary>
    /// Text 0 introduces the first skill, and text 3 is used for every later one. The button, hand
    /// and stat event appear after a 0.5 s delay.
    /// </summary>
    void StartDetailsAnimation()
    {
        if (targetSkillIndex == 0)
        {
            SetText(0);
        }
        else
        {
            SetText(3);
        }
        Timer.Add(0.5f, delegate ()
        {
            detailButton.gameObject.SetActive(true);

            helpDetailHand.gameObject.SetActive(true);
            helpDetailHand.HideHand();
            helpDetailHand.StartUsualClickAnimation();

            switch (targetSkillIndex)
            {
                case 0:
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G18ShowSkills1);
                        break;
                    }
                case 1:
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G24ShowSkills2);
                        break;
                    }
                case 2:
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G30ShowSkills3);
                        break;
                    }
            }
        });
    }

    /// <summary>
    /// Overlays the detail button on the shop element whose itemId matches the target skill,
    /// copying its anchors and size. The content scroll offset is added so the button follows the
    /// scrolled position. Example: element y -300 with content scrolled by 120 gives a button y of
    /// -180. If no element matches, the button keeps its old placement.
    /// </summary>
    void SetDetailBlockPosition()
    {
        for (int i = 0; i < ShopSectionSkillsLayer.scroll_component.elements.Count; ++i)
        {
            ShopSkillScrollElement skill = ShopSectionSkillsLayer.scroll_component.elements[i] as ShopSkillScrollElement;
            if (skill.edata.itemId == needSkills[targetSkillIndex])
            {
                RectTransform itemRect = skill.transform as RectTransform;
                RectTransform detailButtonRect = detailButton.transform as RectTransform;

                detailButtonRect.anchorMin = itemRect.anchorMin;
                detailButtonRect.anchorMax = itemRect.anchorMax;
                detailButtonRect.anchoredPosition = new Vector2(itemRect.anchoredPosition.x, itemRect.anchoredPosition.y + ShopSectionSkillsLayer.scroll_component.contentRect.anchoredPosition.y);
                detailButtonRect.sizeDelta = itemRect.sizeDelta;

                break;
            }
        }
    }

    /// <summary>
    /// Loads the target skill into the picture that the hand carries, before the delayed equip loop
    /// starts.
    /// </summary>
    void StartEquipAnimation()
    {
        SetText(1);
        movedSkillPicture.skillId = needSkills[targetSkillIndex];

        movedSkillPicture.InitSkill();

        Timer.Add(0.5f, delegate ()
        {
            helpEquipHand.gameObject.SetActive(true);
            helpEquipHand.HideHand();

            AnimateEquip();
            switch (targetSkillIndex)
            {
                case 0:
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G22EquipGuide1);
                        break;
                    }
                case 1:
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G28EquipGuide2);
                        break;
                    }
                case 2:
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G34EquipGuide3);
                        break;
                    }
            }
        });
    }

    /// <summary>
    /// One cycle has these steps: the hand starts 1 world unit below the detail button and fades
    /// in, then presses (DecreaseHand). It moves along a curve to the slot while guideHealIcon
    /// follows it, then releases (IncreaseHand). The icon is parked again, the hand hides, and the
    /// cycle restarts by calling itself from the final callback.
    /// </summary>
    void AnimateEquip()
    {
        RectTransform rect = helpEquipHand.GetComponent<RectTransform>();
        rect.position = animationPivots[0 + 3 * targetSkillIndex].position;

        RectTransform detailRect = detailButton.transform as RectTransform;
        Vector2 targetPosition = detailRect.position;
        targetPosition.y -= 1;
        rect.position = targetPosition;

        helpEquipHand.StartCustomAnimation(0.3f, 0.5f, helpEquipHand.ShowHand, delegate ()
        {
            helpEquipHand.StartCustomAnimation(0.1f, 0.2f, helpEquipHand.DecreaseHand, delegate ()
            {
                helpEquipHand.StartCustomAnimation(0.1f, 1.8f, (float anim) =>
                {
                    // The easing term reduces to anim itself: for anim 0.3, 0.5 * (0.09 + 0.51) =
                    // 0.3, so the hand moves along the curve at a progress equal to the timer's.
                    rect.position = Besie(
                        targetPosition,
                        animationPivots[2 + 3 * targetSkillIndex].position,
                        animationPivots[1 + 3 * targetSkillIndex].position,
                        .5f * (anim * anim + (1 - (1 - anim) * (1 - anim)))
                    );
                    guideHealIcon.position = rect.position;
                },
                delegate ()
                {
                    helpEquipHand.StartCustomAnimation(0.1f, 0.2f, helpEquipHand.IncreaseHand, delegate()
                    {
                        guideHealIcon.position = new Vector3(0, 2000, 0);
                        helpEquipHand.StartCustomAnimation(0.1f, 0.5f, helpEquipHand.HideHand, delegate()
                        {
                            AnimateEquip();
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// Quadratic Bezier built from nested Lerps, with the control point passed third. At t = 0.5 it
    /// returns 0.25a + 0.5control + 0.25b, and at t = 0 and t = 1 it returns a and b.
    /// </summary>
    Vector3 Besie(Vector3 a, Vector3 b, Vector3 control, float t)
    {
        return Vector3.Lerp(Vector3.Lerp(a, control, t), Vector3.Lerp(control, b, t), t);
    }

    /// <summary>
    /// Calling it again with the current text does nothing. The first text slides straight in. Any
    /// later change first slides the panel up to y 280 over 0.6 s, with anim squared easing in, and
    /// only then swaps the text. currentGuideText changes when ShowTextPanel runs, after that
    /// slide.
    /// </summary>
    void SetText(int num)
    {
        if (num == currentGuideText)
        {
            return;
        }

        if (currentGuideText < 0)
        {
            ShowTextPanel(num);
        }
        else
        {
            Timer.Add(0.6f, delegate(float anim)
            {
                textPanel.anchoredPosition = new Vector2(0.0f, 280.0f * anim * anim);
            }, 
            ()=>
            {
                textPanel.anchoredPosition = new Vector2(0.0f, 280.0f);
                ShowTextPanel(num);
            });
        }
    }

    /// <summary>
    /// Only guideText[num] stays enabled, and the panel eases back from y 280 to 0 using (1 - anim)
    /// squared. A negative num hides every text and leaves the panel where it is.
    /// </summary>
    void ShowTextPanel(int num)
    {
        for (int i = 0; i < guideText.Length; ++i)
        {
            guideText[i].enabled = false;
        }

        if (num >= 0)
        {
            guideText[num].enabled = true;
            Timer.Add(0.6f, delegate(float anim)
            {
                textPanel.anchoredPosition = new Vector2(0.0f, 280.0f * (1 - anim) * (1 - anim));
            },
            ()=>
            {
                textPanel.anchoredPosition = new Vector2(0.0f, 0.0f);
            });
        }

        currentGuideText = num;
    }

    /// <summary>
    /// Opens the trade for the target skill and removes the detail prompt. After 0.7 s it points
    /// the hand at the purchase confirm button, so OnApplyPurchaseSkillButtonClick comes next.
    /// </summary>
    public void OnShowDetailsClick()
    {
        EquipmentData data = EquipmentData.DataForSkill(needSkills[targetSkillIndex]);

        TradeOperation.StartTrade(data);

        detailButton.gameObject.SetActive(false);
        helpDetailHand.gameObject.SetActive(false);

        switch (targetSkillIndex)
        {
            case 0:
                {
                    ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G19SelectSkill1);
                    break;
                }
            case 1:
                {
                    ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G25SelectSkill2);
                    break;
                }
            case 2:
                {
                    ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G31SelectSkill3);
                    break;
                }
        }

        Timer.Add(0.7f, delegate () 
        {
            purchaseOkButton.gameObject.SetActive(true);

            helpBuyOkHand.gameObject.SetActive(true);
            helpBuyOkHand.HideHand();
            helpBuyOkHand.StartUsualClickAnimation();

            switch (targetSkillIndex)
            {
                case 0:
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G20DetailSkills1);
                        break;
                    }
                case 1:
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G26DetailSkills2);
                        break;
                    }
                case 2:
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G32DetailSkills3);
                        break;
                    }
            }
        });

        HandleBackAction();
    }

    public void OnPurchaseSkillButtonClick()
    {
        EquipmentData data = EquipmentData.DataForSkill(needSkills[targetSkillIndex]);

        TradeOperation.ShowDialog_StartBuying(data);

        purchaseButton.gameObject.SetActive(false);
        helpBuyHand.StartHidingAnimation();

        state = 2;

        Timer.Add(0.7f, delegate () 
        {
            purchaseOkButton.gameObject.SetActive(true);

            helpBuyOkHand.gameObject.SetActive(true);
            helpBuyOkHand.HideHand();
            helpBuyOkHand.StartUsualClickAnimation();
        });
        HandleBackAction();
    }

    /// <summary>
    /// The re-detection callback is registered before the restock call triggers the trade. After
    /// the purchase, detection normally finds the same skill owned but unequipped and switches to
    /// the equip animation.
    /// </summary>
    public void OnApplyPurchaseSkillButtonClick()
    {
        SkillsBuyDialogLayer.instance.onFinishTradeOperation = delegate()
        {
            DetectCurrentState();
            PlayCurrentState();
        };
        SkillsBuyDialogLayer.instance.OnRestocClick();

        HandleBackAction();

        purchaseOkButton.gameObject.SetActive(false);
        helpBuyOkHand.StartHidingAnimation();

        switch (targetSkillIndex)
        {
            case 0:
                {
                    ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G21BuySkills1);
                    break;
                }
            case 1:
                {
                    ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G27BuySkills2);
                    break;
                }
            case 2:
                {
                    ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G33BuySkills3);
                    break;
                }
        }
    }

    /// <summary>
    /// Marking the skills guide as Ended before switching to the map keeps this guide from being
    /// reached again through SkillsGuide.
    /// </summary>
    public void OnGoToMapButtonClick()
    {
        PlayerData.Guides.SkillsGuide = Guides.SkillState.Ended;

        BaseMenu.ShowGround<BattleMapMenu>();

        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G37GoToMap);
    }

    /// <summary>
    /// After 0.3 s, the go-to-map button is placed over the navigation layer's second controlled
    /// button, and the hand sits 0.8 world units right of it and 0.8 below. The stat event is sent
    /// at once, not after the delay.
    /// </summary>
    void ShowGoToMapHand()
    {
        SetText(2);
        Timer.Add(0.3f, delegate () 
        {
            goToMapButton.gameObject.SetActive(true);

            Vector2 point = (NavigationLayer.instance.controlledButtons[1].transform as RectTransform).position;
            (goToMapButton.transform as RectTransform).position = point;

            goToMapHand.gameObject.SetActive(true);
            (goToMapHand.transform as RectTransform).position = new Vector2(point.x + 0.8f, point.y - 0.8f);
            goToMapHand.HideHand();
            goToMapHand.StartUsualClickAnimation();
        });
        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G36ShowGoToMap);
    }

    /// <summary>
    /// Acts only during NeedEquip and only when the press lands on the detail button, which now
    /// covers the target skill's shop element. The drag starts from the button centre converted to
    /// screen space and scaled by SkillsSlotsLayer.shk. It is then shifted left by half the width
    /// less 133 and down by half the height.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (currentAction != SkillAction.NeedEquip)
        {
            return;
        }

        if (RectTransformUtility.RectangleContainsScreenPoint(detailButton.transform as RectTransform, eventData.position, interfaceCamera))
        {
            RectTransform itemRect = detailButton.transform as RectTransform;
            Canvas c = MetaMenu.canvasRect.GetComponent<Canvas>();
            Vector2 coordinates = (Vector2)c.worldCamera.WorldToScreenPoint(itemRect.position) * SkillsSlotsLayer.shk + new Vector2(-itemRect.rect.width * 0.5f + 133, -itemRect.rect.height * 0.5f);

            // Only the slot whose index equals targetSkillIndex accepts the drop. For index 1 this
            // gives {false, true, false}.
            SkillsSlotsLayer.instance.slotConstraints = new bool[] { targetSkillIndex == 0, targetSkillIndex == 1, targetSkillIndex == 2 };
            // Both callbacks re-run detection, so the guide continues from whatever the skill data
            // shows after the drop.
            SkillsSlotsLayer.instance.additionalActionIfDropSkill = delegate()
            {
                DetectCurrentState();
                PlayCurrentState();
            };
            SkillsSlotsLayer.instance.additionalActionAfterSetSkill = delegate()
            {
                switch (targetSkillIndex)
                {
                    case 0:
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G23UserEquip1);
                            break;
                        }
                    case 1:
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G29UserEquip2);
                            break;
                        }
                    case 2:
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G35UserEquip3);
                            break;
                        }
                }

                DetectCurrentState();
                PlayCurrentState();
            };

            SkillsSlotsLayer.MakeTouched(needSkills[targetSkillIndex], new Vector2(468, 565), coordinates, eventData, true);

            // Hides the looping demo and its icon while the player drags the real skill.
            helpEquipHand.StartHidingAnimation();
            guideHealIcon.position = new Vector3(0, 2000, 0);
        }  
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        
    }
    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }

    /// <summary>
    /// Result of DetectCurrentState. PlayCurrentState branches on it, and OnPointerDown only reacts
    /// during NeedEquip.
    /// </summary>
    public enum SkillAction
    {
        NeedBuy,
        NeedEquip,
        NeedFinish
    }
}
