/*
 * Keeps battle tuning values as static fields whose initialisers act as defaults until
 * LoadAllCatalog copies server values over them. Most keys are required and read with direct
 * casts. The gold tables, turn delays, round limit and shield health are optional and keep their
 * current values when absent. GoldOnWin and GoldOnLose look up the per-title tables for the
 * player's current level through GetGoldOnWin and GetGoldOnLose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

public class BattleCatalog
{
    public static int maxDurabilityLevels = 2;
    public static int goldOnTrainingWin = 1000;
    /// <summary>
    /// LoadAllCatalog does not read this value, so it keeps its initialiser.
    /// </summary>
    public static int goldOnFakeBotWin = 1000;
    public static int firstBattleHealth = 2600;
    public static int maxPlayerHealth = 15000;
    public static float turnTimerMax = 10f;
    public static float maxWaitOnlineBattleTimer = 10f;
    /// <summary>
    /// These start with three entries; a load replaces each array with one of the server list's
    /// length.
    /// </summary>
    public static float[] botWeaponRepairChance = new float[3] {0.5f, 0.3f, 0.2f};
    public static float[] botShieldRepairChance = new float[3] {0.5f, 0.3f, 0.2f};
    public static float botEqualSkillsChance = 0.75f;
    public static int matchmackingLevelDeviant = 1;
    public static int trainingCampaignBotCrystalPrize = 0;
	public static float maxOpponentDisconnectWaitTime = 12f;
    public static int minComboLimiter = 3;
    public static int maxComboLimiter = 5;
    public static int expForSuccessHit = 5;
    public static int expForSuccessBlock = 3;
    public static int expComboHit = 5;
    public static int expComboBlock = 3;
    public static float minimalTurnDelay = 1f;
    public static float maximalTurnDelay = 5f;
    public static int maxRoundsInBattle = 15;
    /// <summary>
    /// Null until a catalog containing gold_on_win or gold_on_lose is loaded; the getters fall back
    /// to fixed amounts while these stay null or empty.
    /// </summary>
    public static int[] goldOnWinPerTitle = null;
    public static int[] goldOnLosePerTitle = null;
    public static int healthPerShieldLevel = 2500;

    /// <summary>
    /// Reads the player's level on every access, so it follows level changes without reloading the
    /// catalog.
    /// </summary>
    public static int GoldOnWin
    {
        get
        {
            return GetGoldOnWin(PlayerData.preferences.level);
        }
    }

    /// <summary>
    /// Titles beyond the table reuse its last entry: with five values, titleId 8 reads index 4. A
    /// negative titleId is not clamped and throws.
    /// </summary>
    public static int GetGoldOnWin(int titleId)
    {
        if (goldOnWinPerTitle != null && goldOnWinPerTitle.Length > 0)
        {
            int targetTitleId = Mathf.Min(titleId, goldOnWinPerTitle.Length - 1);
            return goldOnWinPerTitle[targetTitleId];
        }
        else
            return 1500;
    }

    public static int GoldOnLose
    {
        get
        {
            return GetGoldOnLose(PlayerData.preferences.level);
        }
    }

    /// <summary>
    /// Uses the same clamping as GetGoldOnWin, with 500 as the fallback.
    /// </summary>
    public static int GetGoldOnLose(int titleId)
    {
        if (goldOnLosePerTitle != null && goldOnLosePerTitle.Length > 0)
        {
            int targetTitleId = Mathf.Min(titleId, goldOnLosePerTitle.Length - 1);
            return goldOnLosePerTitle[targetTitleId];
        }
        else
            return 500;
    }

    /// <summary>
    /// Fields are written one by one, so an exception part way leaves the earlier fields updated
    /// and the later ones unchanged before false is returned.
    /// </summary>
    public static bool LoadAllCatalog(object catalogData)
    {
        try
        {
            IDictionary catalog = (IDictionary)catalogData;

            maxDurabilityLevels = (int)(double)catalog["max_durability_level"];
            firstBattleHealth = (int)(double)catalog["training_bot_health"];
            maxPlayerHealth = (int)(double)catalog["max_player_health"];
            turnTimerMax = (float)(double)catalog["max_turn_time"];
            maxWaitOnlineBattleTimer = (float)(double)catalog["max_wait_matchmaking_time"];
            botEqualSkillsChance = (float)(double)catalog["bot_equal_skill_chance"];

            // Numbers arrive as double and are cast down; a value of another type makes the cast
            // throw.
            IList botWeaponRepairChanceList = (IList)catalog["bot_weapon_repair_chance"];
            botWeaponRepairChance = new float[botWeaponRepairChanceList.Count];
            for (int i = 0; i < botWeaponRepairChanceList.Count; ++i)
            {
                botWeaponRepairChance[i] = (float)(double)botWeaponRepairChanceList[i];
            }

            IList botShieldRepairChanceList = (IList)catalog["bot_shield_repair_chance"];
            botShieldRepairChance = new float[botShieldRepairChanceList.Count];
            for (int i = 0; i < botShieldRepairChanceList.Count; ++i)
            {
                botShieldRepairChance[i] = (float)(double)botShieldRepairChanceList[i];
            }

            // When this key is absent, the table from an earlier load is kept, or null on the
            // first load.
            if (catalog.Contains("gold_on_win"))
            { 
                IList goldOnWinList = (IList)catalog["gold_on_win"];
                goldOnWinPerTitle = new int[goldOnWinList.Count];
                for (int i = 0; i < goldOnWinList.Count; ++i)
                {
                    goldOnWinPerTitle[i] = (int)(double)goldOnWinList[i];
                }
            }

            if (catalog.Contains("gold_on_lose"))
            {
                IList goldOnLoseList = (IList)catalog["gold_on_lose"];
                goldOnLosePerTitle = new int[goldOnLoseList.Count];
                for (int i = 0; i < goldOnLoseList.Count; ++i)
                {
                    goldOnLosePerTitle[i] = (int)(double)goldOnLoseList[i];
                }
            }

            matchmackingLevelDeviant = (int)(double)catalog["matchmaking_level_deviant"];
            goldOnTrainingWin = (int)(double)catalog["prize_gold_on_win_training"];
            trainingCampaignBotCrystalPrize = (int)(double)catalog["training_campaign_bot_prize"];
			maxOpponentDisconnectWaitTime = (float)(double)catalog["max_wait_opponent_time"];

            minComboLimiter = (int)(double)catalog["min_combo_limiter"];
            maxComboLimiter = (int)(double)catalog["max_combo_limiter"];
            expForSuccessHit = (int)(double)catalog["exp_for_success_hit"];
            expForSuccessBlock = (int)(double)catalog["exp_for_success_block"];
            expComboHit = (int)(double)catalog["exp_combo_hit"];
            expComboBlock = (int)(double)catalog["exp_combo_block"];

            // These four keys are optional, unlike the required reads above them.
            if (catalog.Contains("min_turn_delay"))
                minimalTurnDelay = (float)(double)catalog["min_turn_delay"];
            if (catalog.Contains("max_turn_delay"))
                maximalTurnDelay = (float)(double)catalog["max_turn_delay"];
            if (catalog.Contains("max_rounds_in_battle"))
                maxRoundsInBattle = (int)(double)catalog["max_rounds_in_battle"];
            if (catalog.Contains("health_per_shield_level"))
                healthPerShieldLevel = (int)(double)catalog["health_per_shield_level"];
        }
        catch
        {
            Debug.LogError("BattleCatalog load error");
            return false;
        }

        return true;
    }
}
