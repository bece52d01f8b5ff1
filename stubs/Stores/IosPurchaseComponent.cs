// Stand-in for the iOS App Store billing plugin: the store is not available here, so nothing is
// paid or owned. A product request answers Failure at once, no store prices are known (the given
// default is returned) and there are no unfinished purchases; transactions never reach the
// analytics receiver.
// Billing connects, and every purchase answers unpaid.
using System;

public static class IosPurchaseComponent
{
	public enum ProductRequestResult
	{
		Success,
		Failure
	}

	public static Action<string> analytics_receiver;

	public static void StartProductRequestAsync(string[] productIds, Action<ProductRequestResult> callback)
	{
		callback(ProductRequestResult.Failure);
	}

	public static double getPriceUnit(string productId, double defaultPrice)
	{
		return defaultPrice;
	}

	public static string getCurrency(string productId, string defaultCurrency)
	{
		return defaultCurrency;
	}

	public static void ConsumeNotEndedPurchases()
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
