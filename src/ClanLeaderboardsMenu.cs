/// <summary>
/// The clans' leaderboard, opened from the offer to join a clan.
/// </summary>
public class ClanLeaderboardsMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ClanLeaderboardsLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
