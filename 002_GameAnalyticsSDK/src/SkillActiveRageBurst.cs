/*
 * A timed active skill. Activation spends rage and starts the cooldown. The skill then stays in
 * progress for maxRoundCount turns, showing its card and a status icon at each turn start, and
 * clears both at the turn end where the count is reached. roundCount is the shared counter:
 * ActivateSkill resets it, CheckSkillConditions advances it, and the push/pop pair and
 * RestoreStateFromDictionary save and restore it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillActiveRageBurst : BaseSkill {
    /// <summary>
    /// Turn starts counted since activation; compared against maxRoundCount at each turn end.
    /// </summary>
    private int roundCount;
    private int maxRoundCount;
    /// <summary>
    /// Copy of roundCount taken by PushSkillParameters and written back by PopSkillParameters.
    /// </summary>
    private int push_roundCount;

    public SkillActiveRageBurst(int skillLevel = 1) : base(0) {
        BaseInit(skillLevel);
    }

    public override void InitSkill() {
        this.skillId = SkillsNames.SkillActiveRageBurst;
        this.showCardCondition.Add(ShowingTime.OnTurnStart);
        this.skillName = "Sword break";
        this.skillDescription = "Simple decrease enemy sword durability";
    }

    /// <summary>
    /// round_count is read unconditionally as a JSON number decoded as double. cool_down is
    /// optional; without it maxCoolDown keeps its current value.
    /// </summary>
    public override void UnpackCardParameters(string jsonParameters) {
        IDictionary jsonData = (IDictionary)MiniJSON_dortador.jsonDecode(jsonParameters);

        maxRoundCount = (int)(double)jsonData["round_count"];

        if (jsonData.Contains("cool_down")) {
            maxCoolDown = (int)(double)jsonData["cool_down"];
        }
    }

    /// <summary>
    /// Re-adds the status icon when the interface is built while the skill is already running, for
    /// example after its state was restored.
    /// </summary>
    public override void OnInterfaceCreated(BattlePlayer player, BattlePlayer enemy) {
        if (isSkillInProgress) {
            BattleLayer.instance.playersUI[player.playerIndex].statusesComponent.AddStatus((int)skillId);
        }
    }

    /// <summary>
    /// Example with maxRoundCount 2: after activation, the first turn start sets roundCount to 1
    /// and that turn's end leaves the skill running. The second start makes it 2, and that turn's
    /// end deactivates the skill and removes the icon. A maximum of 0 or 1 ends after the first
    /// turn.
    /// </summary>
    public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy) {
        if (condition == ContitionTime.OnProcessTurnStart) {
            if (isSkillActivated) {
                isSkillInProgress = true;
                roundCount++;
                isNeedShowCard = true;
                BattleLayer.instance.playersUI[player.playerIndex].statusesComponent.AddStatus((int)skillId);
            }
        } else if (condition == ContitionTime.OnProcessTurnEnd) {
            if (isSkillActivated && roundCount >= maxRoundCount) {
                isSkillActivated = false;
                isSkillInProgress = false;
                BattleLayer.instance.playersUI[player.playerIndex].statusesComponent.DeleteStatus((int)skillId);
            }
        }
    }

    /// <summary>
    /// Parents the prefab instance to a holder that is destroyed after 4 seconds. The holder sits
    /// under the character, turned 270 degrees about Y; the effect is lowered by 0.6 and mirrored
    /// on X for player index 1.
    /// </summary>
    public override void OnShowingSkillEffect(BattlePlayer player, BattlePlayer enemy) {
        GameObject m = new GameObject("MainEffectObject");
        GameObject.Destroy(m, 4f);
        GameObject m2 = GameObject.Instantiate(Resources.Load("SkillEffects/prefab/fury_keeper")) as GameObject;
        m2.transform.SetParent(m.transform);
        m.transform.SetParent(CharacterAnimation.instance.gameObject.transform, false);
        m.transform.localEulerAngles = new Vector3(0f, 270f, 0);
        m2.transform.localPosition = new Vector3(0f, -0.6f, 0f);
        if (player.playerIndex == 1) {
            m2.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Loads the prefab asynchronously ahead of use, then creates and destroys one instance.
    /// </summary>
    public override IEnumerator PreloadEffect() {
        ResourceRequest effectLoadRequest = Resources.LoadAsync<GameObject>("SkillEffects/prefab/fury_keeper");
        yield return effectLoadRequest;

        GameObject effectObject = GameObject.Instantiate<GameObject>(effectLoadRequest.asset as GameObject);
        GameObject.Destroy(effectObject);
    }

    public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy) {
    }

    /// <summary>
    /// Also refuses while an earlier activation is still in progress, so the count cannot restart
    /// mid-run.
    /// </summary>
    public override bool IsSkillCanBeActivated(BattlePlayer player) {
        if (base.IsSkillCanBeActivated(player) && !isSkillInProgress) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Resets the count so each activation lasts the full maxRoundCount turns; the rage cost comes
    /// from the card's entry for the current level.
    /// </summary>
    public override void ActivateSkill(BattlePlayer player) {
        roundCount = 0;
        isSkillActivated = true;
        player.ChangeRage(-CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
        coolDown = maxCoolDown;
    }

    /// <summary>
    /// Refunds the rage and clears the cooldown only while the skill is activated, undoing
    /// ActivateSkill.
    /// </summary>
    public override void DeactivateSkill(BattlePlayer player) {
        if (isSkillActivated) {
            isSkillActivated = false;
            player.ChangeRage(CardsCatalog.cards[GetSkillId()].levels[cardLevel].rageCost);
            coolDown = 0;
        }
    }

    public override void PushSkillParameters() {
        base.PushSkillParameters();
        push_roundCount = roundCount;
    }

    public override void PopSkillParameters() {
        base.PopSkillParameters();
        roundCount = push_roundCount;
    }

    /// <summary>
    /// round_count is optional here; without it roundCount keeps its current value.
    /// </summary>
    public override void RestoreStateFromDictionary(IDictionary stateParameters) {
        base.RestoreStateFromDictionary(stateParameters);

        if (stateParameters.Contains("round_count")) {
            roundCount = (int)(double)stateParameters["round_count"];
        }
    }
}
