/// <summary>
/// Tells the player he lacks gold and offers the gold packs of the shop.
/// </summary>
public class NotEnoughGoldDialogLayer : NotEnoughCrystalsDialogLayer
{
	public static new NotEnoughGoldDialogLayer instance;

	public static new void OnPurchaseProcessed(PluginConstants.PurchaseTransactionResult transactionResult)
	{
		if (instance != null && IsDisplayed(instance))
		{
			instance.CloseDialog();
		}
	}

	protected override void Init()
	{
		instance = this;
		moneyType = 0;
		depth_level = 30;
	}
}
