/*
 * Drives one player's battle HUD: the health bar, the flag and three skill slot buttons, reading
 * all data from Battle.currentBattle.playersInBattle[playerIndex]. InitSkills prepares the slots
 * at zero scale, ShowSkills pops the activated one up, IncreaseSlot enlarges a slot and spawns a
 * skill effect before DecreaseSlot restores it, and HideSkills shrinks the slots away. All motion
 * is scheduled through Timer callbacks, so these methods return before the visuals finish. The
 * fields isShowingAnimationPlayed, isNeedIncreaseSlotAfterShowing and showedSkills let an
 * IncreaseSlot that arrives before or during a pop-up wait until it ends. At battle end
 * PlayFlagWinAnimation or PlayFlagLoseAnimation move the flag and lift the health bar and icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/*
This component represent player UI data on line near field.
*/
public class BattlePlayerUIComponent : MonoBehaviour
{
    /// <summary>
    /// Index into Battle.currentBattle.playersInBattle; every method that reads health, skills or
    /// flag data uses it, so it must be set before any of them runs.
    /// </summary>
    public int playerIndex = 0;

    //Health bar
    public ProgressBar healthBar;

    /// <summary>
    /// Flag whose fields UpdateFlag fills and whose transform the win and lose animations move;
    /// only UpdateFlag checks it for null.
    /// </summary>
    public FlagComponent flagComponent;

    //Health icon
    public RectTransform healthIcon;

    //Skills
    public GameObject[] playerSkills;
    /// <summary>
    /// Parallel to playerSkills: InitSkills writes skill ids into the first three entries of each,
    /// so both arrays need at least three elements.
    /// </summary>
    public SkillPictureComponent[] skillScripts;

    //Current statuses
    public BattleStatusesComponent statusesComponent;

    /// <summary>
    /// Needs for correct skill slot display
    /// </summary>
    private bool isShowingAnimationPlayed = false, isNeedIncreaseSlotAfterShowing = false;

    /// <summary>
    /// Helps to determine whether to show the skill in showing animation or to show captured skill.
    /// </summary>
    private List<int> showedSkills = new List<int>();

    /// <summary>
    /// Helps control if specific skill slot is increased.
    /// </summary>
    public bool[] isSlotIncreased = new bool[3];

    /// <summary>
    /// Fill skill buttons by data and set to zero scales
    /// </summary>
    public void InitSkills()
    {
        // Slot i gets activeSkills[i], so slot order follows the player's active skill order; zero
        // scale keeps the slots invisible until ShowSkills pops one up.
        for (int i = 0; i < 3; i++)
        {
            playerSkills[i].transform.localScale = Vector3.zero;
            skillScripts[i].skillId = (int)Battle.currentBattle.playersInBattle[playerIndex].activeSkills[i].skillId;
            skillScripts[i].InitSkill();
        }
    }

