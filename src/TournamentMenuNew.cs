using System.Collections;

/// <summary>
/// The knight tournament the server has started: its opponents, as the server sends them.
/// </summary>
public class TournamentMenuNew : BaseMenu
{
	public static void ShowGrid(IDictionary data)
	{
		TournamentGridLayer.gridParameters = data;
		ShowGround<TournamentMenuNew>();
	}

	protected override void OnShow()
	{
		BaseLayer.Show<TournamentGridLayer>();
	}
}
