/// <summary>
/// The parts of the money shop, in the order of its rows.
/// </summary>
public class ShopMoneyMenu
{
	public enum parts
	{
		pack,
		gold,
		crystal
	}
}