    /// <summary>
    /// Executes animation of showing skills (goes up one by one)
    /// </summary>
    /// <param name="startDelay">Start delay.</param>
    public void ShowSkills(float startDelay)
    {
        Timer.Add(startDelay, () =>
        {
            if (playerSkills != null)
            {
                for (int i = 0; i < playerSkills.Length; i++)
                {
                    // Only the slot whose mirrored index matches activatedSkillId is shown, so at
                    // most one slot pops up per call. Example: activatedSkillId 0 matches i = 2,
                    // and PlayShowAnimation(2) animates playerSkills[0]. An id outside the array's
                    // range shows nothing.
                    if (2 - i == Battle.currentBattle.playersInBattle[playerIndex].activatedSkillId)
                    {
                        // Records the mirrored index; IncreaseSlot only checks that this list is
                        // non-empty, and HideSkills clears it.
                        showedSkills.Add(i);
                        PlayShowAnimation(i);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Show skill picture with animation
    /// </summary>
    /// <param name="skillIndex">Skill index.</param>
    public void PlayShowAnimation(int skillIndex)
    {
        // Set before the timers start so that an IncreaseSlot arriving during the 0.5 s pop-up is
        // deferred instead of competing for the slot's scale.
        isShowingAnimationPlayed = true;

        Vector3 position = playerSkills[2 - skillIndex].transform.localPosition;
        // Resets the vertical position, which also brings back a slot that DropDownSlot moved to
        // -900.
        position.y = -445;
        playerSkills[2 - skillIndex].transform.localPosition = position;

        Timer.Add(0.25f, (float animationTime) =>
        {
            // The first phase overshoots to 1.15 over 0.25 s and the second settles back to 1 over
            // another 0.25 s, giving a bounce.
            float scale = Mathf.SmoothStep(0f, 1.15f, animationTime);

            if ((playerSkills != null) && (2 - skillIndex < playerSkills.Length) && (playerSkills[2 - skillIndex] != null))
            {
                playerSkills[2 - skillIndex].transform.localScale = new Vector3(scale, scale, scale);
            }
        }, () =>
        {

            Timer.Add(0.25f, (float animationTime) =>
            {
                float scale = Mathf.Lerp(1.15f, 1f, animationTime);

                if ((playerSkills != null) && (2 - skillIndex < playerSkills.Length) && (playerSkills[2 - skillIndex] != null))
                {
                    playerSkills[2 - skillIndex].transform.localScale = new Vector3(scale, scale, scale);
                }
            }, () =>
            {
                isShowingAnimationPlayed = false;
                // A deferred IncreaseSlot is replayed 0.2 s after the pop-up ends, on the slot
                // just shown (2 - skillIndex) rather than on the index originally passed, which
                // was not stored.
                if (isNeedIncreaseSlotAfterShowing)
                {
                    Timer.Add(0.2f, () =>
                    {
                        IncreaseSlot(2 - skillIndex);
                    });
                }
                // Cleared whether or not it was set, so a deferred request is replayed at most
                // once.
                isNeedIncreaseSlotAfterShowing = false;
            });
        });
    }

    /// <summary>
    /// Executes animation of hiding skills (go down to zero scale)
    /// </summary>
    public void HideSkills()
    {
        if (playerSkills != null)
        {
            for (int i = 0; i < playerSkills.Length; i++)
            {
                // Slots are visited from the last index down; each call only registers timers, so
                // all slots shrink at the same time.
                PlayHideAnimation(2 - i);
            }
            // Cleared immediately, before the hide timers finish, so any IncreaseSlot after this
            // point is deferred until the next show.
            showedSkills.Clear();
        }
    }

    /// <summary>
    /// Hide skill picture with animation
    /// </summary>
    /// <param name="skillIndex">Skill index.</param>
    public void PlayHideAnimation(int skillIndex)
    {
        // Slots already at zero scale are skipped, so hiding slots that were never shown does not
        // flash them up to 1.15.
        if (playerSkills[skillIndex].transform.localScale.x > 0)
        {
            // Two 0.15 s phases: swell from 1 to 1.15, then shrink from 1.15 to 0.
            Timer.Add(0.15f, (float animationTime) =>
            {
                float scale = Mathf.Lerp(1f, 1.15f, animationTime);

                if ((playerSkills != null) && (skillIndex < playerSkills.Length) && (playerSkills[skillIndex] != null))
                {
                    playerSkills[skillIndex].transform.localScale = new Vector3(scale, scale, scale);
                }
            }, () =>
            {
                Timer.Add(0.15f, (float animationTime) =>
                {
                    float scale = Mathf.Lerp(1.15f, 0f, animationTime);

                    if ((playerSkills != null) && (skillIndex < playerSkills.Length) && (playerSkills[skillIndex] != null))
                    {
                        playerSkills[skillIndex].transform.localScale = new Vector3(scale, scale, scale);
                    }
                });
            });
        }
    }

    /// <summary>
    /// Makes skill button larger and captures skill
    /// </summary>
    /// <param name="slotIndex">Slot index.</param>
    public void IncreaseSlot(int slotIndex)
    {
        // While a show animation runs, or before any slot has been shown, the request is only
        // remembered and PlayShowAnimation's final callback replays it; slotIndex is dropped in
        // this case.
        if (isShowingAnimationPlayed || showedSkills.Count == 0)
        {
            isNeedIncreaseSlotAfterShowing = true;
            return;
        }

        if (playerSkills[slotIndex] == null)
        {
            return;
        }

        // Marked before animating so that ResetAllSlots finds the slot even while it is still
        // growing.
        isSlotIncreased[slotIndex] = true;

        if (playerSkills != null)
        {
            Timer.Add(0.3f, (float animationTime) =>
            {
                float scale = Mathf.SmoothStep(1f, 1.3f, animationTime);

                // Uses Unity's object-to-bool conversion, which is false for a destroyed
                // GameObject as well as for null.
                if ((playerSkills != null) && (playerSkills[slotIndex]))
                {
                    playerSkills[slotIndex].transform.localScale = new Vector3(scale, scale, scale);
                }
            }, () =>
            {
                if (playerSkills[slotIndex] == null)
                {
                    return;
                }

                // The effect prefab path ends with SkillEffect_ followed by the ToString of the
                // skillId in the same slot index of activeSkills.
                string effectName = "SkillEffect_" + Battle.currentBattle.playersInBattle[playerIndex].activeSkills[slotIndex].skillId.ToString();
                GameObject skillEffect = Instantiate(Resources.Load("Effects/Prefabs/SkillAdditional/" + effectName)) as GameObject;
                skillEffect.transform.SetParent(playerSkills[slotIndex].transform, false);

                // Divides out the main canvas scale so the effect is not shrunk along with the
                // canvas; for example, a canvas scale of 0.5 gives the effect a local scale of 2.
                float scaleCoef = 1f / BaseLayer.mainCanvas.localScale.x;
                skillEffect.transform.localScale = new Vector3(scaleCoef, scaleCoef, scaleCoef);
                skillEffect.transform.localPosition = new Vector3(0, 50, 0);

                // The effect object is destroyed after 5 s, while the slot starts shrinking back
                // 0.75 s after the effect appears.
                Destroy(skillEffect, 5f);

                Timer.Add(0.75f, () =>
                {
                    DecreaseSlot(slotIndex);
                });
            });
        }
    }

    /// <summary>
    /// Makes skill button normal size
    /// </summary>
    /// <param name="slotIndex">Slot index.</param>
    public void DecreaseSlot(int slotIndex)
    {
        if (playerSkills[slotIndex] == null)
        {
            return;
        }

        // Always animates from 1.3 to 1 over 0.3 s whatever the current scale is, and passes no
        // completion callback.
        isSlotIncreased[slotIndex] = false;

        Timer.Add(0.3f, (float animationTime) =>
        {
            float scale = Mathf.SmoothStep(1.3f, 1f, animationTime);

            if (playerSkills[slotIndex] != null)
            {
                playerSkills[slotIndex].transform.localScale = new Vector3(scale, scale, scale);
            }
        }, null);
    }

    /// <summary>
    /// Resets all increased slots to normal size
    /// </summary>
    public void ResetAllSlots()
    {
        // Only slots flagged by IncreaseSlot are shrunk; DecreaseSlot clears the flag.
        for (int i = 0; i < 3; i++)
        {
            if (isSlotIncreased[i])
            {
                DecreaseSlot(i);
            }
        }
    }

    /// <summary>
    /// Drops down skill slot (loss effect)
    /// </summary>
    /// <param name="slotIndex">Slot index to drop down.</param>
    public void DropDownSlot(int slotIndex)
    {
        if ((playerSkills[slotIndex] != null) && (playerSkills != null))
        {
            // Spawns the fail prefab on the Interface layer at the slot's world position, raised
            // by 0.15 and with z forced to -1.
            GameObject failAnimation = Instantiate(Resources.Load("SkillEffects/prefab/card_fail")) as GameObject;
            SpriteCreator.MakeInterfaceLayer(failAnimation, "Interface");
            Vector3 tmpPos = playerSkills[slotIndex].transform.position;
            tmpPos.z = -1f;
            tmpPos.y += 0.15f;
            failAnimation.transform.position = tmpPos;

            // After 0.3 s the slot moves to local y -900, and it stays there until
            // PlayShowAnimation resets y to -445.
            Timer.Add(0.3f, () =>
            {
                Vector3 tmpPos2 = playerSkills[slotIndex].transform.localPosition;
                tmpPos2.y = -900f;
                playerSkills[slotIndex].transform.localPosition = tmpPos2;
            });
        }
    }

    /// <summary>
    /// Updates health bar data. Optionally makes delay of animation.
    /// </summary>
    /// <param name="delayTime">Delay time.</param>
    public void UpdateHealthBar(float delayTime = -1f)
    {
        if (healthBar != null)
        {
            // A zero or negative delay (the default is -1) animates at once; otherwise the start
            // and target values are read when the delay ends, so health changes made in the
            // meantime are included.
            if (delayTime <= 0.0f)
            {
                float lastValue = healthBar.currentProgressValue;
                // Casting both operands to float avoids integer division. Example: health 150 and
                // maxHelth 200 give 0.75; starting from a bar at 0.5, halfway through the 0.25 s
                // tween the value is 0.625 and the label reads 125.
                float targetValue = (float)Battle.currentBattle.playersInBattle[playerIndex].health / (float)Battle.currentBattle.playersInBattle[playerIndex].maxHelth;

                Timer.Add(0.25f, (float animationTime) =>
                {
                    float newValue = Mathf.Lerp(lastValue, targetValue, animationTime);
                    healthBar.SetProgressValue(newValue, Mathf.RoundToInt(newValue * Battle.currentBattle.playersInBattle[playerIndex].maxHelth).ToString(), 0f, 0f);
                });
            }
            else
            {
                Timer.Add(delayTime, () =>
                {
                    float lastValue = healthBar.currentProgressValue;
                    float targetValue = (float)Battle.currentBattle.playersInBattle[playerIndex].health / (float)Battle.currentBattle.playersInBattle[playerIndex].maxHelth;

                    Timer.Add(0.25f, (float animationTime) =>
                    {
                        float newValue = Mathf.Lerp(lastValue, targetValue, animationTime);
                        healthBar.SetProgressValue(newValue, Mathf.RoundToInt(newValue * Battle.currentBattle.playersInBattle[playerIndex].maxHelth).ToString(), 0f, 0f);
                    });
                });
            }

        }
    }

    /// <summary>
    /// Updates and refills flag data.
    /// </summary>
    public void UpdateFlag()
    {
        if (flagComponent != null)
        {
            // Copies the player's profile into the flag's fields, with gender 1 mapping to
            // is_male; UpdateContent is called last so the flag redraws with every field already
            // assigned.
            flagComponent.titleId = Battle.currentBattle.playersInBattle[playerIndex].experienceLevel;
            flagComponent.is_male = (Battle.currentBattle.playersInBattle[playerIndex].gender == 1);
            flagComponent.avatarData = Battle.currentBattle.playersInBattle[playerIndex].avatarData;
            flagComponent.isMonsterFlag = Battle.currentBattle.playersInBattle[playerIndex].IsMonster();

            flagComponent.color_rgb = Battle.currentBattle.playersInBattle[playerIndex].flagColor;
            flagComponent.flagFormId = Battle.currentBattle.playersInBattle[playerIndex].flagIndex;
            flagComponent.playerName = Battle.currentBattle.playersInBattle[playerIndex].alias;

            flagComponent.SetNewScoreData(Battle.currentBattle.playersInBattle[playerIndex].leaderBoardScore,
                                          Battle.currentBattle.playersInBattle[playerIndex].winCount,
                                          Battle.currentBattle.playersInBattle[playerIndex].loseCount,
                                          Battle.currentBattle.playersInBattle[playerIndex].leaderBoardScorePerTitle,
                                          Battle.currentBattle.playersInBattle[playerIndex].winCountPerTitle,
                                          Battle.currentBattle.playersInBattle[playerIndex].loseCountPerTitle);

            flagComponent.clanFlagComponent.flagData = Battle.currentBattle.playersInBattle[playerIndex].clanFlagData;
            flagComponent.clanNameText.text = Battle.currentBattle.playersInBattle[playerIndex].clanName;

            flagComponent.UpdateContent();
        }
    }

    /// <summary>
    /// Plays animation if flag should be raised when player wins.
    /// </summary>
    public void PlayFlagWinAnimation()
    {
        RectTransform flagTransform = (RectTransform)flagComponent.transform;
        Vector2 lastPostion = flagTransform.anchoredPosition;
        // The target x is half the main canvas width and y is unchanged; for example, a 1080-wide
        // canvas moves the flag to x 540 while it scales up to 2.4 over 0.3 s.
        Vector2 newPosition = new Vector2(((RectTransform)BaseLayer.mainCanvas.transform).sizeDelta.x / 2f, lastPostion.y);

        Timer.Add(0.3f, (float animationTime) =>
        {
            flagTransform.anchoredPosition = Vector2.Lerp(lastPostion, newPosition, animationTime);
            flagTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 2.4f, animationTime);
        }, () =>
        {

        });

        // Runs alongside the flag tween, because both calls only register timers.
        PlayElementsOutAnimation();
    }

    /// <summary>
    /// Plays animation if flag should be raised when player lose.
    /// </summary>
    public void PlayFlagLoseAnimation()
    {
        Vector3[] startPositions = new Vector3[1];
        // The start position is captured now, and the lambda moves the flag 350 units up from it
        // over 0.3 s.
        startPositions[0] = ((RectTransform)flagComponent.transform).anchoredPosition;

        Timer.Add(0.3f, (float animationTime) =>
        {
            ((RectTransform)flagComponent.transform).anchoredPosition = Vector2.Lerp(startPositions[0], new Vector2(startPositions[0].x,
                                                                                                                  startPositions[0].y + 350f),
                                                                                     animationTime);
        });

        PlayElementsOutAnimation();
    }

    /// <summary>
    /// Plays animation if background elements should be raised. Needs before raising flag.
    /// </summary>
    private void PlayElementsOutAnimation()
    {
        Vector3[] startPositions = new Vector3[2];
        // Unlike UpdateHealthBar, this method does not check for null, so healthBar and healthIcon
        // must both be assigned. Both are lifted 350 units from positions captured at call time.
        startPositions[0] = ((RectTransform)healthBar.transform).anchoredPosition;
        startPositions[1] = healthIcon.anchoredPosition;

        Timer.Add(0.3f, (float animationTime) =>
        {
            ((RectTransform)healthBar.transform).anchoredPosition = Vector2.Lerp(startPositions[0], new Vector2(startPositions[0].x,
                                                                                                               startPositions[0].y + 350f),
                                                                                 animationTime);
            healthIcon.anchoredPosition = Vector2.Lerp(startPositions[1], new Vector2(startPositions[1].x,
                                                                                      startPositions[1].y + 350f),
                                                       animationTime);
        });
    }
}
