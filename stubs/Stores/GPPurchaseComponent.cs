// Stand-in for the Google Play billing plugin: the store is not available here, so nothing is
// paid or owned. No store prices are known (the given default is returned) and there are no
// unfinished purchases to consume; transactions never reach the analytics receiver.
// Billing connects, and every purchase answers unpaid.
using System;

public static class GPPurchaseComponent
{
	public static Action<string> analytics_receiver;

	public static double getPriceUnit(string productId, double defaultPrice)
	{
		return defaultPrice;
	}

	public static string getCurrency(string productId, string defaultCurrency)
	{
		return defaultCurrency;
	}

	public static void ConsumeNotEndedPurchase(string productId)
	{
	}

	/// <summary>
	/// Connects to the store's billing: the stand-in connects, with nothing owned and no refunds
	/// ever reported.
	/// </summary>
	public static void StartBilling(string[] productIds, Action<bool> onConnected, Action<string> onRefund)
	{
		onConnected(true);
	}

	/// <summary>
	/// Asks the store to sell the product. Nothing is paid here: the answer is always unpaid (no
	/// purchase data).
	/// </summary>
	public static void Purchase(string productId, string developerPayload, Action<string> onPurchased)
	{
		onPurchased(null);
	}
}
