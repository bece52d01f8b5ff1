using System.Collections;

/// <summary>
/// Another player's profile, with that player's model stage. The layer keeps its controls hidden
/// until OtherPlayerProfileLayer.ShowAdvance gives it the player's advance, as the server sends it.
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
		// The layer shows the player once the server has sent the profile; a refusal leaves it empty.
		ServerOperations.CallUniversallCommand("get_player_advance", new string[] { "player_id" }, new string[] { user_id.ToString() }, (string response) =>
		{
			IDictionary data = MiniJSON_dortador.jsonDecode(response) as IDictionary;
			if (data != null && current_menu == this)
			{
				OtherPlayerProfileLayer.ShowAdvance(new PlayerAdvance(data), true);
			}
		});
	}
}
