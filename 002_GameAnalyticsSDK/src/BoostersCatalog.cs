/*
 * Loads booster definitions and a per-title table of which boosters can be offered. LoadAllCatalog
 * rebuilds both static lists from a dictionary holding boosters and titles lists, and
 * GetBoosterValue then looks up a booster's value by id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoostersCatalog
{
    /// <summary>
    /// One entry per title, at the title's position in the titles list: the booster ids offered and
    /// how many of them may be chosen.
    /// </summary>
    public class BoosterLevel
    {
        public int maxAvailableBoostersToPick;
        public int[] boostersOnLevel;
    }

    public class BoosterData
    {
        public int id;
        public float mainValue;
        public string descriptionLocalizationKey;
        public string nameLocalizationKey;
    }

    public static List<BoosterData> boosters = new List<BoosterData>();
    public static List<BoosterLevel> boostersTable = new List<BoosterLevel>();

    public static bool LoadAllCatalog(object catalogData)
    {
        try
        {
            // Both lists are cleared before parsing, so a failure part way leaves them partly
            // filled rather than restoring the previous data.
            boosters.Clear();
            boostersTable.Clear();

            IDictionary catalog = (IDictionary)catalogData;

            IList serializedboosters = (IList)catalog["boosters"];

            for (int i = 0; i < serializedboosters.Count; ++i)
            {
                IDictionary boosterSerData = (IDictionary)serializedboosters[i];
                BoosterData booster = new BoosterData();
                // id and value are read as double and cast down. The two localization keys must be
                // strings or null, or the cast throws.
                booster.id = (int)(double)boosterSerData["id"];
                booster.mainValue = (float)(double)boosterSerData["value"];
                booster.descriptionLocalizationKey = (string)boosterSerData["localization_key"];
                booster.nameLocalizationKey = (string)boosterSerData["loc_key_name"];
                boosters.Add(booster);
            }

            IList titlesData = (IList)catalog["titles"];
            for (int i = 0; i < titlesData.Count; ++i)
            {
                IDictionary boosterLevelSerData = (IDictionary)titlesData[i];
                IList boostersForDisplay = (IList)boosterLevelSerData["boosters_in_title"];

                BoosterLevel boosterLevel = new BoosterLevel();
                boosterLevel.maxAvailableBoostersToPick = (int)(double)boosterLevelSerData["count_to_choose"];
                boosterLevel.boostersOnLevel = new int[boostersForDisplay.Count];
                for (int j = 0; j < boostersForDisplay.Count; ++j)
                {
                    boosterLevel.boostersOnLevel[j] = (int)(double)boostersForDisplay[j];
                }

                boostersTable.Add(boosterLevel);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("BoostersCatalog load error");
            Debug.Log(ex.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Linear search that returns the first booster with the id. An unknown id returns 0, the same
    /// as a booster whose value is 0.
    /// </summary>
    public static float GetBoosterValue(int targetBoostId)
    {
        for (int i = 0; i < boosters.Count; i++)
        {
            if (boosters[i].id == targetBoostId)
                return boosters[i].mainValue;
        }

        return 0;
    }
}
