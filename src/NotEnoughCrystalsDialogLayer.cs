using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player he lacks crystals (or gold: NotEnoughGoldDialogLayer) and offers those packs of
/// the shop, as NotEnoughBattlesDialogLayer offers the battle packs.
/// </summary>
public class NotEnoughCrystalsDialogLayer : BaseLayer
{
	public static NotEnoughCrystalsDialogLayer instance;

	/// <summary>
	/// The money lacked: 0 gold, 1 crystals.
	/// </summary>
	protected int moneyType = 1;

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
		captionLabel.text = Localizations.GetString(moneyType == 0 ? LocalizationEnum.NotEnoughtGoldToPurchase : LocalizationEnum.NotEnoughtCrystalsToPurchase);
		PurchaseHelper.GamePurchases[] packs = moneyType == 0 ? CurrencyCatalog.order_gold : CurrencyCatalog.order_crystals;
		processPurchaseLabel.gameObject.SetActive(false);
		processPurchaseBar.gameObject.SetActive(false);
		// A purchase slides the panel down; it starts in place.
		mainPanelObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -3);

		// One pack per element, in the shop's order; elements without a pack are hidden.
		for (int i = 0; i < purchaseElements.Length; i++)
		{
			bool hasPack = i < packs.Length;
			purchaseElements[i].gameObject.SetActive(hasPack);
			if (hasPack)
			{
				purchaseElements[i].SetProductNRow(packs[i], 0);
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
		BannerOnNotEnoughMoneyLayer.UpdateContent(moneyType);
		ServerOperations.SendStatisticsEvent(moneyType == 0 ? ServerOperations.ServerStatEvents.ShowNoGold : ServerOperations.ServerStatEvents.ShowNoCrystals);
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
		ServerOperations.SendStatisticsEvent(moneyType == 0 ? ServerOperations.ServerStatEvents.CancelNoGold : ServerOperations.ServerStatEvents.CancelNoCrystals);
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
			ServerOperations.SendStatisticsEvent(moneyType == 0 ? ServerOperations.ServerStatEvents.ApplyNoGold : ServerOperations.ServerStatEvents.ApplyNoCrystals);
			ShopSectionMoneyLayer.OnSelectStartTrade(purchaseElements[purchaseIndex]);
		});
	}

	protected override void OnResize()
	{
		captionLabel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
		processPurchaseLabel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
	}
}
