using System.Collections;

/// <summary>
/// The screen after a battle, opened by the game or by the server's result (battle_result_menu),
/// whose data holds the award: the gold and the crystals, each with its old and new value. A
/// dialog tells the result and the award; closing it asks the server for the way back
/// (on_result_menu_close), which brings the award to the money panel (back_to_main_menu). While
/// the main guide waits at the end of its first battle, the guide leads to the award instead.
/// </summary>
public class BattleResultMenu : BaseMenu
{
	private static IDictionary resultData;

	public static void OpenMenu(IDictionary data)
	{
		resultData = data;
		ShowGround<BattleResultMenu>();
	}

	protected override void OnShow()
	{
		if (PlayerData.Guides.MainGuide == Guides.MainState.EndGuideBattle)
		{
			BaseLayer.Show<GuideEndBattle>();
			return;
		}
		bool isWin = Battle.currentBattle != null && Battle.currentBattle.winnerName == Battle.currentBattle.player.alias;
		string text = Localizations.GetString(LocalizationEnum.BattleResults) + "\n";
		text += isWin ? Localizations.GetString(LocalizationEnum.AwardForWinLabel) : Localizations.GetString(LocalizationEnum.Lose);
		foreach (string money in new[] { "gold", "crystals" })
		{
			if (resultData != null && resultData.Contains(money))
			{
				IDictionary award = (IDictionary)resultData[money];
				text += "\n+" + ((int)(double)award["new_value"] - (int)(double)award["old_value"]) + " " + Localizations.GetString(money);
			}
		}
		DialogLayer.ShowWithText(text);
		DialogLayer.action_on_hided = delegate
		{
			GameActivity.SendMessageToGameActivity("on_result_menu_close", string.Empty);
		};
	}
}
