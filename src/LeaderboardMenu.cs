/// <summary>
/// The leaderboards seen by one player: the local player's own, or another player's without the
/// friends tab.
/// </summary>
public class LeaderboardMenu : BaseMenu
{
	private static int next_player_id = -1;

	private int player_id = next_player_id;

	/// <summary>
	/// A negative id stands for the local player.
	/// </summary>
	public static void ShowForPlayer(int playerId)
	{
		next_player_id = playerId < 0 ? ConnectionManager.ClientToken : playerId;
		Show<LeaderboardMenu>();
	}

	protected override void OnShow()
	{
		LeaderBoardLayer layer = BaseLayer.Show<LeaderBoardLayer>();
		// The labels the prefab's texts take from the localization: the caption and the tabs in order.
		layer.caption.text = Localizations.GetString(LocalizationEnum.LeaderboardsLabel);
		for (int i = 0; i < layer.tab_buttons_text.Length; i++)
		{
			layer.tab_buttons_text[i].text = Localizations.GetString(LocalizationEnum.LeaderBoardTabLabel1, i);
		}
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		// The layer forgets its user on every show, so it is told again, also on the way back.
		LeaderBoardLayer.SetCurrentUser(player_id);
	}
}
