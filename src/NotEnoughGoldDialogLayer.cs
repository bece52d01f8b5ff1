using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player he lacks gold and offers the gold packs of the shop, as
/// NotEnoughBattlesDialogLayer offers the battle packs.
/// </summary>
public class NotEnoughGoldDialogLayer : BaseLayer
{
	public static NotEnoughGoldDialogLayer instance;

	public DialogComponent contentScript;
	public GameObject mainPanelObject;
	public Text captionLabel;
	public Text processPurchaseLabel;
	public QuadProcessBar processPurchaseBar;
	public MoneyScrollElement[] purchaseElements;

	public static void OnPurchaseProcessed(PluginConstants.PurchaseTransactionResult transactionResult)
	{
		if (instance != null && IsDisplayed(instance))
		{
			instance.CloseDialog();
		}
	}

	protected override void Init()
	{
		instance = this;
		depth_level = 30;
	}

	protected override void OnShow()
	{
		HandleBackAction();
		captionLabel.text = Localizations.GetString(LocalizationEnum.NotEnoughtGoldToPurchase);
		processPurchaseLabel.gameObject.SetActive(false);
		processPurchaseBar.gameObject.SetActive(false);
		// A purchase slides the panel down; it starts in place.
		mainPanelObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -3);

		// One pack per element, in the shop's order; elements without a pack are hidden.
		for (int i = 0; i < purchaseElements.Length; i++)
		{
			bool hasPack = i < CurrencyCatalog.order_gold.Length;
			purchaseElements[i].gameObject.SetActive(hasPack);
			if (hasPack)
			{
				purchaseElements[i].SetProductNRow(CurrencyCatalog.order_gold[i], 0);
			}
			// Nothing can be bought before the show animation ends.
			purchaseElements[i].GetComponent<Button>().enabled = false;
		}
		contentScript.ShowContent(delegate
		{
			for (int i = 0; i < purchaseElements.Length; i++)
			{
				purchaseElements[i].GetComponent<Button>().enabled = true;
			}
		});

		BannerOnNotEnoughMoneyLayer banner = Show<BannerOnNotEnoughMoneyLayer>();
		banner.transform.SetAsLastSibling();
		BannerOnNotEnoughMoneyLayer.UpdateContent(0);
		ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowNoGold);
		OnResize();
	}

	public void CloseDialog()
	{
		BannerOnNotEnoughMoneyLayer.HideIfExist();
		contentScript.HideContent(delegate
		{
			Hide();
		});
	}

	public override bool OnBackActionApply()
	{
		ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.CancelNoGold);
		CloseDialog();
		return true;
	}

	/// <summary>
	/// The panel slides away and the waiting dots appear, then the shop buys the pack.
	/// </summary>
	public void OnPurchaseClick(int purchaseIndex)
	{
		Timer.Add(0.25f, delegate (float animationTime)
		{
			mainPanelObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Mathf.SmoothStep(-3, -510, animationTime));
		}, delegate
		{
			processPurchaseLabel.gameObject.SetActive(true);
			processPurchaseBar.gameObject.SetActive(true);
			processPurchaseBar.StartAnimation();
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ApplyNoGold);
			ShopSectionMoneyLayer.OnSelectStartTrade(purchaseElements[purchaseIndex]);
		});
	}

	protected override void OnResize()
	{
		captionLabel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
		processPurchaseLabel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
	}
}
