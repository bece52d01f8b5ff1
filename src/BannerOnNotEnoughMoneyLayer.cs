/// <summary>
/// The banner shown with a "not enough gold / crystals" dialog, in the place and the way of the
/// "no battles left" one: double value on the first purchase while the player has bought nothing,
/// else crystals for a video when crystals are lacking.
/// </summary>
public class BannerOnNotEnoughMoneyLayer : BannerOnNotEnoughLivesLayer
{
	private static BannerOnNotEnoughMoneyLayer instance;

	protected override void Init()
	{
		instance = this;
		// Above the dialogs it comes with.
		depth_level = 31;
	}

	/// <summary>
	/// money_type 0 is gold and 1 is crystals.
	/// </summary>
	public static void UpdateContent(int money_type)
	{
		if (!IsDisplayed(instance))
		{
			return;
		}
		instance.ClearBanner();
		if (!PlayerData.preferences.isHaveAnyPurchase)
		{
			instance.SetBanner(BannerManager.BannerTypes.DoublePurchaseBanner, delegate
			{
				if (money_type == 0)
				{
					ShopSectionMoneyMenu.ShowGoldSection();
				}
				else
				{
					ShopSectionMoneyMenu.ShowCrystalsSection();
				}
			});
		}
		else if (money_type == 1 && BannerManager.IsVideoReady())
		{
			instance.SetBanner(BannerManager.BannerTypes.CrystalsVideoBanner, null);
		}
	}

	new public static void HideIfExist()
	{
		if (IsDisplayed(instance))
		{
			instance.Hide();
		}
	}
}
