/*
 * Drives the battle's three skill slots from the current battle's player skill list.
 * InitSkillsObjects fills or empties each slot. ShowSkills and HideSkills scale the panel in and
 * out over a timer, and isSkillsShowed changes only when an animation finishes. OnSkillPressed
 * toggles a skill: it keeps at most one skill activated but not yet in progress, records it in the
 * turn dictionary and in activatedSkillId, and in the guide limits presses to the guided slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveSkillsComponent : MonoBehaviour
{
    public bool IsSkillShowed
    {
        get
        {
            return isSkillsShowed;
        }
    }

    public RectTransform mainTransform;
    public GameObject[] emptySlots;
    public SkillInBattleComponent[] activeSkills;

    public bool isSkillsShowed = false;
    /// <summary>
    /// Holds whichever show or hide animation started last, so either animation can stop it once
    /// mainTransform is gone.
    /// </summary>
    private TimerUnit showingSkillsTimer;

    public void InitSkillsObjects()
    {       
        for (int i = 0; i < 3; i++)
        {
            // A slot is filled only when the player has a skill at that index with a nonzero id.
            // Otherwise the placeholder shows, so a player with two skills gets the third slot
            // empty.
            if (i < Battle.currentBattle.player.activeSkills.Count && Battle.currentBattle.player.activeSkills[i].skillId != 0)
            {
                emptySlots[i].SetActive(false);
                activeSkills[i].gameObject.SetActive(true);

                activeSkills[i].skillId = (int)Battle.currentBattle.player.activeSkills[i].skillId;
                activeSkills[i].UpdateImages();
                // Lets the skill link itself to the slot it was just given, with both the player
                // and the enemy passed in.
                Battle.currentBattle.player.activeSkills[i].OnInterfaceCreated(Battle.currentBattle.player, Battle.currentBattle.enemy);
            }
            else
            {
                emptySlots[i].SetActive(true);
                activeSkills[i].gameObject.SetActive(false);
            }
        }
    }

    public void ShowSkills(System.Action onFinishShowing = null)
    {
        // The flag only turns true when the show animation completes, so a second call during the
        // animation is not stopped here.
        if(isSkillsShowed)
        {
            return;
        }

        for (int i = 0; i < Battle.currentBattle.player.activeSkills.Count; i++)
        {
            // A skill whose count has dropped to zero goes back to the empty placeholder before
            // the panel appears.
            if (Battle.currentBattle.player.activeSkills[i].skillsCount == 0)
            {
                emptySlots[i].SetActive(true);
                activeSkills[i].gameObject.SetActive(false);
            }
            else
            {
                activeSkills[i].UpdateImages();
                activeSkills[i].ResetSkillsSize();
            }
        }

        // Starts from zero scale so the timer's first frames grow the panel from nothing.
        mainTransform.localScale = Vector3.zero;
        showingSkillsTimer = Timer.Add(0.5f, (animationTime) =>
        {
            if (mainTransform != null)
            {
                // If animationTime runs from 0 to 1, the scale peaks near 1.26 at about 0.83,
                // where the sine reaches 1. At 1 the numerator equals the divisor, so the panel
                // settles at 1.2.
                mainTransform.localScale = Vector3.one * 1.2f * (Mathf.Sin(animationTime * 0.6f * Mathf.PI) / Mathf.Sin(1.8849558f)); 
            }
            else
            {
                // Stops the animation once the panel's transform is destroyed, so later ticks do
                // not touch it.
                Timer.Stop(ref showingSkillsTimer);
            }
        }, () =>
        {
            for (int i = 0; i < Battle.currentBattle.player.activeSkills.Count; i++)
            {
                // Availability is set only after the panel is fully shown. A skill already in
                // progress or unable to activate for the player is marked unavailable.
                if (Battle.currentBattle.player.activeSkills[i].isSkillInProgress || !Battle.currentBattle.player.activeSkills[i].IsSkillCanBeActivated(Battle.currentBattle.player))
                {
                    activeSkills[i].SetAccesStatus(false, i);
                }
                else
                {
                    activeSkills[i].SetAccesStatus(true, i);
                }
            }

            isSkillsShowed = true;

            if (onFinishShowing != null)
            {
                onFinishShowing();
            }
        });
    }

    public void HideSkills()
    {
        if (!isSkillsShowed)
        {
            return;
        }

        showingSkillsTimer = Timer.Add(0.5f, (animationTime) =>
        {
            if (mainTransform != null)
            {
                // Runs the show curve backwards with 1 - animationTime, so the scale starts near
                // 1.2 and shrinks to zero.
                mainTransform.localScale = Vector3.one * 1.2f * (Mathf.Sin((1.0f - animationTime) * 0.6f * Mathf.PI) / Mathf.Sin(1.8849558f));
            }
            else
            {
                Timer.Stop(ref showingSkillsTimer);
            }
        }, () =>
        {
            // Only after the shrink finishes can ShowSkills run again.
            isSkillsShowed = false;
        });
    }

    public void OnSkillPressed(int skillIndex)
    {
        // During the skill guide, presses on any slot other than the guided one (guideState) are
        // ignored.
        if(Battle.currentBattle.isSkillGuide && Battle.currentBattle.guideState != skillIndex)
        {
            return;
        }

        if (Battle.currentBattle.player.activeSkills[skillIndex].skillId != 0)
        {
            // Pressing a skill that is already activated but not yet in progress cancels it. The
            // guide blocks this so the guided choice cannot be undone.
            if (Battle.currentBattle.player.activeSkills[skillIndex].isSkillActivated && !Battle.currentBattle.player.activeSkills[skillIndex].isSkillInProgress)
            {
                if (Battle.currentBattle.isSkillGuide)
                {
                    return;
                }
                else
                {
                    Battle.currentBattle.player.activeSkills[skillIndex].DeactivateSkill(Battle.currentBattle.player);

                    // Removing the "activated_skill" entry and resetting activatedSkillId to -1
                    // marks that no skill is queued for this turn.
                    Battle.currentBattle.turnDictionary.Remove("activated_skill");

                    Battle.currentBattle.player.activatedSkillId = -1;
                    activeSkills[skillIndex].DecreaseSkill();
                }
            }
            else if (Battle.currentBattle.player.activeSkills[skillIndex].isSkillInProgress)
            {
                BattleLayer.ShowBottomPanel(Localizations.GetString(LocalizationEnum.key_77), 1.5f);
            }
            else if (Battle.currentBattle.player.activeSkills[skillIndex].coolDown > 0 || Battle.currentBattle.player.activeSkills[skillIndex].silenceRoundCount > 0)
            {
                BattleLayer.ShowBottomPanel(Localizations.GetString(LocalizationEnum.key_79), 1.5f);
            }
            else if (Battle.currentBattle.player.activeSkills[skillIndex].skillsCount == 0)
            {
                BattleLayer.ShowBottomPanel(Localizations.GetString(LocalizationEnum.key_585), 1.5f);
            }
            else
            {
                // Cancels the first other skill that is activated but not in progress. With at
                // most one such skill, this leaves room for the new choice and frees the
                // "activated_skill" key before it is added again below.
                for (int i = 0; i < Battle.currentBattle.player.activeSkills.Count; i++)
                {
                    if (Battle.currentBattle.player.activeSkills[i].isSkillActivated && !Battle.currentBattle.player.activeSkills[i].isSkillInProgress)
                    {
                        Battle.currentBattle.player.activeSkills[i].DeactivateSkill(Battle.currentBattle.player);

                        Battle.currentBattle.turnDictionary.Remove("activated_skill");

                        Battle.currentBattle.player.activatedSkillId = -1;
                        activeSkills[i].DecreaseSkill();
                        break;
                    }
                }

                if (Battle.currentBattle.player.activeSkills[skillIndex].IsSkillCanBeActivated(Battle.currentBattle.player))
                {                  
                    Battle.currentBattle.player.activeSkills[skillIndex].ActivateSkill(Battle.currentBattle.player);

                    // Stores the slot index as text under "activated_skill", next to
                    // activatedSkillId, which holds the same index.
                    Battle.currentBattle.turnDictionary.Add("activated_skill", skillIndex.ToString());

                    Battle.currentBattle.player.activatedSkillId = skillIndex;
                    activeSkills[skillIndex].IncreaseSkill();

                    if (Battle.currentBattle.isSkillGuide)
                    {
                        BattleLayer.instance.ShowPowerSlider();
                        BattleLayer.HideBottomPanel();

                        BattleLayer.instance.guideHandForSkills.StartHidingAnimation(null);

                        // guideState 0, 1 and 2 send the first, second and third skill-select
                        // guide events. Any other value sends nothing.
                        switch (Battle.currentBattle.guideState)
                        {
                            case 0:
                                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G48Skill1Select);
                                break;
                            case 1:
                                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G52Skill2Select);
                                break;
                            case 2:
                                ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G56Skill3Select);
                                break;
                        }
                    }

                    // If the slider's show timer is still running, it is stopped, and the fight
                    // button and power slider are shown at once.
                    if (BattleLayer.instance.showSliderTimer != null)
                    {
                        Timer.Stop(ref BattleLayer.instance.showSliderTimer);

                        BattleLayer.instance.ShowFightButton();
                        BattleLayer.instance.ShowPowerSlider();
                    }
                }
                else
                {
                    BattleLayer.ShowBottomPanel(Localizations.GetString(LocalizationEnum.key_1151), 1.5f);
                }
            }
        }
        else
        {
            BattleLayer.ShowBottomPanel(Localizations.GetString(LocalizationEnum.key_585), 1.5f);
        }
    }
}
