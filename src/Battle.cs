using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A duel driven by the game server: the server starts it (new_battle), each player sends a turn
/// (MadeTurn), and the server answers both with the round (round_data, see AdvancedBattle).
/// playersInBattle[0] is always the local player. The running battle is currentBattle.
/// </summary>
public class Battle
{
	/// <summary>
	/// How the running battle came about, for the screens after it.
	/// </summary>
	public enum StartBattleType
	{
		RandomBattle,
		BattleWithFriend,
		BattleWithChatRandomPeople,
		TournamentRandomPeople,
		CampaignBot,
		FirstRandomBot,
		TrainingBattle,
		BattleWithLord
	}

	public static AdvancedBattle currentBattle;

	/// <summary>
	/// Set while the player waits on the random battle grid for an opponent; invitations are then
	/// turned down.
	/// </summary>
	public static bool isReadyToFight;

	public static StartBattleType startBattleType;
	public static int enemyServerId;

	private static bool isLevelLoading;
	private static List<Action> actionsAfterLoading = new List<Action>();

	public BattleType battleType;
	public BattleLocations battleLocation;

	public BattlePlayer[] playersInBattle = new BattlePlayer[2];

	public BattlePlayer player
	{
		get { return playersInBattle[0]; }
	}

	public BattlePlayer enemy
	{
		get { return playersInBattle[1]; }
	}

	/// <summary>
	/// Rounds played, so 0 during the first.
	/// </summary>
	public int roundCount;

	/// <summary>
	/// Whether the local player strikes first in the round being shown.
	/// </summary>
	public bool isPlayerFirstPressAttack;
	public bool isNeedInverseServerData;

	public bool isRealPlayer;
	public bool isNeedShowFriendDialog;
	public bool isNeedShowTimer;
	/// <summary>
	/// The battle ends after BattleCatalog.maxRoundsInBattle rounds; the last one is announced.
	/// </summary>
	public bool isNeedUseRoundLimit = true;
	public bool isTechnicalWin;
	public bool isBattleFinished;

	/// <summary>
	/// Set from the turn being sent until the server's round arrives.
	/// </summary>
	public bool isTurnSendedToOpponent;
	/// <summary>
	/// Seconds left for the local player's turn.
	/// </summary>
	public float turnTimer;

	/// <summary>
	/// The turn being prepared, sent by MadeTurn; "activated_skill" is the slot of the card played.
	/// </summary>
	public Dictionary<string, string> turnDictionary = new Dictionary<string, string>();

	public string winnerName = string.Empty;

	/// <summary>
	/// An invitation to a battle from another player ({"opponent_id": id}). A friend's invitation
	/// shows on that friend in the friends list, to be confirmed from there; one that comes while the
	/// player is looking for a random opponent is turned down.
	/// </summary>
	public static void BattleInvitationListener(string jsonString)
	{
		IDictionary invitation = MiniJSON_dortador.jsonDecode(jsonString) as IDictionary;
		int opponentId = Catalogs.GetIntField(invitation, "opponent_id", -1);

		if (isReadyToFight)
		{
			ServerOperations.SendBattleInvitationConfirm(false);
			return;
		}

		foreach (FriendData friend in FriendsManager.friendsData)
		{
			if (friend.serverId == opponentId)
			{
				friend.ReceiveNotification(FriendData.NotificationStatus.BattleInvite);
				FriendsManager.UpdateUIContents();
				return;
			}
		}
	}

	/// <summary>
	/// Runs the action once the battle scene being loaded is up, or at once when none is loading.
	/// </summary>
	public static void ActionAfterLoadingLevel(Action action)
	{
		if (isLevelLoading)
		{
			actionsAfterLoading.Add(action);
		}
		else
		{
			action();
		}
	}

	public static void OnLevelLoadingStarted()
	{
		isLevelLoading = true;
	}

	public static void OnLevelLoaded()
	{
		isLevelLoading = false;
		List<Action> actions = new List<Action>(actionsAfterLoading);
		actionsAfterLoading.Clear();
		foreach (Action action in actions)
		{
			action();
		}
	}

	/// <summary>
	/// Sends the local player's turn: the zones picked and the turn dictionary. With no zones and no
	/// strike the turn counts as missed.
	/// </summary>
	public virtual void MadeTurn()
	{
		turnDictionary["attack_zones"] = AdvancedBattle.ArrayToJson(player.attackZones.ToArray());
		turnDictionary["defend_zones"] = AdvancedBattle.ArrayToJson(player.defendZones.ToArray());

		isTurnSendedToOpponent = true;
		ServerOperations.SendTurnData(MiniJSON_dortador.jsonEncode(turnDictionary), null);
		turnDictionary.Clear();
	}

	public void OnMainPlayerWantLeaveFromBattle()
	{
		ServerOperations.SendLeaveFromBattle();
	}

	/// <summary>
	/// The server has taken the player out of the battle, which counts as lost; the screens that
	/// follow come from the server.
	/// </summary>
	public void LeaveConfirmedOnServer(IDictionary data)
	{
		isBattleFinished = true;
		winnerName = enemy.alias;
		if (BattleLayer.instance != null)
		{
			BattleLayer.HideWaitBar();
			BattleLayer.instance.Hide();
		}
		CharacterAnimation.HideCharacters();
	}

	/// <summary>
	/// Asks the server for the result screen once the winner has been shown.
	/// </summary>
	public void GoToResultMenu()
	{
		if (BattleLayer.instance != null)
		{
			BattleLayer.instance.goToResultMenuButton.SetActive(false);
		}
		GameActivity.SendMessageToGameActivity("go_to_result_menu", string.Empty);
	}
}
