using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle with skill cards and, when isNeedUsePower, the power slider. A round from the server
/// (BattleManager.OnRoundDataReceived) is played by ProcessTurn: the turn start, the strike of the
/// player who pressed attack first, the other strike, the turn end. Each step runs the cards'
/// conditions; before a strike the striker's cards apply their effects by priority level 0 to 3.
/// A strike deals the server's damage for it (TurnDump "damage") times the striker's multiplier
/// (1 plus the cards' attackPowerChange, times the striker's zoneDamageMultiplier of the zone hit),
/// plus the cards' damageChange. The winner comes from the server (CharacterAnimation.isPlayerWin).
/// </summary>
public class AdvancedBattle : Battle
{
	/// <summary>
	/// A power range [minValue, maxValue) and the key of the label a strike in it gets.
	/// </summary>
	public class PowerLimit
	{
		public float minValue;
		public float maxValue;
		public string textKey;
	}

	/// <summary>
	/// Seconds from the turn start to the first strike, from a strike to its impact, and from an
	/// impact to the next strike or the turn end.
	/// </summary>
	public const float turnStartTime = 0.5f;
	public const float strikeTime = 0.6f;
	public const float afterHitTime = 0.9f;

	public bool isNeedUsePower;
	public float blockLimit = 0.5f;
	public float safeWavesCount = 2f;
	public float minimalPower;
	public float waveTime = 1f;
	public float[] randValues = new float[0];
	public float powerLabelConstantValue;
	public float powerLabelAdditionalValue;
	public string powerLabelPostfix = string.Empty;
	public PowerLimit[] powerLimits = new PowerLimit[0];

	/// <summary>
	/// When the fight button of a power battle came up, to time the strike.
	/// </summary>
	public DateTime fightButtonShowTime = DateTime.Now;
	public bool isTimeOutAndNeedHelp;

	/// <summary>
	/// The power slider guide (PowerSliderGuide) and the skills guide (NewSkillsGuide), each three
	/// steps counted by guideState.
	/// </summary>
	public bool isGuideMode;
	public bool isSkillGuide;
	public int guideState;
	public bool needShowTrainingGuide;

	/// <summary>
	/// Scripted turns of each side, for a battle that follows a script; none by default, and
	/// BattleManager clears them for every new battle.
	/// </summary>
	public turn_param[] playerScenario;
	public turn_param[] enemyScenario;

	/// <summary>
	/// The round's two hits in the order struck.
	/// </summary>
	public TurnDump[] turnDump = new TurnDump[2] { new TurnDump(), new TurnDump() };
	/// <summary>
	/// Values each player ends the round with, by name ("health", "rage").
	/// </summary>
	public Dictionary<string, string>[] onRoundEndActions = new Dictionary<string, string>[2]
	{
		new Dictionary<string, string>(),
		new Dictionary<string, string>()
	};

