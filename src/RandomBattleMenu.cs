using System.Collections;

/// <summary>
/// The random battles: the search for an opponent and the prize wheel, in the state the server
/// sends.
/// </summary>
public class RandomBattleMenu : BaseMenu
{
	public static void ShowGrid(IDictionary data)
	{
		RandomBattleGridLayer.gridParameters = data;
		ShowGround<RandomBattleMenu>();
	}

	protected override void OnShow()
	{
		BaseLayer.Show<RandomBattleGridLayer>();
	}
}
