using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One pack of the money shop: battles, a battle subscription, gold, crystals or the super pack,
/// with its amount, bonus, price and the "most popular" mark.
/// </summary>
public class MoneyScrollElement : ScrollElement
{
	public PurchaseHelper.GamePurchases product;

	public RawImage back_img;
	public ImageLoader image_product;
	public Text text_amount;
	public Text text_bonus;
	public Text text_price;
	public GameObject popular_object;
	/// <summary>
	/// Tells that a battle subscription is already running.
	/// </summary>
	public Text text_state;

	new public static MoneyScrollElement Create(PurchaseHelper.GamePurchases product)
	{
		MoneyScrollElement element = ScrollElement.Create("MoneyScrollElement") as MoneyScrollElement;
		element.product = product;
		return element;
	}

	public void SetProductNRow(PurchaseHelper.GamePurchases newProduct, int newRow)
	{
		product = newProduct;
		row = newRow;
		UpdateContent();
	}

	/// <summary>
	/// Shows the pack again: amounts depend on the player's title and the subscription state on
	/// his purchases.
	/// </summary>
	public void UpdateContent()
	{
		image_product.imageName = GetImageName();
		image_product.ShowImage(delegate
		{
			image_product.SetImageComponentNativeSize();
		});

		text_amount.text = GetAmountText();

		int bonus = GetBonus();
		text_bonus.gameObject.SetActive(bonus > 0);
		text_bonus.text = "+" + bonus;

		text_price.text = PurchaseHelper.GetPriceString(product) + " " + PurchaseHelper.GetPurchaseCurrency(product);
		popular_object.SetActive(CurrencyCatalog.IsPurchasePopular(product));

		bool isSubscriptionRunning = IsSubscription() && PlayerData.preferences.healthSubscription != 0;
		text_state.gameObject.SetActive(isSubscriptionRunning);
		if (isSubscriptionRunning)
		{
			text_state.text = Localizations.GetString(LocalizationEnum.AlreadyHaveSubscription);
		}
	}

	public override void Resize()
	{
		text_amount.fontSize = DynamicFont.GetFontSizeByAspect(50f, 55f);
		text_bonus.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
		text_price.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
	}

	private bool IsSubscription()
	{
		return product == PurchaseHelper.GamePurchases.WeekLives || product == PurchaseHelper.GamePurchases.MonthLives || product == PurchaseHelper.GamePurchases.HalfYearLives;
	}

	/// <summary>
	/// The pack's place among the gold packs or among the crystal packs, from 0; -1 for the others.
	/// </summary>
	private int GetTier()
	{
		if (product >= PurchaseHelper.GamePurchases.FirstGoldItem && product <= PurchaseHelper.GamePurchases.FourthGoldItem)
		{
			return product - PurchaseHelper.GamePurchases.FirstGoldItem;
		}
		if (product >= PurchaseHelper.GamePurchases.FirstCrystalItem && product <= PurchaseHelper.GamePurchases.FourthCrystalItem)
		{
			return product - PurchaseHelper.GamePurchases.FirstCrystalItem;
		}
		return -1;
	}

	private bool IsGold()
	{
		return product >= PurchaseHelper.GamePurchases.FirstGoldItem && product <= PurchaseHelper.GamePurchases.FourthGoldItem;
	}

	private bool IsCrystals()
	{
		return product >= PurchaseHelper.GamePurchases.FirstCrystalItem && product <= PurchaseHelper.GamePurchases.FourthCrystalItem;
	}

	/// <summary>
	/// The same images as the double purchase dialog shows.
	/// </summary>
	private string GetImageName()
	{
		switch (product)
		{
			case PurchaseHelper.GamePurchases.LiveRestore:
				return "battle_10";
			case PurchaseHelper.GamePurchases.WeekLives:
				return "days_7";
			case PurchaseHelper.GamePurchases.MonthLives:
				return "days_30";
			case PurchaseHelper.GamePurchases.HalfYearLives:
				return "days_180";
			case PurchaseHelper.GamePurchases.SuperPack:
				return "super_pack";
		}
		if (IsGold())
		{
			return "gold_" + (GetTier() + 1);
		}
		if (IsCrystals())
		{
			return "crystals_" + (GetTier() + 1);
		}
		return string.Empty;
	}

	private string GetAmountText()
	{
		switch (product)
		{
			case PurchaseHelper.GamePurchases.LiveRestore:
				// The restore fills the battles up to the maximum.
				return MainCatalog.maxLives.ToString();
			case PurchaseHelper.GamePurchases.WeekLives:
				return Localizations.GetString(LocalizationEnum.BuyWeekLives);
			case PurchaseHelper.GamePurchases.MonthLives:
				return Localizations.GetString(LocalizationEnum.BuyMonthLives);
			case PurchaseHelper.GamePurchases.HalfYearLives:
				return Localizations.GetString(LocalizationEnum.BuyHalfYearLives);
		}
		int[] amounts = null;
		if (IsGold())
		{
			amounts = CurrencyCatalog.GoldShopAmmounts;
		}
		else if (IsCrystals())
		{
			amounts = CurrencyCatalog.CrystalsInMainPurchase;
		}
		int tier = GetTier();
		if (amounts != null && tier >= 0 && tier < amounts.Length)
		{
			return amounts[tier].ToString();
		}
		return string.Empty;
	}

	private int GetBonus()
	{
		if (IsGold())
		{
			return CurrencyCatalog.GetGoldBonus(GetTier());
		}
		if (IsCrystals())
		{
			return CurrencyCatalog.GetCrystalBonus(GetTier());
		}
		return 0;
	}
}
