/*
 * Holds the achievement definitions in the static shapes array and fills it from two sources:
 * LoadCachedCatalog reads a previously written XML cache, and LoadAllCatalog parses a list of
 * dictionaries, filters some ids, writes the result back to that cache and then calls
 * Achievements.Initialize. Each AchievementShape keeps up to ACHIEVEMENT_LEVELS_CNT values per
 * level in parallel arrays, and its text methods build localization keys from aid and a zero-based
 * level. ShapeByAId and ShapeByANum search whichever array was loaded last, so they return null
 * until a loader has filled it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System;
using System.Xml;
using System.Xml.Serialization;

public class AchievementsCatalog {

    public const bool IS_ACHIEVEMENTS_ENABLED = true;

    /// <summary>
    /// Fixes the length of every per-level array in AchievementShape; LoadAllCatalog keeps at most
    /// this many values from each server list, so a fourth threshold is dropped.
    /// </summary>
    public const int ACHIEVEMENT_LEVELS_CNT = 3;
    
    [Serializable]
	public class AchievementShape{
		public string aid;
		public int anum;
		public int[] thresholds;
        public int[] aparams;
        public int[] timeouts;
        public int[] rewards;
        public string[] fb_ogid;
        public string[] gp_ach_id;
        public string[] gcenter_aid;
		/// <summary>
		/// XmlSerializer needs this parameterless constructor when it reads the cache. It sizes all
		/// seven per-level arrays so parsed levels can be written by index, and levels with no data
		/// stay 0 or null.
		/// </summary>
		public AchievementShape(){
			thresholds = new int[ACHIEVEMENT_LEVELS_CNT];
            aparams = new int[ACHIEVEMENT_LEVELS_CNT];
            timeouts = new int[ACHIEVEMENT_LEVELS_CNT];
            rewards = new int[ACHIEVEMENT_LEVELS_CNT];
            fb_ogid = new string[ACHIEVEMENT_LEVELS_CNT];
            gp_ach_id = new string[ACHIEVEMENT_LEVELS_CNT];
            gcenter_aid = new string[ACHIEVEMENT_LEVELS_CNT];
		}

        /// <summary>
        /// Computed from the localization table on each read and excluded from the XML cache.
        /// </summary>
        [XmlIgnore]
		public string name { get { return Localizations.GetString("Achv_"+aid+"_Name"); } }
		/// <summary>
		/// _lvl is zero-based and must be below ACHIEVEMENT_LEVELS_CNT, or the thresholds lookup
		/// throws. For _lvl 1 the key is Achv_{aid}_Cond2, the Cond1 key is passed as the default,
		/// and %D becomes thresholds[1].
		/// </summary>
		public string TitleQuest(int _lvl){
			return Localizations.GetStringOrDefault("Achv_"+aid+"_Cond"+(_lvl+1), "Achv_"+aid+"_Cond1").Replace("%D",thresholds[_lvl].ToString ());
		}
        /// <summary>
        /// TitleRelativeQuest reads the same key, so this check guards it.
        /// </summary>
        public bool IsTitleRelativeExist() { return Localizations.IsKeyExist("Achv_" + aid + "_CondRel"); }
        /// <summary>
        /// Unlike TitleQuest, the %D value comes from the caller rather than from thresholds.
        /// </summary>
        public string TitleRelativeQuest(int threshold)
        {
            return Localizations.GetString("Achv_" + aid + "_CondRel").Replace("%D", threshold.ToString());
        }
        /// <summary>
        /// Uses the same key scheme as TitleQuest with Desc instead of Cond, so _lvl 2 reads
        /// Achv_{aid}_Desc3 and shows thresholds[2].
        /// </summary>
        public string TitleComplete(int _lvl)
        {
			return Localizations.GetStringOrDefault("Achv_"+aid+"_Desc"+(_lvl+1), "Achv_"+aid+"_Desc1").Replace("%D",thresholds[_lvl].ToString ());
		}
	}

    #region Catalog parsing
    [Serializable]
    public class SerializableXMLShapeData
    {
        [XmlElement("shapes")]
        public AchievementShape[] shapes;
    }

    /// <summary>
    /// Starts as an empty array rather than null, so the lookups below can loop over it before any
    /// load.
    /// </summary>
    public static AchievementShape[] shapes = new AchievementShape[0];

    public const string CACHE_FILE = "achievement_shapes.xml";

    public const string HASH_FIELD = "achievements";
    
    /// <summary>
    /// A disabled cache, a null result or a missing shapes array leaves the current shapes
    /// untouched. If shapes is still empty afterwards, an existing HASH_FIELD entry is set to "-1".
    /// The key is not added when absent, and hashcodes is only changed in place.
    /// </summary>
    public static void LoadCachedCatalog(ref Dictionary<string, string> hashcodes)
    {
        SerializableXMLShapeData cachedShapes;
        if (DataProduce.IsCacheEnabled())
        {
            cachedShapes = DataProduce.LoadDataFromXMLFile<SerializableXMLShapeData>(CACHE_FILE);
        }
        else
        {
            cachedShapes = null;
        }

        if (cachedShapes != null && cachedShapes.shapes != null)
        {
            shapes = cachedShapes.shapes;
        }

        if (shapes == null || shapes.Length == 0)
        {
            Debug.Log("No achievement shapes in cache");
            if (hashcodes.ContainsKey(HASH_FIELD))
            {
                hashcodes[HASH_FIELD] = "-1";
            }
            
        }
    }

    public static bool LoadAllCatalog(System.Collections.IList achvList)
    {
        try
        {
            // An empty list skips parsing and the cache write and leaves shapes as it was, yet the
            // method still reaches Achievements.Initialize and returns true.
            if (achvList.Count > 0)
            {
                List<AchievementShape> serializedShapes = new List<AchievementShape>();
                foreach (IDictionary achShapeDictionary in achvList)
                {
                    
                    string achievementID = string.Empty;
                    if (achShapeDictionary.Contains("aid") && achShapeDictionary["aid"] != null)
                        achievementID = achShapeDictionary["aid"].ToString();

                    // && binds tighter than ||. Entries without an id, "invincible" and
                    // "blacksmith" are always skipped, while "friendly" is skipped only for the
                    // listed stores or Lansato mode.
                    if (achievementID == string.Empty || achievementID == "invincible" || achievementID == "blacksmith" ||
                        achievementID == "friendly" && (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.TencentGameCenter || 
                        PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.TencentApp || LansatoLogic.IsLansatoMode()))
                        continue;

                    // Each field below is optional, and a missing or null key keeps the
                    // constructor default. Numbers go through ToString and int.Parse, so a value
                    // whose text is not a whole number throws and fails the whole load.
                    AchievementShape shape = new AchievementShape();
					
					// Always true here, since entries without an aid were skipped above.
					if(achShapeDictionary.Contains("aid") && achShapeDictionary["aid"] != null)
					   shape.aid = achievementID;

                    if (achShapeDictionary.Contains("anum") && achShapeDictionary["anum"] != null)
                        shape.anum = int.Parse(achShapeDictionary["anum"].ToString());
					
					if(achShapeDictionary.Contains("thresholds") && achShapeDictionary["thresholds"] !=null){
						IList tresholdsList = (IList)achShapeDictionary["thresholds"];
						int records = Mathf.Min(ACHIEVEMENT_LEVELS_CNT,tresholdsList.Count);	
						for(int m=0; m<records;++m)
							shape.thresholds[m] = int.Parse (tresholdsList[m].ToString());
					}

                    if (achShapeDictionary.Contains("aparam") && achShapeDictionary["aparam"] != null)
                    {
                        IList tresholdsList = (IList)achShapeDictionary["aparam"];
                        int records = Mathf.Min(ACHIEVEMENT_LEVELS_CNT, tresholdsList.Count);
                        for (int m = 0; m < records; ++m)
                            shape.aparams[m] = int.Parse(tresholdsList[m].ToString());
                    }

                    if (achShapeDictionary.Contains("timeouts") && achShapeDictionary["timeouts"] != null)
                    {
                        IList tresholdsList = (IList)achShapeDictionary["timeouts"];
                        int records = Mathf.Min(ACHIEVEMENT_LEVELS_CNT, tresholdsList.Count);
                        for (int m = 0; m < records; ++m)
                            shape.timeouts[m] = int.Parse(tresholdsList[m].ToString());
                    }

                    if (achShapeDictionary.Contains("rewards") && achShapeDictionary["rewards"] != null)
                    {
                        IList tresholdsList = (IList)achShapeDictionary["rewards"];
                        int records = Mathf.Min(ACHIEVEMENT_LEVELS_CNT, tresholdsList.Count);
                        for (int m = 0; m < records; ++m)
                            shape.rewards[m] = int.Parse(tresholdsList[m].ToString());
                    }

                    // The server key ogids fills fb_ogid; elements that are not strings become
                    // null through as.
                    if (achShapeDictionary.Contains("ogids") && achShapeDictionary["ogids"] != null)
                    {
                        IList tresholdsList = (IList)achShapeDictionary["ogids"];
                        int records = Mathf.Min(ACHIEVEMENT_LEVELS_CNT, tresholdsList.Count);
                        for (int m = 0; m < records; ++m)
                            shape.fb_ogid[m] = tresholdsList[m] as string;
                    }

                    if (achShapeDictionary.Contains("gp_ach_id") && achShapeDictionary["gp_ach_id"] != null)
                    {
                        IList tresholdsList = (IList)achShapeDictionary["gp_ach_id"];
                        int records = Mathf.Min(ACHIEVEMENT_LEVELS_CNT, tresholdsList.Count);
                        for (int m = 0; m < records; ++m)
                            shape.gp_ach_id[m] = tresholdsList[m] as string;
                    }

                    if (achShapeDictionary.Contains("gcenter_aid") && achShapeDictionary["gcenter_aid"] != null)
                    {
                        IList tresholdsList = (IList)achShapeDictionary["gcenter_aid"];
                        int records = Mathf.Min(ACHIEVEMENT_LEVELS_CNT, tresholdsList.Count);
                        for (int m = 0; m < records; ++m)
                            shape.gcenter_aid[m] = tresholdsList[m] as string;
                    }

                    serializedShapes.Add(shape);
                }
                // shapes is replaced before the cache write, so an exception while saving leaves
                // the new array in place even though the method returns false.
                shapes = serializedShapes.ToArray();

                AchievementsCatalog.SerializableXMLShapeData serializableShapeData = new SerializableXMLShapeData();
                serializableShapeData.shapes = shapes;
                if (DataProduce.IsCacheEnabled())
                {
                    DataProduce.SaveDataToXMLFile<SerializableXMLShapeData>(serializableShapeData, CACHE_FILE);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("AchievementsCatalog load error:" + e.Message);
            return false;
        }

        // Reached only after a successful parse or an empty list; the catch path returns before
        // this line.
        Achievements.Initialize();

        return true;
    }

    #endregion


	/// <summary>
	/// Linear scan that returns the first match, so with duplicate aids the earlier entry wins;
	/// returns null when nothing matches.
	/// </summary>
	public static AchievementShape ShapeByAId(string _aid){
		for(int i=0;i<shapes.Length;++i)
		    if(shapes[i].aid == _aid) return shapes[i];
		return null;
	}
	
	/// <summary>
	/// anum defaults to 0 when the server omits it, so ShapeByANum(0) can return such an entry.
	/// </summary>
	public static AchievementShape ShapeByANum(int _anum){
		for(int i=0;i<shapes.Length;++i)
		    if(shapes[i].anum == _anum) return shapes[i];
		return null;
	}
}
