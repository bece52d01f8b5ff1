// Stand-in for the Yandex store billing plugin: the store is not available here, so nothing is
// paid or owned and there are no unfinished purchases to consume.
public static class YandexStoreComponent
{
	public static void ConsumeNotEndedPurchase(string productId)
	{
	}
}
