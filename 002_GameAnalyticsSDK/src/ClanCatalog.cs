using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Clan rules from the server. The field initializers apply until the first successful load.
/// </summary>
public class ClanCatalog
{
	/// <summary>
	/// Clan leagues in the order of giftLivesCount; the number is what the server sends.
	/// </summary>
	public enum ClanLeagueType
	{
		gold,
		silver,
		bronze,
		wood
	}

	/// <summary>
	/// Whether a clan has a bonus running, won in a clan quest; the number is what the server sends.
	/// </summary>
	public enum ClanActiveBonusType
	{
		none_bonus,
		quest_bonus
	}

	public static int	clanCreationCrystallCost	= 1000;
	public static int	minimalClanCreationTitle	= 4;
	public static int	maxAttackBonus				= 0;
	public static int	maxDefenceBonus				= 0;
	public static int	maxBattlesBonus				= 0;
	public static int	defaultBattlesBonus			= 0;
	
	/// <summary>
	/// Bonus lives delay
	/// </summary>
	public static int lifeRequestDelay = 180;
	public static int maxMembersCount = 30;
	
	/// <summary>
	/// The rank table.
	/// List object index --> clan rank. Value is minimum clan's points for this rank.
	/// </summary>
	public static List<List<int>> rankTable = new List<List<int>>();
	
	/// <summary>
	/// Points penalty for every day in league.
	/// </summary>
	public static int[] pointsPenalty;
	
	/// <summary>
	/// Points amount to win one rank point.
	/// </summary>
	public static int[] rankPointsTier;
	
	/// <summary>
	/// Amount of gifted lives for clan parcitipant depends on clan rank (gold, silver, bronze, wood).
	/// </summary>
	public static int[] giftLivesCount;
	
	/// <summary>
	/// Загрузка каталога клана из сервера
	/// </summary>
	public static bool LoadAllCatalog(object catalogData)
	{
		// Any malformed value throws and the method returns false. Fields assigned before the
		// failure keep their new values.
		try
		{
			IDictionary catalogDictionary = (IDictionary)catalogData;
			
			clanCreationCrystallCost	= Catalogs.GetIntField(catalogDictionary, "create_crystal_cost", 1000);
			minimalClanCreationTitle	= Catalogs.GetIntField(catalogDictionary, "minimal_title", 4);
			maxAttackBonus				= Catalogs.GetIntField(catalogDictionary, "max_attack_bonus", 0);
			maxDefenceBonus				= Catalogs.GetIntField(catalogDictionary, "max_defence_bonus", 0);
			maxBattlesBonus				= Catalogs.GetIntField(catalogDictionary, "max_battles_bonus", 0);
			defaultBattlesBonus			= Catalogs.GetIntField(catalogDictionary, "default_battles_bonus", 0);
			lifeRequestDelay			= Catalogs.GetIntField(catalogDictionary, "life_request_delay", 180);
			maxMembersCount				= Catalogs.GetIntField(catalogDictionary, "max_members_in_clan", 30);
			
			// Replaced only when the key is present; otherwise the previous table, initially
			// empty, is kept. Rows may differ in length.
			if (catalogDictionary.Contains("rank_points_per_rank"))
			{
				rankTable = new List<List<int>> ();
				IList rankPointsData = (IList)catalogDictionary["rank_points_per_rank"];
				for (int i = 0; i < rankPointsData.Count; ++i)
				{
					IList data = (IList)rankPointsData[i];
					rankTable.Add(new List<int>());
					for (int j = 0; j < data.Count; ++j)
						rankTable[i].Add((int)((double)data[j]));
				}
			}
			
			// Unlike rankTable, the arrays below are reset to built-in defaults when their key is
			// absent, which overwrites the values from any earlier load.
			if (catalogDictionary.Contains("points_penalty_per_day_in_league"))
			{
				IList penaltyData = (IList)catalogDictionary["points_penalty_per_day_in_league"];
				pointsPenalty = new int[penaltyData.Count];
				for (int i = 0; i < penaltyData.Count; ++i)
				{
					pointsPenalty[i] = (int)((double)penaltyData[i]);
				}
			}
			else
			{
				pointsPenalty = new int[]{0, 10, 20, 30};
			}
			
			if (catalogDictionary.Contains("rank_points_tier"))
			{
				IList rankPointsData = (IList)catalogDictionary["rank_points_tier"];
				rankPointsTier = new int[rankPointsData.Count];
				for (int i = 0; i < rankPointsData.Count; ++i)
				{
					rankPointsTier[i] = (int)((double)rankPointsData[i]);
				}
			}
			else
			{
				rankPointsTier = new int[]{0, 100, 200, 300, 400, 500};
			}
			
			if (catalogDictionary.Contains("gift_lives_count"))
			{
				IList giftLivesData = (IList)catalogDictionary["gift_lives_count"];
				giftLivesCount = new int[giftLivesData.Count];
				for (int i = 0; i < giftLivesData.Count; ++i)
				{
					giftLivesCount[i] = (int)((double)giftLivesData[i]);
				}
			}
			else
			{
				// Four entries, one per clan rank in the order gold, silver, bronze, wood.
				giftLivesCount = new int[]{3, 5, 7, 10};
			}
		}
		catch (Exception e)
		{
			Debug.LogError("ClanCatalog load error");
			Debug.Log(e.Message);
			return false;
		}
		return true;
	}
}
