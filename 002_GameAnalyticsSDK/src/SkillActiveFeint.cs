/*
 * Raises this player's attack power for one turn. ActivateSkill pays rage, starts the cooldown and
 * writes attackPowerChange at once. Turn start turns the activation into a pending card, which
 * ApplySkillEffect shows at priority level 3. Turn end resets attackPowerChange to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillActiveFeint : BaseSkill
{
    private bool isNeedAddDamage;
    /// <summary>
    /// Defaults to 1 when player_damage_multiplier is absent from the card parameters.
    /// </summary>
    private float powerMultiplier = 1;

    public SkillActiveFeint(int skillLevel = 1):base (0)
    {
        this.BaseInit(skillLevel);
    }

    public override void InitSkill()
    {
        this.skillId = SkillsNames.SkillActiveFeint;
        this.showCardCondition.Add(ShowingTime.OnStartAttackAnimation);

        this.skillName = "Sword break";
        this.skillDescription = "Simple decrease enemy sword durability";
    }

    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary skillInfo = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);

        if (skillInfo.Contains("player_damage_multiplier"))
        {
            this.powerMultiplier = (float)((double)skillInfo["player_damage_multiplier"]);
        }

        if (skillInfo.Contains("cool_down"))
        {
            this.maxCoolDown = (int)((double)skillInfo["cool_down"]);
        }  
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        if (condition == ContitionTime.OnProcessTurnStart)
        {
            // Clearing isSkillActivated here means DeactivateSkill can no longer refund rage once
            // the turn has started.
            if (this.isSkillActivated)
            { 
                this.isNeedAddDamage = true;
                this.isSkillActivated = false;
            }
        }

        if (condition == ContitionTime.OnProcessTurnEnd)
        {
            // Runs every turn end, whether or not the skill was used.
            this.attackPowerChange = 0;
        }
    }

    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        GameObject mainEffectObject = new GameObject("MainEffectObject");
        GameObject.Destroy(mainEffectObject, 4);
        GameObject effectObject = (UnityEngine.Object.Instantiate(Resources.Load("SkillEffects/prefab/stunt")) as GameObject);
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
        ResourceRequest effectLoadRequest = Resources.LoadAsync<GameObject>("SkillEffects/prefab/stunt");
        yield return effectLoadRequest;

        GameObject effectObject = GameObject.Instantiate((GameObject)effectLoadRequest.asset) as GameObject;
        GameObject.Destroy(effectObject);
    }

    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {
        // The card is shown only during priority pass 3, and only once per activation.
        if (priorityLevel == 3 && isNeedAddDamage)
        {
            this.isNeedShowCard = true;
            this.isNeedAddDamage = false;
        }
    }

    public override void ActivateSkill(BattlePlayer player)
    {
        this.isSkillActivated = true;
        player.ChangeRage(-CardsCatalog.cards[this.GetSkillId()].levels[this.cardLevel].rageCost);
        coolDown = maxCoolDown;
        // Base value is powerMultiplier plus booster 5. Example: 0.5 + 0.1 = 0.6.
        attackPowerChange = powerMultiplier + player.GetBoosterValue(5);

        for(int i = 0; i < player.activeSkills.Count; i++)
        {
            if(player.activeSkills[i].skillId == SkillsNames.SkillActiveRageBurst && player.activeSkills[i].isSkillInProgress)
            {
                // If the owner has SkillActiveRageBurst in progress, the value is multiplied by 2
                // plus booster 9. Example: 0.6 × (2 + 0) = 1.2.
                attackPowerChange = (powerMultiplier + player.GetBoosterValue(5))*(2 + player.GetBoosterValue(9));
            }
        }
    }

    /// <summary>
    /// Reverses ActivateSkill only before turn start has consumed the activation, including zeroing
    /// attackPowerChange.
    /// </summary>
    public override void DeactivateSkill(BattlePlayer player)
    {
        if (this.isSkillActivated)
        {
            this.isSkillActivated = false;
            player.ChangeRage(CardsCatalog.cards[this.GetSkillId()].levels[this.cardLevel].rageCost);
            coolDown = 0;
            attackPowerChange = 0;
        }
    }
}
