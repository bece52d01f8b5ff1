using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The knight tournament's opponents, one card each, fought one by one. The server's "opponents"
/// list gives every card its nickname, title_id, avatar_data, flag_form, flag_color (r, g, b),
/// award, is_award_in_gold and state (a TournamentState). Leaving asks first
/// (LeaveFromTournamentDialogLayer); the server ends the tournament.
/// </summary>
public class TournamentGridLayer : BaseLayer
{
	/// <summary>
	/// The server sends these as integers, so the order is fixed.
	/// </summary>
	public enum TournamentState
	{
		NotFought,
		Win,
		Defeat
	}

	/// <summary>
	/// Set by TournamentMenuNew before the layer is shown.
	/// </summary>
	public static IDictionary gridParameters;

	public RectTransform opponentsContent;

	public GameObject startBattleButton;

	private List<GuardianFlagComponent> flags = new List<GuardianFlagComponent>();

	protected override void OnShow()
	{
		HandleBackAction();
		for (int i = 0; i < flags.Count; i++)
		{
			Destroy(flags[i].gameObject);
		}
		flags.Clear();
		IList opponents = (IList)gridParameters["opponents"];
		List<TournamentState> states = new List<TournamentState>();
		GameObject flagPrefab = Resources.Load<GameObject>("Prefabs/Components/GuardianFlagComponent");
		for (int i = 0; i < opponents.Count; i++)
		{
			IDictionary opponent = (IDictionary)opponents[i];
			GuardianFlagComponent flag = GuardianGridLayer.CreateCard(flagPrefab, opponentsContent, i, opponents.Count);
			flag.SetComponentParameters(
				Catalogs.GetStringField(opponent, "nickname"),
				Catalogs.GetIntField(opponent, "title_id"),
				new AvatarData((IDictionary)opponent["avatar_data"]),
				Catalogs.GetIntField(opponent, "flag_form"),
				Catalogs.GetIntField(opponent, "award"),
				Catalogs.GetBoolField(opponent, "is_award_in_gold"),
				GuardianGridLayer.ReadColor((IList)opponent["flag_color"]),
				true,
				string.Empty,
				Color.white);
			TournamentState state = (TournamentState)Catalogs.GetIntField(opponent, "state");
			if (state == TournamentState.Win)
			{
				flag.SetWinGettedAwardConfiguration();
			}
			else if (state == TournamentState.Defeat)
			{
				flag.SetDefeatConfiguration();
			}
			else
			{
				flag.SetToInitialConfiguration();
			}
			flags.Add(flag);
			states.Add(state);
		}
		// The next fight is offered while an opponent is left and none has beaten the player.
		startBattleButton.SetActive(states.Contains(TournamentState.NotFought) && !states.Contains(TournamentState.Defeat));
	}

	public void OnStartBattleClick()
	{
		startBattleButton.SetActive(false);
		GameActivity.SendMessageToGameActivity("on_player_want_next_battle", string.Empty);
	}

	public override bool OnBackActionApply()
	{
		Show<LeaveFromTournamentDialogLayer>();
		return true;
	}
}
