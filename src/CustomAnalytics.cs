using GameAnalyticsSDK;

/// <summary>
/// The game's analytics events: tutorial steps and the course of store purchases, sent to
/// GameAnalytics.
/// </summary>
public class CustomAnalytics
{
	/// <summary>
	/// The store's receipt of the last purchase, sent with its business event.
	/// </summary>
	private static string lastReceipt = string.Empty;

	public static void TutorialStateEnded(int guideIndex)
	{
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "tutorial", guideIndex.ToString("000"));
	}

	public static void StartPurchase(string productName, string productId, float price)
	{
		GameAnalytics.NewDesignEvent("purchase:start:" + productName, price);
	}

	public static void CancelPurchase(string productName, string productId, float price)
	{
		GameAnalytics.NewDesignEvent("purchase:cancel:" + productName, price);
	}

	public static void ErrorPurchase(string productName, string productId, float price)
	{
		GameAnalytics.NewDesignEvent("purchase:error:" + productName, price);
	}

	/// <summary>
	/// Prices are whole dollars; the business event takes cents.
	/// </summary>
	public static void FinishSuccessfullPurchase(string productName, string productId, float price)
	{
		GameAnalytics.NewBusinessEvent("USD", (int)(price * 100f), "purchase", productId, productName, lastReceipt);
		lastReceipt = string.Empty;
	}

	public static void LogPurchase(PurchaseHelper.GamePurchases purchaseType)
	{
		GameAnalytics.NewDesignEvent("purchase:done:" + purchaseType);
	}

	/// <summary>
	/// Receives the Google Play receipt of a purchase from the store plugin.
	/// </summary>
	public static void ValidateGPTransaction(string receipt)
	{
		lastReceipt = receipt;
	}

	/// <summary>
	/// Receives the App Store receipt of a purchase from the store plugin.
	/// </summary>
	public static void SendUnityiOSValidation(string receipt)
	{
		lastReceipt = receipt;
	}
}
