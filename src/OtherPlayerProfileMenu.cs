/// <summary>
/// Another player's profile, with that player's model stage. The layer keeps its controls hidden
/// until OtherPlayerProfileLayer.ShowAdvance gives it the player's advance.
/// </summary>
public class OtherPlayerProfileMenu : BaseMenu
{
	private static int next_user_id = -1;

	/// <summary>
	/// The server id of the player shown.
	/// </summary>
	public int user_id = next_user_id;

	public static void ShowOtherPlayerInfo(int userId)
	{
		next_user_id = userId;
		Show<OtherPlayerProfileMenu>();
	}

	protected override void OnShow()
	{
		BaseLayer.Show<OtherPlayerProfileLayer>();
		BaseLayer.Show<PlayerModelLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
