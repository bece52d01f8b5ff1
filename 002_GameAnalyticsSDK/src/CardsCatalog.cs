/*
 * Loads card definitions into the static cards array so that a card id is also its index, and maps
 * some card ids to localization key names. LoadCatalog reads a list of dictionaries, each with an
 * id, an optional cost and an optional list of per-level upgrade parameters stored as
 * CardLevelParameter values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardsCatalog : MonoBehaviour {

    /// <summary>
    /// Indexed by card id. Ids absent from the data leave placeholder entries with cost 0 and null
    /// levels.
    /// </summary>
    public static CardParams[] cards = new CardParams[0];
	
	public class CardParams{
		public int id;
		public int cost;
		public CardLevelParameter[] levels;
	}

	/// <summary>
	/// Fields missing from a level's data stay 0 or null.
	/// </summary>
	public struct CardLevelParameter{
		public int upgradeCost;
		public int secondsToUpgrade;
        public int crystalsToUpgrade;
		public int unlockLevel;
		public string jsonParam;
        public int rageCost;
        public int costType;
	}

	
	/// <summary>
	/// cards is replaced only after the whole list parses, so any failure keeps the previous array
	/// and returns false. Entries without an id are skipped.
	/// </summary>
	public static bool LoadCatalog(object param)
	{
        List<CardParams> cardsList = new List<CardParams>();
        try 
		{
            IList catalog = (IList)param;
            foreach(IDictionary cardData in catalog)
            {
                if(cardData.Contains("id"))
                {
                    int cardID = (int)(double)cardData["id"];
                    // Pads the list so cardID is a valid index: with 2 cards already added, id 5
                    // adds 4 placeholders, giving indexes 0 to 5. A negative id skips the padding,
                    // and the indexer then throws.
                    if (cardID >= cardsList.Count)
                    {
                        int countOfCardsToAdd = cardID - cardsList.Count + 1;
                        for (int i = 0; i < countOfCardsToAdd; i++)
                        {
                            cardsList.Add(new CardParams());
                        }
                    }
                    // A fresh object replaces the placeholder, so a repeated id discards the
                    // earlier entry's cost and levels.
                    cardsList[cardID] = new CardParams();
                    if (cardData.Contains("cost"))
                    {
                        cardsList[cardID].cost = (int)(double)cardData["cost"];
                    }

                    if (cardData.Contains("levels"))
                    {
                        List<CardLevelParameter> parameters = new List<CardLevelParameter>();
                        // Levels keep their order from the data, so levels[0] is the first listed
                        // level.
                        IList levels = (IList)cardData["levels"];

                        foreach (IDictionary level in levels)
                        {
                            CardLevelParameter levelParam;
                            levelParam = new CardLevelParameter();
                            if (level.Contains("upgrade_cost"))
                            {
                                levelParam.upgradeCost = (int)(double)level["upgrade_cost"];
                            }

                            if (level.Contains("upgrade_time"))
                            {
                                levelParam.secondsToUpgrade = (int)(double)level["upgrade_time"];
                            }

                            if (level.Contains("unlock_level"))
                            {
                                levelParam.unlockLevel = (int)(double)level["unlock_level"];
                            }

                            if (level.Contains("crystals_cost"))
                            {
                                levelParam.crystalsToUpgrade = (int)(double)level["crystals_cost"];
                            }

                            if (level.Contains("params"))
                            {
                                levelParam.jsonParam = (string)level["params"];
                            }
                            if (level.Contains("rage_cost"))
                            {
                                levelParam.rageCost = (int)(double)level["rage_cost"];
                            }
                            if (level.Contains("cost_type"))
                                levelParam.costType = (int)(double)level["cost_type"];
                            parameters.Add(levelParam);
                        }
                        cardsList[cardID].levels = parameters.ToArray();
                    }
                }
            }
            cards = cardsList.ToArray();
		} 
		catch 
		{
			Debug.LogError("CardsCatalog catalog load error");
			return false;
		}
        
        return true;
	}

    /// <summary>
    /// Builds a key of the form skills_{name}. An id with no case leaves name empty and returns
    /// just skills_.
    /// </summary>
    public static string SkillNameById(int skill_id)
    {
        string name = string.Empty;
        switch (skill_id)
        {
            case (int)CardIDS.BITE: name = "healing"; break;
            case (int)CardIDS.LUNGE: name = "lunge"; break;
            case (int)CardIDS.FEINT: name = "feint"; break;
            case (int)CardIDS.CONTUSION: name = "contusion"; break;
            case (int)CardIDS.DUAL_SHIELD: name = "dual_shield"; break;
            case (int)CardIDS.BURN_RAGE: name = "burn_rage"; break;
            case (int)CardIDS.RAGE_BURST: name = "rage_burst"; break;
            case (int)CardIDS.BRAKE: name = "brake_defence"; break;
            case (int)CardIDS.FINAL_HIT: name = "final_hit"; break;
            case (int)CardIDS.REFLECTION: name = "reflection"; break;
        }
        return "skills_" + name;
    }
}
