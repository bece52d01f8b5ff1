/// <summary>
/// Names shared with the store and platform plugins.
/// </summary>
public class PluginConstants
{
	/// <summary>
	/// The store (or payment system) a build sells through; sent to the server as its number.
	/// </summary>
	public enum StoreNames
	{
		GooglePlay,
		AppleStore,
		WindowsStore,
		WindowsPhoneStore,
		SamsungStore,
		YandexStore,
		NokiaStore,
		XSolla,
		FBPayments,
		OKPayments,
		VKPayments,
		TencentApp,
		TencentGameCenter,
		yandex,
		mail
	}

	/// <summary>
	/// How a store purchase ended, as the store plugins report it.
	/// </summary>
	public enum PurchaseTransactionResult
	{
		PurchaseSuccess,
		PurchaseCancelledByUser,
		PurchaseFailed
	}
}
