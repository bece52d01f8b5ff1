using UnityEngine;

/// <summary>
/// Sets a new battle up from the server's new_battle: the battle object, the players, then the
/// arena scene with the battle screen over it, opened behind the loader.
/// </summary>
public class BattleStarter
{
	/// <summary>
	/// The arena scene of each BattleLocations value, in the enum's order.
	/// </summary>
	public static string[] arenaNames = new string[]
	{
		"WoodScene",
		"BullScene",
		"OrcScene",
		"BoneScene",
		"EgyptScene",
		"SwampScene",
		"StoneScene",
		"LichScene",
		"EagleScene"
	};

	/// <summary>
	/// Steps in each of the two battle guides; the guide ends when its saved state reaches this.
	/// </summary>
	private const int guideStepsCount = 3;

	private static GameObject arenaObject;

	/// <summary>
	/// The menu of the battle screen: the battle layer over the arena.
	/// </summary>
	private class ArenaMenu : BaseMenu
	{
		protected override void OnShow()
		{
			BaseLayer.Show<BattleLayer>();
		}
	}

	public static void InitBattle(bool isFriendBattle)
	{
		Battle.currentBattle = new AdvancedBattle();
		Battle.startBattleType = isFriendBattle ? Battle.StartBattleType.BattleWithFriend : Battle.StartBattleType.RandomBattle;
		Battle.currentBattle.turnTimer = BattleCatalog.turnTimerMax;

		CardShower.isNeedClearCards = false;
		CharacterAnimation.isTurnAnimationStarted = false;
		CharacterAnimation.isNeedReturnCamera = false;
		for (int i = 0; i < 2; i++)
		{
			CharacterAnimation.isPlayerWin[i] = false;
			CharacterAnimation.isPlayerHitSuccess[i] = false;
		}
	}

	/// <summary>
	/// Puts the local player at index 0 and the opponent at 1, and picks the guide the battle runs:
	/// the power slider guide in a power battle until it is done, else the skills guide while it is
	/// not done and all three of the player's slots hold cards.
	/// </summary>
	public static void InitPlayers(BattlePlayer player, BattlePlayer enemy)
	{
		AdvancedBattle battle = Battle.currentBattle;
		player.playerIndex = 0;
		enemy.playerIndex = 1;
		battle.playersInBattle[0] = player;
		battle.playersInBattle[1] = enemy;
		Battle.enemyServerId = enemy.serverId;

		switch (battle.battleType)
		{
		case BattleType.FRIEND_BATTLE:
			Battle.startBattleType = Battle.StartBattleType.BattleWithFriend;
			break;
		case BattleType.CHAT_PEOPLE_BATTLE:
			Battle.startBattleType = Battle.StartBattleType.BattleWithChatRandomPeople;
			break;
		case BattleType.RANDOM_PEOPLE_BATTLE:
			Battle.startBattleType = Battle.StartBattleType.RandomBattle;
			break;
		case BattleType.TOURNAMENT_BATTLE:
			Battle.startBattleType = Battle.StartBattleType.TournamentRandomPeople;
			break;
		case BattleType.LORD_BATTLE:
			Battle.startBattleType = Battle.StartBattleType.BattleWithLord;
			break;
		case BattleType.RANDOM_BOT_BATTLE:
			Battle.startBattleType = Battle.StartBattleType.FirstRandomBot;
			break;
		default:
			Battle.startBattleType = Battle.StartBattleType.CampaignBot;
			break;
		}

		Guides guides = PlayerData.preferences.guides;
		battle.isGuideMode = false;
		battle.isSkillGuide = false;
		battle.guideState = 0;
		if (battle.isNeedUsePower && guides.GetGuideState("PowerSliderGuide") < guideStepsCount)
		{
			battle.isGuideMode = true;
			battle.guideState = guides.GetGuideState("PowerSliderGuide");
		}
		else if (guides.GetGuideState("NewSkillsGuide") < guideStepsCount)
		{
			bool isAllSlotsFilled = true;
			for (int i = 0; i < guideStepsCount; i++)
			{
				if (player.activeSkills[i].skillId == BaseSkill.SkillsNames.None || player.activeSkills[i].skillsCount <= 0)
				{
					isAllSlotsFilled = false;
				}
			}
			if (isAllSlotsFilled)
			{
				battle.isSkillGuide = true;
				battle.guideState = guides.GetGuideState("NewSkillsGuide");
			}
		}
	}

	/// <summary>
	/// Opens the arena: the loader, then the scene's characters, with the effects of the cards in
	/// play loading, and the battle screen. Actions given to Battle.ActionAfterLoadingLevel meanwhile
	/// run once it is up.
	/// </summary>
	public static void LoadScene(string sceneName)
	{
		Battle.OnLevelLoadingStarted();
		if (arenaObject != null)
		{
			Object.Destroy(arenaObject);
		}
		arenaObject = new GameObject(sceneName);
		CharacterAnimation characters = arenaObject.AddComponent<CharacterAnimation>();
		foreach (BattlePlayer battlePlayer in Battle.currentBattle.playersInBattle)
		{
			if (battlePlayer == null)
			{
				continue;
			}
			foreach (BaseSkill skill in battlePlayer.activeSkills)
			{
				characters.StartCoroutine(skill.PreloadEffect());
			}
		}

		BaseMenu.AsyncShowWithLoader<ArenaMenu>(sceneName, delegate {
			Battle.OnLevelLoaded();
		});
	}
}
