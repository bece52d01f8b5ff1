using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One sword, shield, armor or skin of the equipment shop: its picture on the background of its
/// state (normal, equipped, unavailable), name, level, performance and the price of the next step
/// (buy, upgrade, or speed up a running upgrade) on the trade button.
/// </summary>
public class ShopAmmunitionScrollElement : ScrollElement
{
	public EquipmentData edata;

	public Image image_back;
	public ImageLoader image_item;
	public Text text_name;
	public Text text_level;
	public Text text_perfomance;
	/// <summary>
	/// The upgrade timer while upgrading, the item's requirements while unavailable.
	/// </summary>
	public Text text_condition;
	public GameObject equippedObject;
	public GameObject upgradeButtonObject;
	public Text text_cost;
	public GameObject icon_gold;
	public GameObject icon_crystals;

	private int shownSeconds = -1;
	private bool wasUpgrading = false;

	new public static ShopAmmunitionScrollElement Create()
	{
		return ScrollElement.Create("ShopAmmunitionScrollElement") as ShopAmmunitionScrollElement;
	}

	/// <summary>
	/// Null keeps the item and only shows its state again.
	/// </summary>
	public void SetEquipmentData(EquipmentData data)
	{
		if (data != null)
		{
			edata = data;
			image_item.ShowFromBSprite(edata.BSpriteForFullImage());
		}
		UpdateContent();
	}

	public void OnTradeButton()
	{
		TradeOperation.StartTrade(edata);
	}

	/// <summary>
	/// The select action of the sword, shield, armour and skin catalogs: a tap on a cell opens the
	/// item's details beside the catalog, with the equipped item of its kind.
	/// </summary>
	public static void ShowDetails(ScrollElement element)
	{
		EquipmentData data = ((ShopAmmunitionScrollElement)element).edata;
		BaseLayer.Show<ItemDetailsLayer>();
		ItemDetailsLayer.UpdateItemState(data);
		ItemDetailsLayer.SetEquippedContent(data.itemType == ItemType.Armor, data.itemType == ItemType.Shield, data.itemType == ItemType.Weapon);
	}

	private void UpdateContent()
	{
		text_name.text = edata.GetLocalizedName().Replace("\n", " ");
		text_level.text = edata.isSkin ? string.Empty : Localizations.GetString(LocalizationEnum.LevelLabel).ToLower() + " " + edata.itemLevel;
		text_perfomance.text = edata.perfomanceType > 0 ? edata.GetPerfomance() : string.Empty;

		image_back.color = edata.ColorForBG();
		image_back.material = edata.GradientMaterialForBG();
		equippedObject.SetActive(edata.isEquipped);

		wasUpgrading = edata.isUpgradingNow;
		bool isBuyable = !edata.isAlreadyBurchased && edata.isItemAvailable;
		bool isUpgradable = edata.isAlreadyBurchased && (edata.isUpgradingNow || (!edata.isSkin && edata.isNextUpgradeExist));
		upgradeButtonObject.SetActive(isBuyable || isUpgradable);
		if (isBuyable || isUpgradable)
		{
			// An owned item that is not upgrading offers its next upgrade; otherwise the price is
			// that of buying, or of speeding up the running upgrade.
			int cost = edata.isAlreadyBurchased && !edata.isUpgradingNow ? edata.getNextUpgradeCost : edata.currentCost;
			int costType = edata.isAlreadyBurchased && !edata.isUpgradingNow ? 0 : edata.costType;
			text_cost.text = cost.ToString("### ### ##0").Trim();
			icon_gold.SetActive(costType == 0);
			icon_crystals.SetActive(costType == 1);
		}

		shownSeconds = -1;
		if (edata.isUpgradingNow)
		{
			UpdateTimer();
		}
		else if (!edata.isItemAvailable)
		{
			text_condition.text = edata.requirementsLocalizedText;
		}
		else
		{
			text_condition.text = string.Empty;
		}
	}

	/// <summary>
	/// Redraws the timer when its whole seconds change.
	/// </summary>
	private void UpdateTimer()
	{
		int seconds = edata.remainSecondsToUpgrade;
		if (seconds != shownSeconds)
		{
			shownSeconds = seconds;
			text_condition.text = Localizations.GetString(LocalizationEnum.BuildTime) + " " + EquipmentMenu.ConvertSecondsToText(seconds);
		}
	}

	void Update()
	{
		if (edata == null)
		{
			return;
		}
		if (edata.isUpgradingNow)
		{
			UpdateTimer();
		}
		else if (wasUpgrading)
		{
			UpdateContent();
		}
	}

	public override void Resize()
	{
		text_name.fontSize = DynamicFont.GetFontSizeByAspect(36f, 40f);
		text_level.fontSize = DynamicFont.GetFontSizeByAspect(30f, 34f);
		text_perfomance.fontSize = DynamicFont.GetFontSizeByAspect(30f, 34f);
		text_condition.fontSize = DynamicFont.GetFontSizeByAspect(30f, 34f);
		text_cost.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
	}
}
