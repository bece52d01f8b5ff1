// Stand-in for the Plasma (Samsung store) billing plugin: the store is not available here, so
// nothing is paid or owned. No store prices are known: the given default is returned.
public static class PlasmaComponent
{
	public static double getPriceUnit(string productId, double defaultPrice)
	{
		return defaultPrice;
	}

	public static string getCurrency(string productId, string defaultCurrency)
	{
		return defaultCurrency;
	}
}
