using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skill card in one of a battle player's three slots. An empty slot holds a plain BaseSkill with
/// skillId None. The card's numbers come from CardsCatalog.cards[skill id] at the card's level;
/// activating costs that level's rage. AdvancedBattle drives the card through a turn: the
/// conditions at turn start, at each player's hit and at turn end, and the effect passes before a
/// hit, by priority level 0 to 3.
/// </summary>
public class BaseSkill
{
	/// <summary>
	/// Skill ids: the card ids of CardsCatalog and the skill ids of the player's skillsInfo. Each
	/// name is also the skill's LocalizationEnum key.
	/// </summary>
	public enum SkillsNames
	{
		None = 0,
		SkillActiveHeal = 13,
		SkillActiveThrust = 14,
		SkillActiveFeint = 15,
		SkillActiveContusion = 16,
		SkillActiveDoubleShield = 17,
		SkillActiveCurse = 18,
		SkillActiveRageBurst = 19,
		SkillActiveBrakeDefence = 20,
		SkillActiveFinalHit = 21
	}

	/// <summary>
	/// The moments of a turn at which CheckSkillConditions runs. The first and second player are the
	/// players at index 0 and 1, not the order of the hits.
	/// </summary>
	public enum ContitionTime
	{
		OnProcessTurnStart,
		OnProcessFirstPlayerHit,
		OnProcessSecondPlayerHit,
		OnProcessTurnEnd
	}

	/// <summary>
	/// The moments of the turn animation at which a card that asks to be shown (isNeedShowCard) is
	/// shown, or dropped.
	/// </summary>
	public enum ShowingTime
	{
		OnTurnStart,
		OnStartAttackAnimation,
		OnBlocking,
		OnDamaging,
		OnHitBlock
	}

	public SkillsNames skillId;
	/// <summary>
	/// Index into CardsCatalog.cards[skill id].levels: the card's level less one.
	/// </summary>
	public int cardLevel;
	public string skillName = string.Empty;
	public string skillDescription = string.Empty;

	/// <summary>
	/// Cards of this skill the player brings into the battle.
	/// </summary>
	public int skillsCount;

	public int coolDown;
	public int maxCoolDown;
	/// <summary>
	/// Rounds the card stays unusable whatever its cooldown.
	/// </summary>
	public int silenceRoundCount;

	public bool isSkillActivated;
	public bool isSkillInProgress;
	public bool isNeedShowCard;

	/// <summary>
	/// Added to the owner's strike multiplier (see AdvancedBattle.GetSkillsAttackPowerChange).
	/// </summary>
	public float attackPowerChange;
	/// <summary>
	/// Added to the damage of the owner's hit.
	/// </summary>
	public int damageChange;

	public List<ShowingTime> showCardCondition = new List<ShowingTime>();
	public List<ShowingTime> dropCardCondition = new List<ShowingTime>();

	private int reserve_coolDown;
	private int reserve_silenceRoundCount;
	private bool reserve_isSkillActivated;
	private bool reserve_isSkillInProgress;
	private bool reserve_isNeedShowCard;
	private float reserve_attackPowerChange;
	private int reserve_damageChange;

	public BaseSkill(int skillId)
	{
		this.skillId = (SkillsNames)skillId;
	}

	/// <summary>
	/// Sets the card up at a level counted from 1: InitSkill names it, and the catalog entry of that
	/// level, when there is one, unpacks its parameters.
	/// </summary>
	public void BaseInit(int skillLevel)
	{
		InitSkill();
		cardLevel = Mathf.Max(skillLevel - 1, 0);

		int cardId = GetSkillId();
		if (cardId > 0 && cardId < CardsCatalog.cards.Length && CardsCatalog.cards[cardId].levels != null && CardsCatalog.cards[cardId].levels.Length > 0)
		{
			cardLevel = Mathf.Min(cardLevel, CardsCatalog.cards[cardId].levels.Length - 1);
			if (!string.IsNullOrEmpty(CardsCatalog.cards[cardId].levels[cardLevel].jsonParam))
			{
				UnpackCardParameters(CardsCatalog.cards[cardId].levels[cardLevel].jsonParam);
			}
		}
	}

	/// <summary>
	/// The skill object for a slot: the card's own class, or a plain BaseSkill for an empty slot and
	/// for a card without a class of its own.
	/// </summary>
	public static BaseSkill CreateSkill(int skillId, int skillLevel)
	{
		BaseSkill skill;
		switch ((SkillsNames)skillId)
		{
		case SkillsNames.SkillActiveHeal:
			skill = new SkillActiveHeal(skillLevel);
			break;
		case SkillsNames.SkillActiveThrust:
			skill = new SkillActiveThrust(skillLevel);
			break;
		case SkillsNames.SkillActiveFeint:
			skill = new SkillActiveFeint(skillLevel);
			break;
		case SkillsNames.SkillActiveContusion:
			skill = new SkillActiveContusion(skillLevel);
			break;
		case SkillsNames.SkillActiveDoubleShield:
			skill = new SkillActiveDoubleShield(skillLevel);
			break;
		case SkillsNames.SkillActiveRageBurst:
			skill = new SkillActiveRageBurst(skillLevel);
			break;
		case SkillsNames.SkillActiveBrakeDefence:
			skill = new SkillActiveBrakeDefence(skillLevel);
			break;
		case SkillsNames.SkillActiveFinalHit:
			skill = new SkillActiveFinalHit(skillLevel);
			break;
		default:
			skill = new BaseSkill(skillId);
			if (skillId != 0)
			{
				skill.BaseInit(skillLevel);
			}
			break;
		}
		return skill;
	}

