/*
 * Boosts this player's attack for one turn and raises the battle-wide block limit. ActivateSkill
 * pays rage, sets attackPowerChange and writes the override onto the shared BattleLayer instance.
 * Turn start marks the card as pending, and ApplySkillEffect shows it at priority level 1. Turn
 * end or DeactivateSkill clears the override flag along with the power change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillActiveFinalHit : BaseSkill
{
    private bool isNeedAddDamage;
    private float multiplier = 1;
    /// <summary>
    /// Default block limit, replaced by block_limit from the card parameters and raised by booster
    /// 11 on activation.
    /// </summary>
    private float overrideBlockPowerLimit = 0.9f;

    public SkillActiveFinalHit(int skillLevel = 1)
        : base(0)
    {
        this.BaseInit(skillLevel);
    }

    public override void InitSkill()
    {
        this.skillId = SkillsNames.SkillActiveFinalHit;
        this.showCardCondition.Add(ShowingTime.OnStartAttackAnimation);

        this.skillName = "Sword break";
        this.skillDescription = "Simple decrease enemy sword durability";
    }

    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary skillInfo = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);
        // multiplier is read without a Contains check, so it must be present; cool_down and
        // block_limit are optional.
        this.multiplier = (float)((double)skillInfo["multiplier"]);

        if (skillInfo.Contains("cool_down"))
        {
            this.maxCoolDown = (int)((double)skillInfo["cool_down"]);
        }  

        if(skillInfo.Contains("block_limit"))
        {
            this.overrideBlockPowerLimit = (float)((double)skillInfo["block_limit"]);
        }
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        if (condition == ContitionTime.OnProcessTurnStart)
        {
            if (this.isSkillActivated)
            {
                // isSkillActivated stays set until turn end here, so DeactivateSkill can still
                // refund during the turn.
                this.isNeedAddDamage = true;
            }
        }

        if (condition == ContitionTime.OnProcessTurnEnd)
        {
            this.attackPowerChange = 0;
            // The flag lives on the shared BattleLayer instance, so any instance reaching turn end
            // clears it for both players.
            BattleLayer.instance.isBlockLimitOverridedBySkills = false;
            this.isSkillActivated = false;
        }
    }

    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        GameObject mainEffectObject = new GameObject("MainEffectObject");
        GameObject.Destroy(mainEffectObject, 4);
        GameObject effectObject = (UnityEngine.Object.Instantiate(Resources.Load("SkillEffects/prefab/burst")) as GameObject);
        effectObject.transform.SetParent(mainEffectObject.transform);
        mainEffectObject.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        mainEffectObject.transform.localEulerAngles = new Vector3(0, 270, 0);
        effectObject.transform.localPosition = new Vector3(0, -0.6f, 0);

        if (player.playerIndex == 1)
        {
            effectObject.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    public override IEnumerator PreloadEffect()
    {
        ResourceRequest effectLoadRequest = Resources.LoadAsync<GameObject>("SkillEffects/prefab/burst");
        yield return effectLoadRequest;

        GameObject effectObject = GameObject.Instantiate((GameObject)effectLoadRequest.asset) as GameObject;
        GameObject.Destroy(effectObject);
    }

    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {
        // At priority level 1, a pending activation requests the card; otherwise damageChange is
        // reset to 0.
        if (priorityLevel == 1)
        {
            if (this.isNeedAddDamage)
            {
                this.isNeedShowCard = true;
                this.isNeedAddDamage = false;
            }
            else
            {
                damageChange = 0;
            }
        }
    }

    public override void ActivateSkill(BattlePlayer player)
    {
        this.isSkillActivated = true;
        coolDown = maxCoolDown;
        player.ChangeRage(-CardsCatalog.cards[this.GetSkillId()].levels[this.cardLevel].rageCost);
        BattleLayer.instance.isBlockLimitOverridedBySkills = true;
        // Example: default limit 0.9 with booster 11 at 0.05 gives an override value of 0.95.
        BattleLayer.instance.blockLimitOverrideValue = this.overrideBlockPowerLimit + player.GetBoosterValue(11);
        attackPowerChange = this.multiplier;

        for(int i = 0; i < player.activeSkills.Count; i++)
        {
            if(player.activeSkills[i].skillId == SkillsNames.SkillActiveRageBurst && player.activeSkills[i].isSkillInProgress)
            {
                // With SkillActiveRageBurst in progress, the multiplier is scaled by 2 plus
                // booster 9. Example: 1.5 × 2 = 3.
                attackPowerChange = (this.multiplier) * (2 + player.GetBoosterValue(9));
            }
        }
    }

    /// <summary>
    /// Clears attackPowerChange and the override flag but leaves blockLimitOverrideValue as
    /// written, since the flag gates it.
    /// </summary>
    public override void DeactivateSkill(BattlePlayer player)
    {
        if (this.isSkillActivated)
        {
            coolDown = 0;
            this.isSkillActivated = false;
            player.ChangeRage(CardsCatalog.cards[this.GetSkillId()].levels[this.cardLevel].rageCost);
            attackPowerChange = 0;
            BattleLayer.instance.isBlockLimitOverridedBySkills = false;
        }
    }
}
