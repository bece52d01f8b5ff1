using System;
using System.Collections;

/// <summary>
/// In-app purchases through the billing of the store the build is for (PluginParameters). A
/// product is reported bought only when that store answers with its purchase data, and, when
/// verification is asked for, only when the data is for this product and carries this purchase's
/// payload. Builds for other stores have no billing.
/// </summary>
public class PurchaseManager
{
	public static bool isSystemInicialized = false;

	private static Action<string> onProductPurchased;

	/// <summary>
	/// The Purchase of the store whose billing InicializePurchaseSystem started.
	/// </summary>
	private static Action<string, string, Action<string>> purchase;

	/// <summary>
	/// Connects to the store's billing. onProductPurchased gets the id of each product paid for,
	/// onInitialized the result of connecting, onProductRefund the id of each product the store
	/// takes back.
	/// </summary>
	public static void InicializePurchaseSystem(string[] productIds, Action<string> productPurchased, Action<PluginConstants.PurchaseTransactionResult> onInitialized, Action<string> onProductRefund)
	{
		onProductPurchased = productPurchased;
		Action<bool> onConnected = delegate (bool isConnected)
		{
			isSystemInicialized = isConnected;
			if (onInitialized != null)
			{
				onInitialized(isConnected ? PluginConstants.PurchaseTransactionResult.PurchaseSuccess : PluginConstants.PurchaseTransactionResult.PurchaseFailed);
			}
		};
		Action<string[], Action<bool>, Action<string>> startBilling;
		switch (PluginParameters.pluginParameters.usedStoreName)
		{
			case PluginConstants.StoreNames.GooglePlay:
				startBilling = GPPurchaseComponent.StartBilling;
				purchase = GPPurchaseComponent.Purchase;
				break;
			case PluginConstants.StoreNames.AppleStore:
				startBilling = IosPurchaseComponent.StartBilling;
				purchase = IosPurchaseComponent.Purchase;
				break;
			case PluginConstants.StoreNames.YandexStore:
				startBilling = YandexStoreComponent.StartBilling;
				purchase = YandexStoreComponent.Purchase;
				break;
			case PluginConstants.StoreNames.NokiaStore:
				startBilling = NokiaXStore.StartBilling;
				purchase = NokiaXStore.Purchase;
				break;
			case PluginConstants.StoreNames.SamsungStore:
				startBilling = PlasmaComponent.StartBilling;
				purchase = PlasmaComponent.Purchase;
				break;
			default:
				onConnected(false);
				return;
		}
		startBilling(productIds, onConnected, onProductRefund);
	}

	/// <summary>
	/// Buys the product. onResult gets PurchaseSuccess only after the product has been reported
	/// to onProductPurchased; every other outcome is PurchaseFailed.
	/// </summary>
	public static void StartPurchaseProductWithVerify(string productId, Action<PluginConstants.PurchaseTransactionResult> onResult, bool isNeedVerify, string developerPayload)
	{
		if (!isSystemInicialized)
		{
			onResult(PluginConstants.PurchaseTransactionResult.PurchaseFailed);
			return;
		}
		Action<string> onPurchased = delegate (string purchaseData)
		{
			if (purchaseData == null || (isNeedVerify && !IsPurchaseDataFor(purchaseData, productId, developerPayload)))
			{
				onResult(PluginConstants.PurchaseTransactionResult.PurchaseFailed);
				return;
			}
			if (onProductPurchased != null)
			{
				onProductPurchased(productId);
			}
			onResult(PluginConstants.PurchaseTransactionResult.PurchaseSuccess);
		};
		purchase(productId, developerPayload, onPurchased);
	}

	/// <summary>
	/// The purchase data is the store's JSON record of the purchase; it must name this product and
	/// hold this purchase's payload.
	/// </summary>
	private static bool IsPurchaseDataFor(string purchaseData, string productId, string developerPayload)
	{
		IDictionary data = MiniJSON_dortador.jsonDecode(purchaseData) as IDictionary;
		return data != null
			&& data.Contains("productId") && (data["productId"] as string) == productId
			&& data.Contains("developerPayload") && (data["developerPayload"] as string) == developerPayload;
	}
}
