/*
 * Runs a debuff that lowers the enemy's four zone damage multipliers by a configured amount for a
 * limited number of rounds, once an attack reaches an undefended zone. ActivateSkill pays rage and
 * arms isNeedApplyEnemyDebuff. CheckSkillConditions then applies the debuff at turn start if this
 * player attacks first, or at this player's hit phase otherwise. Each turn end adds the amount
 * back and counts a round. The status icon on the enemy's UI is added and deleted in step with
 * isEnemyInjured. Push/PopSkillParameters snapshot and restore the per-battle fields alongside the
 * base class state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillActiveContusion : BaseSkill
{
    /// <summary>
    /// Rounds completed since the debuff landed, compared at turn end against maxRoundCount
    /// adjusted by both players' boosters.
    /// </summary>
    private int roundCount;
    /// <summary>
    /// True for the whole multi-round debuff; while set, each turn start subtracts the debuff and
    /// IsSkillCanBeActivated refuses reactivation.
    /// </summary>
    private bool isEnemyInjured;
    /// <summary>
    /// True only between a subtraction from the enemy multipliers and the matching addition, so
    /// each subtraction is given back exactly once.
    /// </summary>
    private bool isSkillApplied;
    /// <summary>
    /// Armed by ActivateSkill and cleared on every path that resolves or drops it, at the latest at
    /// turn end.
    /// </summary>
    private bool isNeedApplyEnemyDebuff;
    private float enemyDebuffValue;
    private int maxRoundCount = 3;
    /// <summary>
    /// Set when the card was already shown at turn start, so the hit-phase application does not
    /// request it a second time.
    /// </summary>
    private bool isDoubleCardShowed;

    /// <summary>
    /// Snapshot copies written by PushSkillParameters and read back by PopSkillParameters.
    /// </summary>
    private int reserve_roundCount;
    private bool reserve_isEnemyInjured;
    private bool reserve_isSkillApplied;
    private bool reserve_isNeedApplyEnemyDebuff;
    private float reserve_enemyDebuffValue;
    private bool reserve_isDoubleCardShowed;
    private int reserve_maxRoundCount = 3;

    public SkillActiveContusion(int skillLevel = 1):base (0)
    {
        this.BaseInit(skillLevel);
    }

    public override void InitSkill()
    {
        this.skillId = SkillsNames.SkillActiveContusion;
        this.showCardCondition.Add(ShowingTime.OnStartAttackAnimation);
        this.dropCardCondition.Add(ShowingTime.OnHitBlock);

        this.skillName = "Sword break";
        this.skillDescription = "Simple decrease enemy sword durability";
    }

    /// <summary>
    /// debuff_value and round_count are read without a Contains check, so they must be present;
    /// numbers are cast through double, as the decoder returns them.
    /// </summary>
    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary skillInfo = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);
        this.enemyDebuffValue = (float)((double)skillInfo["debuff_value"]);
        this.maxRoundCount = (int)((double)skillInfo["round_count"]);

        if (skillInfo.Contains("cool_down"))
        {
            this.maxCoolDown = (int)((double)skillInfo["cool_down"]);
        }  
    }

    /// <summary>
    /// Restores the enemy's status icon when the battle UI is rebuilt while the debuff is running.
    /// </summary>
    public override void OnInterfaceCreated(BattlePlayer player, BattlePlayer enemy)
    {
        if (this.isSkillInProgress)
        {
            BattleLayer.instance.playersUI[enemy.playerIndex].statusesComponent.AddStatus((int)SkillsNames.SkillActiveContusion);
        }
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        AdvancedBattle battle = Battle.currentBattle;

        if (condition == ContitionTime.OnProcessTurnStart)
        {
            if (this.isNeedApplyEnemyDebuff)
            {
                // This branch runs only for the player who presses attack first. Example:
                // isPlayerFirstPressAttack true and player index 0 lands here, and the debuff is
                // applied before any hit.
                if ((battle.isPlayerFirstPressAttack && player.playerIndex == 0) ||
                    (!battle.isPlayerFirstPressAttack && player.playerIndex == 1))
                {
                    // Only the first attack zone is tested; with no attack zones the debuff is
                    // dropped without landing.
                    if (player.attackZones.Count > 0 && !enemy.IsDefendZoneActive(player.attackZones[0]))
                    {
                        BattleLayer.instance.playersUI[enemy.playerIndex].statusesComponent.AddStatus((int)SkillsNames.SkillActiveContusion);
                        this.isEnemyInjured = true;
                        // Starting at 0 makes this turn count. With maxRoundCount 3 and no
                        // boosters, turn ends bring the count to 1, 2, 3 and the debuff lifts
                        // after three turns.
                        this.roundCount = 0;
                        this.isNeedShowCard = true;
                        this.isSkillInProgress = true;
                    }

                    // Cleared even on a blocked attack, so the second-attacker check below and the
                    // hit phase skip this activation.
                    this.isNeedApplyEnemyDebuff = false;
                }                
            }

            // Reached only by the second attacker. An undefended zone shows the card now and
            // leaves the flag set for the hit phase; a defended zone cancels the debuff.
            if (this.isNeedApplyEnemyDebuff && player.attackZones.Count > 0)
            {
                if (!enemy.IsDefendZoneActive(player.attackZones[0]))
                {
                    this.isNeedShowCard = true;
                    this.isDoubleCardShowed = true;
                }
                else
                {
                    this.isNeedApplyEnemyDebuff = false;
                }
            }           

            // Runs every turn start while injured, including the turn the debuff lands through the
            // first-attacker branch above.
            if (this.isEnemyInjured)
            {
                this.isSkillApplied = true;
                enemy.zoneDamageMultiplier[0] -= this.enemyDebuffValue;
                enemy.zoneDamageMultiplier[1] -= this.enemyDebuffValue;
                enemy.zoneDamageMultiplier[2] -= this.enemyDebuffValue;
                enemy.zoneDamageMultiplier[3] -= this.enemyDebuffValue;
            }
        }

        if (condition == ContitionTime.OnProcessTurnEnd)
        {
            // An activation that has not landed by turn end is discarded.
            if (this.isSkillActivated || this.isNeedApplyEnemyDebuff)
            {
                this.isSkillActivated = false;
                this.isNeedApplyEnemyDebuff = false;
            }
            
            if (this.isSkillApplied)
            {
                this.isSkillApplied = false;
                enemy.zoneDamageMultiplier[0] += this.enemyDebuffValue;
                enemy.zoneDamageMultiplier[1] += this.enemyDebuffValue;
                enemy.zoneDamageMultiplier[2] += this.enemyDebuffValue;
                enemy.zoneDamageMultiplier[3] += this.enemyDebuffValue;
                this.roundCount++;

                // Duration is maxRoundCount plus the owner's booster 13 minus the enemy's booster
                // 12. Example: 3 + 1 - 2 = 2 rounds.
                if (this.roundCount >= this.maxRoundCount + (int)player.GetBoosterValue(13) - (int)enemy.GetBoosterValue(12))
                {
                    Debug.Log("try delete status for " + enemy.playerIndex);
                    BattleLayer.instance.playersUI[enemy.playerIndex].statusesComponent.DeleteStatus((int)SkillsNames.SkillActiveContusion);
                    this.isEnemyInjured = false;
                    this.isSkillInProgress = false;
                    this.isSkillActivated = false;
                }
            }            
        }

        // Player 0 reacts to the first hit phase and player 1 to the second, so each instance
        // handles only its own hit.
        if ((condition == ContitionTime.OnProcessFirstPlayerHit && player.playerIndex == 0)
            || (condition == ContitionTime.OnProcessSecondPlayerHit && player.playerIndex == 1))
        {
            if (this.isNeedApplyEnemyDebuff)
            {
                if (player.attackZones.Count > 0 && !enemy.IsDefendZoneActive(player.attackZones[0]))
                {
                    BattleLayer.instance.playersUI[enemy.playerIndex].statusesComponent.AddStatus((int)SkillsNames.SkillActiveContusion);
                    this.isEnemyInjured = true;
                    // Set to -1 because the debuff lands mid-turn and this turn's end raises it to
                    // 0. With maxRoundCount 3, three more full turns follow before removal.
                    this.roundCount = -1;

                    if (!this.isDoubleCardShowed)
                    {
                        this.isNeedShowCard = true;
                    }
                    
                    this.isDoubleCardShowed = false;
                    this.isSkillInProgress = true;
                    this.isSkillApplied = true;
                    // Subtracted directly because this turn's start has already passed;
                    // isSkillApplied makes turn end add it back.
                    enemy.zoneDamageMultiplier[0] -= this.enemyDebuffValue;
                    enemy.zoneDamageMultiplier[1] -= this.enemyDebuffValue;
                    enemy.zoneDamageMultiplier[2] -= this.enemyDebuffValue;
                    enemy.zoneDamageMultiplier[3] -= this.enemyDebuffValue;
                }

                this.isNeedApplyEnemyDebuff = false;
            }
        }
    }

    /// <summary>
    /// Called when the enemy heals. It gives back the debuff still applied and clears all debuff
    /// state, so the turn-end addition is skipped for this round.
    /// </summary>
    public void OnEnemyHealed(BattlePlayer enemy)
    {
        // The argument is the player being healed, which is this skill's enemy; SkillActiveHeal
        // passes its own owner here.
        if (this.isSkillApplied)
        {
            enemy.zoneDamageMultiplier[0] += this.enemyDebuffValue;
            enemy.zoneDamageMultiplier[1] += this.enemyDebuffValue;
            enemy.zoneDamageMultiplier[2] += this.enemyDebuffValue;
            enemy.zoneDamageMultiplier[3] += this.enemyDebuffValue;
        }

        if (this.isEnemyInjured)
        {
            Debug.Log("try delete status for " + enemy.playerIndex);
            BattleLayer.instance.playersUI[enemy.playerIndex].statusesComponent.DeleteStatus((int)SkillsNames.SkillActiveContusion);
        }

        this.isSkillApplied = false;
        this.isNeedApplyEnemyDebuff = false;
        this.isEnemyInjured = false;
        this.isSkillInProgress = false;
        this.isSkillActivated = false;
    }

    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        // The container is destroyed after 4 seconds together with its child effect. Player 1 gets
        // a mirrored offset and a negative X scale.
        GameObject mainEffectObject = new GameObject("MainEffectObject");
        GameObject.Destroy(mainEffectObject, 4);
        GameObject effectObject = (UnityEngine.Object.Instantiate(Resources.Load("SkillEffects/prefab/Shock")) as GameObject);
        effectObject.transform.SetParent(mainEffectObject.transform);
        mainEffectObject.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        mainEffectObject.transform.localEulerAngles = new Vector3(0, 270, 0);

        if (player.playerIndex == 0)
        {
            effectObject.transform.localPosition = new Vector3(0.3f, -0.6f, -0.3f);
        }
        else
        {
            effectObject.transform.localPosition = new Vector3(-0.3f, -0.6f, -0.3f);
            effectObject.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    /// <summary>
    /// Loads the prefab asynchronously, then instantiates and destroys one copy, so it has been
    /// loaded before OnShowingSkillEffect needs it.
    /// </summary>
    public override IEnumerator PreloadEffect()
    {
        ResourceRequest effectLoadRequest = Resources.LoadAsync<GameObject>("SkillEffects/prefab/Shock");
        yield return effectLoadRequest;

        GameObject effectObject = GameObject.Instantiate((GameObject)effectLoadRequest.asset) as GameObject;
        GameObject.Destroy(effectObject);
    }

    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {
    }

    public override bool IsSkillCanBeActivated(BattlePlayer player)
    {
        bool canActivate = base.IsSkillCanBeActivated(player);

        // Refuses while the enemy is still injured, so a second activation cannot stack another
        // debuff.
        if (canActivate && !isEnemyInjured)
        {
            return true;
        }

        return false;
    }

    public override void ActivateSkill(BattlePlayer player)
    {
        this.isSkillActivated = true;
        this.isNeedApplyEnemyDebuff = true;
        player.ChangeRage(-CardsCatalog.cards[this.GetSkillId()].levels[this.cardLevel].rageCost);
        coolDown = maxCoolDown;
    }

    /// <summary>
    /// Refunds rage and clears the cooldown only for an activation still pending; after the debuff
    /// lands, isSkillActivated may already be false.
    /// </summary>
    public override void DeactivateSkill(BattlePlayer player)
    {
        if (this.isSkillActivated)
        {
            this.isSkillActivated = false;
            this.isNeedApplyEnemyDebuff = false;
            player.ChangeRage(CardsCatalog.cards[this.GetSkillId()].levels[this.cardLevel].rageCost);
            coolDown = 0;
        }
    }

    /// <summary>
    /// roundCount and isSkillApplied are not touched here.
    /// </summary>
    public override void ResetSkill()
    {
        this.isSkillActivated = false;
        this.isNeedApplyEnemyDebuff = false;
        this.isEnemyInjured = false;
        this.isNeedShowCard = false;
        this.isDoubleCardShowed = false;
        this.isSkillInProgress = false;
    }

    //state functions
    public override void PushSkillParameters()
    {
        base.PushSkillParameters();

        this.reserve_roundCount = this.roundCount;
        this.reserve_isEnemyInjured = this.isEnemyInjured;
        this.reserve_isSkillApplied = this.isSkillApplied;
        this.reserve_isNeedApplyEnemyDebuff = this.isNeedApplyEnemyDebuff;
        this.reserve_enemyDebuffValue = this.enemyDebuffValue;
        this.reserve_maxRoundCount = this.maxRoundCount;
        this.reserve_isDoubleCardShowed = this.isDoubleCardShowed;
    }

    public override void PopSkillParameters()
    {
        base.PopSkillParameters();

        this.roundCount = this.reserve_roundCount;
        this.isEnemyInjured = this.reserve_isEnemyInjured;
        this.isSkillApplied = this.reserve_isSkillApplied;
        this.isNeedApplyEnemyDebuff = this.reserve_isNeedApplyEnemyDebuff;
        this.enemyDebuffValue = this.reserve_enemyDebuffValue;
        this.maxRoundCount = this.reserve_maxRoundCount;
        this.isDoubleCardShowed = this.reserve_isDoubleCardShowed;
    }

    /// <summary>
    /// Each key is optional and a missing one keeps the current value; round_count arrives as a
    /// double and is truncated to int.
    /// </summary>
    public override void RestoreStateFromDictionary(IDictionary stateParameters)
    {
        base.RestoreStateFromDictionary(stateParameters);

        if (stateParameters.Contains("is_skill_applied"))
        {
            this.isSkillApplied = (bool)stateParameters["is_skill_applied"];
        }

        if (stateParameters.Contains("is_enemy_injured"))
        {
            this.isEnemyInjured = (bool)stateParameters["is_enemy_injured"];
        }

        if (stateParameters.Contains("is_need_apply_enemy_debuff"))
        {
            this.isNeedApplyEnemyDebuff = (bool)stateParameters["is_need_apply_enemy_debuff"];
        }

        if (stateParameters.Contains("round_count"))
        {
            this.roundCount = (int)((double)stateParameters["round_count"]);
        }
    }
}
