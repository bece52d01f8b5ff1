using System.Collections;

/// <summary>
/// The knight tournament the server has started.
/// </summary>
public class TournamentMenuNew : BaseMenu
{
	public static void ShowGrid(IDictionary data)
	{
		ShowGround<TournamentMenuNew>();
	}
}
