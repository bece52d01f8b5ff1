/*
 * Heals its owner at the turn start after activation. ActivateSkill pays rage and starts the
 * cooldown. Turn start then adds the heal to both health and controlHealth, and notifies the
 * enemy's SkillActiveBrakeDefence and SkillActiveContusion instances so they can drop their
 * effects. It then refreshes the health bar and requests the card. The effect shows a floating
 * heal number only for player 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillActiveHeal : BaseSkill
{
    /// <summary>
    /// Default heal amount, replaced by the required heal_value key in UnpackCardParameters.
    /// </summary>
    private int healValue = 1000;

    public SkillActiveHeal(int skillLevel = 1)
        : base(0)
    {
        this.BaseInit(skillLevel);
    }

    public override void InitSkill()
    {
        this.skillId = SkillsNames.SkillActiveHeal;
        this.showCardCondition.Add(ShowingTime.OnTurnStart);

        this.skillName = "Sword break";
        this.skillDescription = "Simple decrease enemy sword durability";
    }

    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary skillInfo = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);
        this.healValue = (int)((double)skillInfo["heal_value"]);

        if (skillInfo.Contains("cool_down"))
        {
            this.maxCoolDown = (int)((double)skillInfo["cool_down"]);
        }
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        if (condition == ContitionTime.OnProcessTurnStart)
        {
            if (isSkillActivated)
            {
                isSkillActivated = false;
                // Heal is healValue plus booster 0, applied to both fields. Example: 1000 + 250 =
                // 1250.
                player.health += healValue + (int)player.GetBoosterValue(0);
                player.controlHealth += healValue + (int)player.GetBoosterValue(0);

                // The enemy's skills are scanned so any of theirs that react to this player's
                // healing are told about it.
                for (int i = 0; i < enemy.activeSkills.Count; i++)
                {
                    if (enemy.activeSkills[i].skillId == SkillsNames.SkillActiveBrakeDefence)
                    {
                        ((SkillActiveBrakeDefence)(enemy.activeSkills[i])).OnEnemyHealed(player, enemy);
                    }

                    if (enemy.activeSkills[i].skillId == SkillsNames.SkillActiveContusion)
                    {
                        ((SkillActiveContusion)(enemy.activeSkills[i])).OnEnemyHealed(player);
                    }
                }

                // The health bar is refreshed after the enemy skills react, so their changes are
                // included.
                BattleLayer.UpdateHealthBar(player.playerIndex, -1);
                this.isNeedShowCard = true;
            }
        }
    }

    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        GameObject mainEffectObject = new GameObject("MainEffectObject");
        GameObject.Destroy(mainEffectObject, 4);
        GameObject effectObject = (UnityEngine.Object.Instantiate(Resources.Load("SkillEffects/prefab/healing")) as GameObject);
        effectObject.transform.SetParent(mainEffectObject.transform);
        mainEffectObject.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        mainEffectObject.transform.localEulerAngles = new Vector3(0, 270, 0);

        if (player.playerIndex == 0)
        {
            effectObject.transform.localPosition = new Vector3(0.15f, -0.6f, -0.3f);
            // The number shown after 0.5 seconds recomputes the same heal sum; only player 0 gets
            // it.
            Timer.Add(0.5f, () => BloodEffect.AddShowDigitAnimation("+" + (healValue + (int)player.GetBoosterValue(0)).ToString(), 0.16f, new Vector3(SpriteCreator.getRealXCoordinate(0) + 2f, -2.5f, 0), Color.red, true));
        }
        else
        {
            effectObject.transform.localPosition = new Vector3(-0.15f, -0.6f, -0.3f);                                       
            effectObject.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    public override IEnumerator PreloadEffect()
    {
        ResourceRequest effectLoadRequest = Resources.LoadAsync<GameObject>("SkillEffects/prefab/healing");
        yield return effectLoadRequest;

        GameObject effectObject = GameObject.Instantiate((GameObject)effectLoadRequest.asset) as GameObject;
        GameObject.Destroy(effectObject);
    }

    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
    {
    }

    public override void ActivateSkill(BattlePlayer player)
    {
        this.isSkillActivated = true;
        player.ChangeRage(-CardsCatalog.cards[this.GetSkillId()].levels[this.cardLevel].rageCost);
        coolDown = maxCoolDown;
    }

    /// <summary>
    /// Refund is possible only before turn start, since the heal clears isSkillActivated when it
    /// applies.
    /// </summary>
    public override void DeactivateSkill(BattlePlayer player)
    {
        if (this.isSkillActivated)
        {
            this.isSkillActivated = false;
            player.ChangeRage(CardsCatalog.cards[this.GetSkillId()].levels[this.cardLevel].rageCost);
            coolDown = 0;
        }
    }
}
