using System;

/// <summary>
/// Buying in the shop: an item not owned is bought (a skill card: more copies), owned gear is
/// upgraded for gold, and an upgrade still running is finished at once for crystals. The trade
/// dialog (for a skill, the skills' pack dialog) asks first; without the money the not-enough
/// dialog comes instead.
/// </summary>
public class TradeOperation
{
	/// <summary>
	/// Checks the money, then asks with the trade dialog.
	/// </summary>
	public static void StartTrade(EquipmentData data)
	{
		int costType;
		int cost = GetTradeCost(data, out costType);
		bool isEnough = costType == 1 ? PlayerData.preferences.crystallsCount >= cost : PlayerData.preferences.goldCount >= cost;
		if (!isEnough)
		{
			if (costType == 1)
			{
				ShowDialog_NotEnoughCrystals(data);
			}
			else
			{
				ShowDialog_NotEnoughGold(data);
			}
			return;
		}
		ShowDialog_StartBuying(data);
	}

	/// <summary>
	/// The price of the trade StartTrade would make, and its currency (0 gold, 1 crystals).
	/// </summary>
	public static int GetTradeCost(EquipmentData data, out int costType)
	{
		if (data.isUpgradingNow)
		{
			costType = 1;
			return data.currentCost;
		}
		if (data.isAlreadyBurchased && data.itemType != ItemType.Skill && data.itemType != ItemType.Skin)
		{
			costType = 0;
			return data.getNextUpgradeCost;
		}
		costType = data.costType;
		return data.currentCost;
	}

	/// <summary>
	/// Asks before the trade: a skill with the skills' own pack dialog, which trades on its OK.
	/// </summary>
	public static void ShowDialog_StartBuying(EquipmentData data)
	{
		if (data.itemType == ItemType.Skill)
		{
			SkillsBuyDialogLayer.ShowForSkill(data);
			return;
		}
		DialogLayer.ShowForTradeOperation(data, delegate {
			RealizeBuyUpgrade(data, data.isUpgradingNow, null);
		});
	}

	public static void ShowDialog_NotEnoughCrystals(EquipmentData data)
	{
		DialogLayer.ShowForNotEnoughMoney(1);
	}

	public static void ShowDialog_NotEnoughGold(EquipmentData data)
	{
		DialogLayer.ShowForNotEnoughMoney(0);
	}

	/// <summary>
	/// Sends the trade to the server: the upgrade running finished (isSpeedUp), or the item bought
	/// or upgraded. The item screens are refreshed, then onFinish runs.
	/// </summary>
	public static void RealizeBuyUpgrade(EquipmentData data, bool isSpeedUp, Action onFinish)
	{
		ResultAction onDone = delegate {
			ItemDetailsLayer.UpdateItemState();
			ItemSkillDeailsLayer.UpdateSkillState();
			if (onFinish != null)
			{
				onFinish();
			}
		};

		switch (data.itemType)
		{
		case ItemType.Skill:
			if (isSpeedUp)
			{
				InventoryHelper.SpeedUpSkill(data.itemId, onDone);
			}
			else
			{
				InventoryHelper.BuyOrUpgradeSkill(data.itemId, onDone);
			}
			break;
		case ItemType.Skin:
			if (isSpeedUp)
			{
				InventoryHelper.SpeedUpSkin(data.itemId, onDone);
			}
			else
			{
				InventoryHelper.BuySkin(data.itemId, onDone);
			}
			break;
		default:
			if (isSpeedUp)
			{
				InventoryHelper.SpeedUpItem((int)data.itemType, data.itemId, onDone);
			}
			else
			{
				InventoryHelper.UpdateItem((int)data.itemType, data.itemId, data.catalogIndex, onDone);
			}
			break;
		}
	}
}
