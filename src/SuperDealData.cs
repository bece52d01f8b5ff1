using System;

/// <summary>
/// The limited super offer: on sale until available_till, shown with a countdown next to the
/// navigation panel, bought as PurchaseHelper.GamePurchases.SuperDeal.
/// </summary>
public class SuperDealData
{
	/// <summary>
	/// The whole length of the offer in seconds; the countdown circle is full at this value.
	/// </summary>
	public static int offer_duration = 1;
	public static DateTime available_till = DateTime.MinValue;
	/// <summary>
	/// Set when the offer has just been bought.
	/// </summary>
	public static bool is_just_completed = false;

	private static bool isAutoShown = false;

	public static bool IsAvailable()
	{
		return !is_just_completed && available_till > DateTime.Now;
	}

	/// <summary>
	/// Ends the offer and takes its countdown off the screen.
	/// </summary>
	public static void Remove()
	{
		available_till = DateTime.MinValue;
		NavigationLayer.UpdateCircleTimer();
	}

	/// <summary>
	/// Offers the deal with its price; the confirm button buys it. A show that the player did not
	/// ask for (isAutoShow) happens once per run.
	/// </summary>
	public static void ShowUIDialog(bool isAutoShow)
	{
		if (!IsAvailable() || (isAutoShow && isAutoShown))
		{
			return;
		}
		if (isAutoShow)
		{
			isAutoShown = true;
		}
		DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.SuperOffer), () =>
		{
			PurchaseHelper.ShopMakePurchase(PurchaseHelper.GamePurchases.SuperDeal);
		}, null, PurchaseHelper.GetPriceString(PurchaseHelper.GamePurchases.SuperDeal));
	}
}
