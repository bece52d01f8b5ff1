// Stand-in for the iOS App Store billing plugin: the store is not available here, so nothing is
// paid or owned. A product request answers Failure at once, no store prices are known (the given
// default is returned) and there are no unfinished purchases; transactions never reach the
// analytics receiver.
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
}
