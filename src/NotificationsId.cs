/// <summary>
/// Ids of the local notifications the game schedules. Upgrade notifications use 300 and above
/// (InventoryHelper.GetRequestCode).
/// </summary>
public class NotificationsId
{
	public const int GoldFromMapAward = 100;
	public const int CrystalFromMapAward = 101;
}
