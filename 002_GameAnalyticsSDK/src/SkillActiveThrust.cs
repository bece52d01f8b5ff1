/*
 * A one-shot active skill that adds flat damage to the next attack. ActivateSkill spends rage and
 * starts the cooldown. The next turn start turns the activation into a pending bonus, and
 * ApplySkillEffect at priority 3 turns that bonus into damageChange once and shows the card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillActiveThrust : BaseSkill {
    private bool isNeedAddDamage;
    /// <summary>
    /// Bonus damage; 1500 unless the card's additional_damage overrides it.
    /// </summary>
    private float additionalDamage = 1500f;

    public SkillActiveThrust(int skillLevel = 1) : base(0) {
        BaseInit(skillLevel);
    }

    public override void InitSkill() {
        this.skillId = SkillsNames.SkillActiveThrust;
        this.showCardCondition.Add(ShowingTime.OnStartAttackAnimation);
        this.skillName = "Sword break";
        this.skillDescription = "Simple decrease enemy sword durability";
    }

    /// <summary>
    /// additional_damage is read unconditionally; cool_down is read only when present.
    /// </summary>
    public override void UnpackCardParameters(string jsonParameters) {
        IDictionary jsonData = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);

        additionalDamage = (float)(double)jsonData["additional_damage"];

        if (jsonData.Contains("cool_down")) {
            maxCoolDown = (int)(double)jsonData["cool_down"];
        }
    }

    /// <summary>
    /// Consumes the activation at turn start, so DeactivateSkill can refund only before that point.
    /// </summary>
    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy) {
        if (condition == ContitionTime.OnProcessTurnStart) {
            if (isSkillActivated) {
                isSkillActivated = false;
                isNeedAddDamage = true;
            }
        }
    }

    /// <summary>
    /// Places the effect under the character, turned 270 degrees about Y, lowered by 0.6 and
    /// mirrored on X for player index 1.
    /// </summary>
    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy) {
        GameObject m = GameObject.Instantiate(Resources.Load("SkillEffects/prefab/Lunge")) as GameObject;
        m.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        m.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
        m.transform.localPosition = new Vector3(0f, -0.6f, 0f);
        if (player.playerIndex == 1) {
            m.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    public override IEnumerator PreloadEffect() {
        ResourceRequest effectLoadRequest = Resources.LoadAsync<GameObject>("SkillEffects/prefab/Lunge");
        yield return effectLoadRequest;

        GameObject effectObject = GameObject.Instantiate<GameObject>(effectLoadRequest.asset as GameObject);
        GameObject.Destroy(effectObject);
    }

    /// <summary>
    /// Only priority 3 is handled. A pending bonus becomes damageChange once, e.g. 1499.6 rounds to
    /// 1500; later priority-3 passes reset damageChange to 0 so the bonus is not applied again.
    /// </summary>
    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy) {
        if (priorityLevel == 3) {
            if (isNeedAddDamage) {
                damageChange = Mathf.RoundToInt(additionalDamage);
                isNeedShowCard = true;
                isNeedAddDamage = false;
            } else {
                damageChange = 0;
            }
        }
    }

    public override void ActivateSkill(BattlePlayer player) {
        isSkillActivated = true;
        player.ChangeRage(-CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
        coolDown = maxCoolDown;
    }

    /// <summary>
    /// Refunds rage and clears the cooldown only while the skill is still activated.
    /// </summary>
    public override void DeactivateSkill(BattlePlayer player) {
        if (isSkillActivated) {
            isSkillActivated = false;
            player.ChangeRage(CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
            coolDown = 0;
        }
    }
}
