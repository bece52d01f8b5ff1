// Stand-in for the Nokia X store billing plugin: the store is not available here, so nothing is
// paid or owned and there are no unfinished purchases to consume.
// Billing connects, and every purchase answers unpaid.
using System;

public static class NokiaXStore
{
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
