/*
 * An active battle card whose effect spans several turns, run by CheckSkillConditions.
 * ActivateSkill only spends rage and starts the cooldown; the next turn start begins the debuff,
 * and each turn start while it runs sets attackPowerChange to damageBonus. Each turn end clears
 * that bonus and counts a round, and EndDebuff removes the enemy's status and both flags once
 * maxRoundCount rounds have passed. isSkillActivated, isSkillInProgress and roundCount are the
 * state shared across these calls, and the save, restore and push/pop methods carry roundCount
 * besides the base state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Card that breaks the enemy's defence: from the turn it is played, for round_count turns,
/// the owner's strikes get damage_bonus more power (through attackPowerChange). The enemy carries
/// the status meanwhile, and healing ends it at once (OnEnemyHealed).
/// </summary>
public class SkillActiveBrakeDefence : BaseSkill
{
    private int roundCount;
    private int maxRoundCount = 2;
    private float damageBonus = 0.3f;

    /// <summary>
    /// Copy of roundCount taken by PushSkillParameters and put back by PopSkillParameters.
    /// </summary>
    private int reserve_roundCount;

    public SkillActiveBrakeDefence(int skillLevel = 1) : base(0)
    {
        this.BaseInit(skillLevel);
    }

    public override void InitSkill()
    {
        this.skillId = SkillsNames.SkillActiveBrakeDefence;
        this.showCardCondition.Add(ShowingTime.OnStartAttackAnimation);

        this.skillName = "Defence break";
        this.skillDescription = "Enemy defence is broken for some rounds";
    }

    /// <summary>
    /// round_count and damage_bonus keep their defaults when absent.
    /// </summary>
    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary skillInfo = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);

        if (skillInfo.Contains("round_count"))
        {
            // The value is unboxed as a double before the cast, so 2.7 becomes 2 rounds.
            this.maxRoundCount = (int)((double)skillInfo["round_count"]);
        }

        if (skillInfo.Contains("damage_bonus"))
        {
            this.damageBonus = (float)((double)skillInfo["damage_bonus"]);
        }

        if (skillInfo.Contains("cool_down"))
        {
            this.maxCoolDown = (int)((double)skillInfo["cool_down"]);
        }
    }

    public override void OnInterfaceCreated(BattlePlayer player, BattlePlayer enemy)
    {
        // Puts the status icon on a newly built interface when the debuff is already running, as
        // after a restored state.
        if (this.isSkillInProgress)
        {
            BattleLayer.instance.playersUI[enemy.playerIndex].statusesComponent.AddStatus((int)SkillsNames.SkillActiveBrakeDefence);
        }
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        if (condition == ContitionTime.OnProcessTurnStart)
        {
            // The activation takes effect here, at the next turn start, and the round count starts
            // again from 0.
            if (this.isSkillActivated && !this.isSkillInProgress)
            {
                this.isSkillInProgress = true;
                this.roundCount = 0;
                this.isNeedShowCard = true;
                BattleLayer.instance.playersUI[enemy.playerIndex].statusesComponent.AddStatus((int)SkillsNames.SkillActiveBrakeDefence);
            }

            if (this.isSkillInProgress)
            {
                this.attackPowerChange = this.damageBonus;
            }
        }

        if (condition == ContitionTime.OnProcessTurnEnd)
        {
            // Cleared at every turn end, so the bonus lasts only one turn unless the next turn
            // start sets it again.
            this.attackPowerChange = 0;

            if (this.isSkillInProgress)
            {
                // With maxRoundCount 2, the first turn end makes roundCount 1 and the second makes
                // it 2, which ends the debuff, so the bonus applies for two turns.
                this.roundCount++;
                if (this.roundCount >= this.maxRoundCount)
                {
                    EndDebuff(enemy);
                }
            }
        }
    }

    /// <summary>
    /// The enemy healed: its defence is whole again. enemy is the owner of this card.
    /// </summary>
    public void OnEnemyHealed(BattlePlayer healedPlayer, BattlePlayer enemy)
    {
        if (this.isSkillInProgress)
        {
            // The status is removed from the healed player, who is the one carrying it.
            EndDebuff(healedPlayer);
        }
        this.attackPowerChange = 0;
    }

    private void EndDebuff(BattlePlayer debuffedPlayer)
    {
        BattleLayer.instance.playersUI[debuffedPlayer.playerIndex].statusesComponent.DeleteStatus((int)SkillsNames.SkillActiveBrakeDefence);
        this.isSkillInProgress = false;
        this.isSkillActivated = false;
    }

    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        GameObject mainEffectObject = new GameObject("MainEffectObject");
        // The holder and the effect under it are destroyed after 4 seconds.
        GameObject.Destroy(mainEffectObject, 4);
        GameObject effectObject = (UnityEngine.Object.Instantiate(Resources.Load("SkillEffects/prefab/brake_defence")) as GameObject);
        effectObject.transform.SetParent(mainEffectObject.transform);
        mainEffectObject.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        mainEffectObject.transform.localEulerAngles = new Vector3(0, 270, 0);
        effectObject.transform.localPosition = new Vector3(0, -0.6f, 0);

        // Mirrors the effect for player index 1 so that it faces the other way.
        if (player.playerIndex == 1)
        {
            effectObject.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    public override IEnumerator PreloadEffect()
    {
        ResourceRequest effectLoadRequest = Resources.LoadAsync<GameObject>("SkillEffects/prefab/brake_defence");
        yield return effectLoadRequest;

        // Instantiating the prefab once and destroying it at once loads it ahead of
        // OnShowingSkillEffect.
        GameObject effectObject = GameObject.Instantiate((GameObject)effectLoadRequest.asset) as GameObject;
        GameObject.Destroy(effectObject);
    }

    /// <summary>
    /// Not again while the enemy's defence is still broken.
    /// </summary>
    public override bool IsSkillCanBeActivated(BattlePlayer player)
    {
        return base.IsSkillCanBeActivated(player) && !this.isSkillInProgress;
    }

    public override void ActivateSkill(BattlePlayer player)
    {
        // This only marks the card; the debuff itself starts at the next OnProcessTurnStart.
        this.isSkillActivated = true;
        player.ChangeRage(-this.RageCost);
        coolDown = maxCoolDown;
    }

    /// <summary>
    /// Refunds only before the turn has started the debuff.
    /// </summary>
    public override void DeactivateSkill(BattlePlayer player)
    {
        if (this.isSkillActivated && !this.isSkillInProgress)
        {
            // Gives back the rage and clears the cooldown, undoing ActivateSkill.
            this.isSkillActivated = false;
            player.ChangeRage(this.RageCost);
            coolDown = 0;
        }
    }

    public override void ResetSkill()
    {
        base.ResetSkill();
        // Clears any bonus left over from a turn that did not reach its end.
        this.attackPowerChange = 0;
    }

    public override void PushSkillParameters()
    {
        base.PushSkillParameters();
        this.reserve_roundCount = this.roundCount;
    }

    public override void PopSkillParameters()
    {
        base.PopSkillParameters();
        this.roundCount = this.reserve_roundCount;
    }

    public override void RestoreStateFromDictionary(IDictionary stateParameters)
    {
        base.RestoreStateFromDictionary(stateParameters);

        // When round_count is absent, roundCount keeps its current value.
        if (stateParameters.Contains("round_count"))
        {
            this.roundCount = (int)((double)stateParameters["round_count"]);
        }
    }
}
