using System.Collections;

/// <summary>
/// The screen after a battle, opened by the game or by the server's result. While the main guide
/// waits at the end of its first battle, the guide leads to the award.
/// </summary>
public class BattleResultMenu : BaseMenu
{
	public static void OpenMenu(IDictionary data)
	{
		ShowGround<BattleResultMenu>();
	}

	protected override void OnShow()
	{
		if (PlayerData.Guides.MainGuide == Guides.MainState.EndGuideBattle)
		{
			BaseLayer.Show<GuideEndBattle>();
		}
	}
}
