/// <summary>
/// Battles and wins at every knight tournament point of the map, for the local player or for the
/// player whose advance is given.
/// </summary>
public class TournamentBattleDetailMenu : BaseMenu
{
	private static PlayerAdvance next_advance = null;

	private PlayerAdvance advance = next_advance;

	/// <summary>
	/// A null advance shows the local player's own progress.
	/// </summary>
	public static void ShowWithAdvance(PlayerAdvance _advance)
	{
		next_advance = _advance;
		Show<TournamentBattleDetailMenu>();
	}

	protected override void OnShow()
	{
		BaseLayer.Show<RandomBattlesDetailLayer>().CreateContent(advance);
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