	public int GetSkillId()
	{
		return (int)skillId;
	}

	public int RageCost
	{
		get
		{
			int cardId = GetSkillId();
			if (cardId > 0 && cardId < CardsCatalog.cards.Length && CardsCatalog.cards[cardId].levels != null && cardLevel < CardsCatalog.cards[cardId].levels.Length)
			{
				return CardsCatalog.cards[cardId].levels[cardLevel].rageCost;
			}
			return 0;
		}
	}

	public static string GetSkillName(SkillsNames skill)
	{
		return Localizations.GetString(skill.ToString());
	}

	public static string GetSkillName(int skillId)
	{
		return GetSkillName((SkillsNames)skillId);
	}

	/// <summary>
	/// The description of the skill at a level counted from 0, e.g. key SkillActiveHealLevel1 for
	/// level 1.
	/// </summary>
	public static string GetSkillLevelDescription(int skillId, int level)
	{
		return Localizations.GetString(((SkillsNames)skillId).ToString() + "Level" + level.ToString());
	}

	public virtual void InitSkill()
	{
	}

	public virtual void UnpackCardParameters(string jsonParameters)
	{
		IDictionary skillInfo = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);
		if (skillInfo != null && skillInfo.Contains("cool_down"))
		{
			maxCoolDown = (int)((double)skillInfo["cool_down"]);
		}
	}

	/// <summary>
	/// Called once the battle interface is built, so a card already running (a battle rejoined) can
	/// show its status again.
	/// </summary>
	public virtual void OnInterfaceCreated(BattlePlayer player, BattlePlayer enemy)
	{
	}

	public virtual void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
	}

	/// <summary>
	/// The card's effect on the characters, when the card is shown.
	/// </summary>
	public virtual void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
	{
	}

	public virtual IEnumerator PreloadEffect()
	{
		yield break;
	}

	public virtual void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
	}

	/// <summary>
	/// A card can be played when it is in a slot, some of it is left, it is neither cooling down nor
	/// silenced, and the player has the rage it costs.
	/// </summary>
	public virtual bool IsSkillCanBeActivated(BattlePlayer player)
	{
		return skillId != SkillsNames.None && skillsCount > 0 && coolDown <= 0 && silenceRoundCount <= 0 && player.rage >= RageCost;
	}

	public virtual void ActivateSkill(BattlePlayer player)
	{
		isSkillActivated = true;
		player.ChangeRage(-RageCost);
		coolDown = maxCoolDown;
	}

	public virtual void DeactivateSkill(BattlePlayer player)
	{
		if (isSkillActivated)
		{
			isSkillActivated = false;
			player.ChangeRage(RageCost);
			coolDown = 0;
		}
	}

	public virtual void ResetSkill()
	{
		isSkillActivated = false;
		isSkillInProgress = false;
		isNeedShowCard = false;
	}

	/// <summary>
	/// Keeps the card's state so that PopSkillParameters can bring it back.
	/// </summary>
	public virtual void PushSkillParameters()
	{
		reserve_coolDown = coolDown;
		reserve_silenceRoundCount = silenceRoundCount;
		reserve_isSkillActivated = isSkillActivated;
		reserve_isSkillInProgress = isSkillInProgress;
		reserve_isNeedShowCard = isNeedShowCard;
		reserve_attackPowerChange = attackPowerChange;
		reserve_damageChange = damageChange;
	}

	public virtual void PopSkillParameters()
	{
		coolDown = reserve_coolDown;
		silenceRoundCount = reserve_silenceRoundCount;
		isSkillActivated = reserve_isSkillActivated;
		isSkillInProgress = reserve_isSkillInProgress;
		isNeedShowCard = reserve_isNeedShowCard;
		attackPowerChange = reserve_attackPowerChange;
		damageChange = reserve_damageChange;
	}

	/// <summary>
	/// Takes the card's state from the server's copy (a battle rejoined). A missing key keeps the
	/// current value.
	/// </summary>
	public virtual void RestoreStateFromDictionary(IDictionary stateParameters)
	{
		if (stateParameters.Contains("cool_down"))
		{
			coolDown = (int)((double)stateParameters["cool_down"]);
		}
		if (stateParameters.Contains("silence_round_count"))
		{
			silenceRoundCount = (int)((double)stateParameters["silence_round_count"]);
		}
		if (stateParameters.Contains("is_skill_activated"))
		{
			isSkillActivated = (bool)stateParameters["is_skill_activated"];
		}
		if (stateParameters.Contains("is_skill_in_progress"))
		{
			isSkillInProgress = (bool)stateParameters["is_skill_in_progress"];
		}
	}
}
