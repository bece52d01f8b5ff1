// Stand-in for the Google Play billing plugin: the store is not available here, so nothing is
// paid or owned. No store prices are known (the given default is returned) and there are no
// unfinished purchases to consume; transactions never reach the analytics receiver.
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
}