	/// <summary>
	/// A JSON array of the numbers, e.g. [1,4].
	/// </summary>
	public static string ArrayToJson(int[] values)
	{
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			parts[i] = values[i].ToString();
		}
		return "[" + string.Join(",", parts) + "]";
	}

	/// <summary>
	/// The factor the player's cards put on the strike: 1 plus each card's attackPowerChange.
	/// </summary>
	public float GetSkillsAttackPowerChange(BattlePlayer battlePlayer)
	{
		float result = 1f;
		for (int i = 0; i < battlePlayer.activeSkills.Count; i++)
		{
			result += battlePlayer.activeSkills[i].attackPowerChange;
		}
		return result;
	}

	/// <summary>
	/// A power battle also sends the strike: the slider's power and block limit when pressed, and
	/// the milliseconds since the fight button came up. A turn whose time ran out sends none.
	/// </summary>
	public override void MadeTurn()
	{
		bool isTimeOut = isNeedShowTimer && turnTimer <= 0f;
		if (isNeedUsePower && !isTimeOut && BattleLayer.instance != null)
		{
			turnDictionary["power"] = BattleLayer.instance.currentPower.ToString(System.Globalization.CultureInfo.InvariantCulture);
			turnDictionary["block_limit"] = BattleLayer.instance.currentBlockLimit.ToString(System.Globalization.CultureInfo.InvariantCulture);
			turnDictionary["strike_time"] = ((int)(DateTime.Now - fightButtonShowTime).TotalMilliseconds).ToString();
		}
		base.MadeTurn();
	}

	/// <summary>
	/// Plays the round that BattleManager has filled in.
	/// </summary>
	public void ProcessTurn()
	{
		isTurnSendedToOpponent = false;
		BattleLayer.HideWaitBar();
		CharacterAnimation.isTurnAnimationStarted = true;

		for (int i = 0; i < playersInBattle.Length; i++)
		{
			ApplyPlayedCard(playersInBattle[i]);
		}

		CheckConditions(BaseSkill.ContitionTime.OnProcessTurnStart);

		for (int i = 0; i < playersInBattle.Length; i++)
		{
			if (BattleLayer.instance != null)
			{
				BattleLayer.instance.playersUI[i].ShowSkills(0f);
			}
			ShowCards(i, BaseSkill.ShowingTime.OnTurnStart);
		}

		int firstStriker = isPlayerFirstPressAttack ? 0 : 1;
		CameraAnimator.RotateTo(firstStriker, turnStartTime);
		Timer.Add(turnStartTime, delegate {
			PlayStrike(0, firstStriker);
		});
	}

	/// <summary>
	/// The card the server says the player played this turn: the local player's was activated on
	/// the skill's tap, the opponent's is activated here, and the server's word wins over the tap.
	/// </summary>
	private void ApplyPlayedCard(BattlePlayer battlePlayer)
	{
		for (int i = 0; i < battlePlayer.activeSkills.Count; i++)
		{
			BaseSkill skill = battlePlayer.activeSkills[i];
			bool isPlayed = (i == battlePlayer.activatedSkillId);
			if (isPlayed && !skill.isSkillActivated)
			{
				skill.ActivateSkill(battlePlayer);
				if (battlePlayer.playerIndex != 0 && skill.skillsCount > 0)
				{
					skill.skillsCount--;
				}
			}
			else if (!isPlayed && skill.isSkillActivated && !skill.isSkillInProgress && battlePlayer.playerIndex == 0)
			{
				skill.DeactivateSkill(battlePlayer);
			}
		}
	}

	private void CheckConditions(BaseSkill.ContitionTime condition)
	{
		for (int i = 0; i < playersInBattle.Length; i++)
		{
			BattlePlayer owner = playersInBattle[i];
			BattlePlayer other = playersInBattle[1 - i];
			for (int j = 0; j < owner.activeSkills.Count; j++)
			{
				owner.activeSkills[j].CheckSkillConditions(condition, owner, other);
			}
		}
	}

	/// <summary>
	/// Shows the player's cards that wait for this moment.
	/// </summary>
	private void ShowCards(int playerIndex, BaseSkill.ShowingTime time)
	{
		BattlePlayer owner = playersInBattle[playerIndex];
		for (int i = 0; i < owner.activeSkills.Count; i++)
		{
			BaseSkill skill = owner.activeSkills[i];
			if (skill.isNeedShowCard && skill.showCardCondition.Contains(time))
			{
				skill.isNeedShowCard = false;
				CardShower.ShowCard(owner, playersInBattle[1 - playerIndex], i);
			}
		}
	}

	/// <summary>
	/// Drops the card played this turn when it fails at this moment.
	/// </summary>
	private void DropCards(int playerIndex, BaseSkill.ShowingTime time)
	{
		BattlePlayer owner = playersInBattle[playerIndex];
		if (owner.activatedSkillId >= 0 && owner.activatedSkillId < owner.activeSkills.Count && owner.activeSkills[owner.activatedSkillId].dropCardCondition.Contains(time))
		{
			CardShower.DropCard(owner, owner.activatedSkillId);
		}
	}

	/// <summary>
	/// One hit of the round: hitIndex 0 or 1 in the order struck. A striker without "damage" in
	/// the dump did not strike (a missed turn).
	/// </summary>
	private void PlayStrike(int hitIndex, int strikerIndex)
	{
		int targetIndex = 1 - strikerIndex;
		BattlePlayer striker = playersInBattle[strikerIndex];
		BattlePlayer target = playersInBattle[targetIndex];
		TurnDump dump = turnDump[hitIndex];

		CheckConditions(strikerIndex == 0 ? BaseSkill.ContitionTime.OnProcessFirstPlayerHit : BaseSkill.ContitionTime.OnProcessSecondPlayerHit);

		bool isStrike = dump.players[strikerIndex].ContainsKey("damage");
		bool isHitSuccess = CharacterAnimation.isPlayerHitSuccess[strikerIndex];
		int damage = 0;
		if (isStrike)
		{
			for (int priorityLevel = 0; priorityLevel <= 3; priorityLevel++)
			{
				for (int i = 0; i < striker.activeSkills.Count; i++)
				{
					striker.activeSkills[i].ApplySkillEffect(priorityLevel, striker, target);
				}
			}
			damage = GetHitDamage(striker, dump.GetInt(strikerIndex, "damage"));
			target.controlHealth = Mathf.Max(target.controlHealth - damage, 0);
			target.controlHealth = dump.GetInt(targetIndex, "health", target.controlHealth);

			ShowCards(strikerIndex, BaseSkill.ShowingTime.OnStartAttackAnimation);
			CharacterAnimation.PlayAttack(strikerIndex);
		}

		Timer.Add(isStrike ? strikeTime : 0f, delegate {
			if (isStrike)
			{
				target.health = target.controlHealth;
				BattleLayer.UpdateHealthBar(targetIndex, -1);
				CharacterAnimation.PlayHitReaction(targetIndex, isHitSuccess);
				BloodEffect.AddShowDigitAnimation("-" + damage.ToString(), 0.16f, new Vector3(SpriteCreator.getRealXCoordinate(targetIndex) + (targetIndex == 0 ? 2f : -2f), -2.5f, 0), isHitSuccess ? Color.red : Color.yellow, false);

				ShowCards(targetIndex, isHitSuccess ? BaseSkill.ShowingTime.OnDamaging : BaseSkill.ShowingTime.OnBlocking);
				if (!isHitSuccess)
				{
					DropCards(strikerIndex, BaseSkill.ShowingTime.OnHitBlock);
				}
			}
			striker.ChangeRage(dump.GetInt(strikerIndex, "rage"));
			target.ChangeRage(dump.GetInt(targetIndex, "rage"));

			Timer.Add(isStrike ? afterHitTime : 0f, delegate {
				if (hitIndex == 0)
				{
					CameraAnimator.RotateTo(targetIndex, 0f);
					PlayStrike(1, targetIndex);
				}
				else
				{
					EndTurn();
				}
			});
		});
	}

	/// <summary>
	/// The damage of a strike whose server damage is baseDamage, after the striker's cards.
	/// </summary>
	public int GetHitDamage(BattlePlayer striker, int baseDamage)
	{
		float multiplier = GetSkillsAttackPowerChange(striker);
		if (striker.attackZones.Count > 0 && striker.attackZones[0] >= 0 && striker.attackZones[0] < striker.zoneDamageMultiplier.Length)
		{
			multiplier *= striker.zoneDamageMultiplier[striker.attackZones[0]];
		}

		int damage = Mathf.RoundToInt(baseDamage * multiplier);
		for (int i = 0; i < striker.activeSkills.Count; i++)
		{
			damage += striker.activeSkills[i].damageChange;
		}
		return Mathf.Max(damage, 0);
	}

	private void EndTurn()
	{
		CheckConditions(BaseSkill.ContitionTime.OnProcessTurnEnd);

		for (int i = 0; i < playersInBattle.Length; i++)
		{
			BattlePlayer battlePlayer = playersInBattle[i];
			for (int j = 0; j < battlePlayer.activeSkills.Count; j++)
			{
				BaseSkill skill = battlePlayer.activeSkills[j];
				if (skill.coolDown > 0)
				{
					skill.coolDown--;
				}
				if (skill.silenceRoundCount > 0)
				{
					skill.silenceRoundCount--;
				}
			}

			Dictionary<string, string> actions = onRoundEndActions[i];
			string value;
			if (actions.TryGetValue("health", out value))
			{
				battlePlayer.controlHealth = (int)Math.Round(double.Parse(value));
				battlePlayer.health = battlePlayer.controlHealth;
			}
			if (actions.TryGetValue("rage", out value))
			{
				battlePlayer.rage = Mathf.Clamp((int)Math.Round(double.Parse(value)), 0, battlePlayer.maxRage);
			}

			battlePlayer.attackZones.Clear();
			battlePlayer.defendZones.Clear();
			battlePlayer.activatedSkillId = -1;

			if (BattleLayer.instance != null)
			{
				BattleLayer.instance.playersUI[i].ResetAllSlots();
			}
		}

		CardShower.ClearCards();
		roundCount++;

		CharacterAnimation.isTurnAnimationStarted = false;
		CameraAnimator.ReturnCamera();

		if (CharacterAnimation.isPlayerWin[0] || CharacterAnimation.isPlayerWin[1])
		{
			isBattleFinished = true;
			winnerName = CharacterAnimation.isPlayerWin[0] ? player.alias : enemy.alias;
			if (BattleLayer.instance != null)
			{
				BattleLayer.ShowWinner(CharacterAnimation.isPlayerWin[0]);
			}
		}
		else
		{
			turnTimer = BattleCatalog.turnTimerMax;
			BattleLayer.OnTurnComplete();
		}
	}
}
