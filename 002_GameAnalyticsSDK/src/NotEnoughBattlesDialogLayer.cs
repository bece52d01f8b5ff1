/*
 * Shows the out-of-lives dialog: a countdown to the next regenerated life, four battle purchase
 * offers and a banner layer drawn above it. The dialog closes itself when the countdown reaches
 * 00:00, when a purchase is processed, or on back, and then runs the action given to ShowDialog.
 * Clicking an offer slides the panel away, pops in a progress label and bar, and starts the trade
 * through the shop layer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughBattlesDialogLayer : BaseLayer
{
    public static NotEnoughBattlesDialogLayer instance;

    public DialogComponent contentScript;
    public GameObject mainPanelObject;
    public Text processPurchaseLabel;
    public Text timeLabel;
    public QuadProcessBar processPurchaseBar;
    public MoneyScrollElement[] purchaseElements;

    private Action actionAfterClosing;
    private string timerText;
    private string currentTime;

    public static void ShowDialog(Action action)
    {
        BaseLayer.Show<NotEnoughBattlesDialogLayer>();
        // instance is read right after Show, so Awake must already have assigned it by then.
        instance.actionAfterClosing = action;
    }

    public static void OnPurchaseProcessed(PluginConstants.PurchaseTransactionResult transactionResult)
    {
        // Closes the dialog whatever the transaction result, but only while the dialog is
        // displayed.
        if (instance != null && BaseLayer.IsDisplayed<NotEnoughBattlesDialogLayer>())
        {
            instance.CloseDialog();
        }
    }

    void Awake()
    {
        timerText = Localizations.GetString(LocalizationEnum.BattleButton_Live, 0) + " ";

        instance = this;
        this.HandleBackAction();
    }

    void Update()
    {
        // Polling stops once the time reads 00:00 and the dialog closes. OnShow refreshes
        // currentTime so that polling can restart the next time the dialog is shown.
        if (currentTime != "00:00")
        {
            currentTime = PlayerData.preferences.GetTimeToRegenerateLive();
            timeLabel.text = timerText + currentTime;

            if (currentTime == "00:00")
            {
                CloseDialog();
            }
        }
    }

    protected override void Init()
    {
        this.depth_level = 30;
    }

    protected override void OnShow()
    {
        currentTime = PlayerData.preferences.GetTimeToRegenerateLive();

        processPurchaseLabel.gameObject.SetActive(false);
        this.processPurchaseBar.gameObject.SetActive(false);
        mainPanelObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -3);

        // Exactly the first four battle offers are shown, so purchaseElements needs at least four
        // entries.
        this.purchaseElements[0].SetProductNRow(CurrencyCatalog.order_battles[0], 0);
        this.purchaseElements[1].SetProductNRow(CurrencyCatalog.order_battles[1], 0);
        this.purchaseElements[2].SetProductNRow(CurrencyCatalog.order_battles[2], 0);
        this.purchaseElements[3].SetProductNRow(CurrencyCatalog.order_battles[3], 0);

        // Offer buttons stay disabled until the show animation completes, so taps during the
        // animation are ignored.
        for (int i = 0; i < this.purchaseElements.Length; i++)
        {
            this.purchaseElements[i].GetComponent<Button>().enabled = false;
        }

        instance.contentScript.ShowContent(
            () =>
            {
                for (int i = 0; i < this.purchaseElements.Length; i++)
                {
                    this.purchaseElements[i].GetComponent<Button>().enabled = true;
                }
            }
            );

        var bannerLayer = BaseLayer.Show<BannerOnNotEnoughLivesLayer>();
        // Made the last sibling so the banner draws above the other layers under the same parent.
        bannerLayer.transform.SetAsLastSibling();
        BannerOnNotEnoughLivesLayer.UpdateContent();
        GoogleAnalytics.SetScreen("not_enough_battles");
    }

    public void CloseDialog()
    {
        // The banner is hidden at once, while the dialog's Hide and closing action wait for the
        // hide animation to finish.
        BannerOnNotEnoughLivesLayer.HideIfExist();
        contentScript.HideContent(() =>
        {
            Hide();
            if (actionAfterClosing != null)
            {
                actionAfterClosing();
            }
        });
    }

    public override bool OnBackActionApply()
    {
        CloseDialog();
        return true;
    }

    public void OnPurchaseClick(int purchaseIndex)
    {
        Timer.Add(0.25f,
        (animationTime) =>
        {
            // Slides the panel from y -3 to -510 over 0.25 seconds with smoothing; OnShow puts it
            // back at -3.
            mainPanelObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Mathf.SmoothStep(-3, -510, animationTime));
        }, () =>
        {
            processPurchaseLabel.gameObject.SetActive(true);
            this.processPurchaseBar.gameObject.SetActive(true);

            processPurchaseLabel.transform.localScale = Vector3.zero;
            processPurchaseBar.transform.localScale = Vector3.zero;

            // The label and bar then grow from zero to full scale over 0.3 seconds before the
            // trade starts.
            Timer.Add(0.3f,
            (animatinTime2) =>
            {
                float val = Mathf.SmoothStep(0f, 1f, animatinTime2);
                Vector3 scale = new Vector3(val, val, val);
                processPurchaseLabel.transform.localScale = scale;
                processPurchaseBar.transform.localScale = scale;
            }, () =>
            {
                processPurchaseBar.StartAnimation();
                ShopSectionMoneyLayer.OnSelectStartTrade(purchaseElements[purchaseIndex]);
            });
        });
    }
}
