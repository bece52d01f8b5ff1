/*
 * Provides a one-turn active card that drives only card display and a shield visual. ActivateSkill
 * pays the rage cost and starts the cooldown. The next turn start requests the card, and turn end
 * clears both flags. No damage or health values are changed in this class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillActiveDoubleShield : BaseSkill
{
    private float playerDamageDebuff;

    public SkillActiveDoubleShield(int skillLevel = 1)
        : base(0)
    {
        this.BaseInit(skillLevel);
    }

    public override void InitSkill()
    {
        this.skillId = SkillsNames.SkillActiveDoubleShield;
        this.showCardCondition.Add(ShowingTime.OnBlocking);
        this.showCardCondition.Add(ShowingTime.OnDamaging);

        this.skillName = "Sword break";
        this.skillDescription = "Simple decrease enemy sword durability";
    }

    /// <summary>
    /// Only the cooldown is read; other keys in the card parameters are ignored here.
    /// </summary>
    public override void UnpackCardParameters(string jsonParameters)
    {
        IDictionary skillInfo = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);

        if (skillInfo.Contains("cool_down"))
        {
            this.maxCoolDown = (int)((double)skillInfo["cool_down"]);
        }
    }

    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
    {
        if (condition == ContitionTime.OnProcessTurnStart)
        {
            // The card is requested at turn start only if activation survived until then.
            if (this.isSkillActivated)
            {
                this.isNeedShowCard = true;
            }
        }

        if (condition == ContitionTime.OnProcessTurnEnd)
        {
            // Clearing isNeedShowCard here drops a card request that was never consumed during the
            // turn.
            if (this.isSkillActivated)
            {
                this.isSkillActivated = false;
                this.isNeedShowCard = false;
            }
        }
    }

    /// <summary>
    /// The container is destroyed after 4 seconds; for player 1 the effect is offset to the other
    /// side and mirrored on X.
    /// </summary>
    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy)
    {
        GameObject mainEffectObject = new GameObject("MainEffectObject");
        GameObject.Destroy(mainEffectObject, 4);
        GameObject effectObject = (UnityEngine.Object.Instantiate(Resources.Load("SkillEffects/prefab/double_shield")) as GameObject);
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
    /// Loads, instantiates and destroys one copy so the prefab has been loaded before the effect is
    /// shown.
    /// </summary>
    public override IEnumerator PreloadEffect()
    {
        ResourceRequest effectLoadRequest = Resources.LoadAsync<GameObject>("SkillEffects/prefab/double_shield");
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
    /// Undoes ActivateSkill only while the activation is pending: rage is refunded and the cooldown
    /// reset to 0.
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
