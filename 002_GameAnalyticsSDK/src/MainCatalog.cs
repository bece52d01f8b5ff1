/*
 * Holds general game settings such as lives, message costs, repair costs, bribes and skill orders,
 * with built-in defaults that LoadAllCatalog overwrites from the main catalog dictionary. The keys
 * from live_regenerate_time through advanced_message_cost are required. Other keys are optional
 * and keep the previous value when left out, except the bribes and use_appodeal, which fall back
 * to their GetIntField and GetBoolField defaults. A failure part way returns false with earlier
 * fields already changed. Loading also writes state owned by other classes: WhiteButton colours,
 * MapCatalog.female_lords, and the PostDialog and MapMarker flags.
 */
using System;
using System.Collections;
using UnityEngine;

public class MainCatalog
{
	/// <summary>
	/// Starts at 30*60 = 1800 until replaced by live_regenerate_time, which is kept as a double
	/// with no narrowing.
	/// </summary>
	public static double liveRegenerationTime = 30*60;
	
	public static float portionForMinute = 0.001f;
	public static float portionForHour = 0.02f;
	public static float portionForDay = 0.26f;
	public static float portionForWeek = 1;
	public static int tournamentLevelLimiter = 5;
	
	public static int maxLives = 3;
	public static int maxAdditionalLives = 7;
	public static int goldForFbAuth = 500;
	public static int tournament_mode_position = 0;
	
	public static int simple_message_cost = 5;
	public static int advanced_message_cost = 1;
	
	/// <summary>
	/// Kept unless the catalog has long_pull_wait_time.
	/// </summary>
	public static float maxLongPullWaitTime = 30;
	
	public static int MaxWheelGlory
	{
		get
		{
			// Unlike the per-title properties below, there is no clamping here. Level 0, a level
			// at or past the table's end, or a missing table all give 0. With four entries, levels
			// 1 to 3 index directly.
			if (wheelGloryPerTitle != null && PlayerData.preferences.level > 0 &&  PlayerData.preferences.level < wheelGloryPerTitle.Length)
			{
				return wheelGloryPerTitle[PlayerData.preferences.level];
			}
			return 0;
		}
	}
	
	/// <summary>
	/// Stays null until a catalog with wheel_glory_per_title arrives.
	/// </summary>
	private static int[] wheelGloryPerTitle = null;
	
	
	
	
	public static int upgradesPerItem = 4;
	
	/// <summary>
	/// These stay null until loaded; until then the properties fall back to fixed defaults of 150,
	/// 300 and 300.
	/// </summary>
	private static int[] repairCostPerTitle		= null;
	private static int[] fullRepairCostPerTitle	= null;
	private static int[] goldForFbFriendInvitePerTitle	= null;
	
	
	/// <summary>
	/// Возвращает стоимость ремонта здоровья, с учетом титула персонажа
	/// </summary>
	public static int RepairCost
	{
		get
		{
			if (repairCostPerTitle != null && repairCostPerTitle.Length > 0)
			{
				// Levels beyond the table reuse the last entry: with costs for levels 0 to 4 and
				// level 9, entry 4 is used.
				int title = Mathf.Min(PlayerData.preferences.level, repairCostPerTitle.Length - 1);
				
				return repairCostPerTitle[title];
			}
			return 150;
		}
	}
	/// <summary>
	/// Возвращает стоимость полного ремонта, с учетом титула персонажа
	/// </summary>
	public static int FullRepairCost
	{
		get
		{
			if (fullRepairCostPerTitle != null && fullRepairCostPerTitle.Length > 0)
			{
				int title = Mathf.Min(PlayerData.preferences.level, fullRepairCostPerTitle.Length - 1);
				
				return fullRepairCostPerTitle[title];
			}
			return 300;
		}
	}
	
	public static int GoldForFbFriend
	{
		get
		{
			if (goldForFbFriendInvitePerTitle != null && goldForFbFriendInvitePerTitle.Length > 0)
			{
				int title = Mathf.Min(PlayerData.preferences.level, goldForFbFriendInvitePerTitle.Length - 1);
				
				return goldForFbFriendInvitePerTitle[title];
			}
			return 300;
		}
	}
	
	public static bool useAppodeal = true;
	public static int skillsCountInPack = 5;
	public static int maxSkillsCount = 30;
	
	public static int woodenBribe = 100;
	public static int ariadnaBribe0 = 200;
	public static int ariadnaBribe1 = 300;
	public static int ariadnaBribe2 = 500;
	
	public static int blackKnightBribe = 150;
	public static int ragnarGuardianBribe = 30;
	public static int minotaurusBet = 300;
	public static int orkCrystalBribe = 50;
	public static int orkGoldBribe = 400;
	public static int flintWoodenBribe = 30;

	/// <summary>
	/// This is the default order, replaced wholesale when open_skill_order is present; an empty
	/// list from the server gives an empty array.
	/// </summary>
	public static int[] openSkillOrder = new int[]{13, 14, 20, 15, 16, 17, 18, 19, 21};

	/// <summary>
	/// Null unless the catalog has guide_skills.
	/// </summary>
	public static int[] guideSkills = null;
	
	public static bool LoadAllCatalog(object catalogData)
	{
		try
		{
			IDictionary catalogDictionary		= (IDictionary)catalogData;
			// These values are required. JSON numbers arrive boxed as double, so each is unboxed
			// as double and, for int fields, truncated. A missing key or a value of another type
			// throws and fails the whole load.
			liveRegenerationTime				= (double)catalogDictionary["live_regenerate_time"];
			
			portionForMinute					= (float)((double)catalogDictionary["minute_portion"]);
			portionForHour						= (float)((double)catalogDictionary["hour_portion"]);
			portionForDay						= (float)((double)catalogDictionary["day_portion"]);
			portionForWeek						= (float)((double)catalogDictionary["week_portion"]);
			tournamentLevelLimiter				= (int)((double)catalogDictionary["tournament_limiter"]);
			
			maxLives							= (int)((double)catalogDictionary["max_lives"]);
			maxAdditionalLives					= (int)((double)catalogDictionary["max_additional_lives"]);
			goldForFbAuth						= (int)((double)catalogDictionary["gold_for_facebook_auth"]);
			tournament_mode_position			= (int)((double)catalogDictionary["tournament_mode_position"]);

			simple_message_cost					= (int)((double)catalogDictionary["simple_message_cost"]);
			advanced_message_cost				= (int)((double)catalogDictionary["advanced_message_cost"]);

			if (catalogDictionary.Contains("long_pull_wait_time"))
			{
				maxLongPullWaitTime				= (float)((double)catalogDictionary["long_pull_wait_time"]);
			}

			if (catalogDictionary.Contains("repair"))
			{
				IList repairData = (IList)catalogDictionary["repair"];
				repairCostPerTitle = new int[repairData.Count];
				for(int i = 0; i < repairData.Count; ++i)
				{
					repairCostPerTitle[i] = (int)((double)repairData[i]);
				}
			}
			if (catalogDictionary.Contains("full_repair"))
			{
				IList fullRepairData = (IList)catalogDictionary["full_repair"];
				fullRepairCostPerTitle = new int[fullRepairData.Count];
				for(int i = 0; i < fullRepairData.Count; ++i)
				{
					fullRepairCostPerTitle[i] = (int)((double)fullRepairData[i]);
				}
			}
			if (catalogDictionary.Contains("facebook_friend_invite_reward"))
			{
				IList goldForFbFriendInviteData = (IList)catalogDictionary["facebook_friend_invite_reward"];
				goldForFbFriendInvitePerTitle = new int[goldForFbFriendInviteData.Count];
				for(int i = 0; i < goldForFbFriendInviteData.Count; ++i)
				{
					goldForFbFriendInvitePerTitle[i] = (int)((double)goldForFbFriendInviteData[i]);
				}
			}
			if (catalogDictionary.Contains("wheel_glory_per_title"))
			{
				IList wheelGloryData = (IList)catalogDictionary["wheel_glory_per_title"];
				wheelGloryPerTitle = new int[wheelGloryData.Count];
				for(int i = 0; i < wheelGloryData.Count; ++i)
				{
					wheelGloryPerTitle[i] = (int)((double)wheelGloryData[i]);
				}
			}
			
			if (catalogDictionary.Contains("upgrades_per_item"))
			{
				upgradesPerItem = (int)((double)catalogDictionary["upgrades_per_item"]);
			}
			
			if (catalogDictionary.Contains("color_eligible"))
			{
				IList eligibleColorData = (IList)catalogDictionary["color_eligible"];
				// Needs at least four entries, taken as red, green, blue and alpha for Color32;
				// each double is narrowed to a byte.
				WhiteButton.eligibleColor = new Color32((byte)((double)eligibleColorData[0]), (byte)((double)eligibleColorData[1]), (byte)((double)eligibleColorData[2]), (byte)((double)eligibleColorData[3]));
			}
			if (catalogDictionary.Contains("color_ineligible"))
			{
				IList eligibleColorData = (IList)catalogDictionary["color_ineligible"];
				WhiteButton.inEligibleColor = new Color32((byte)((double)eligibleColorData[0]), (byte)((double)eligibleColorData[1]), (byte)((double)eligibleColorData[2]), (byte)((double)eligibleColorData[3]));
			}
			// GetBoolField falls back to true when use_appodeal is absent, so a catalog without
			// the key turns the flag back on.
			useAppodeal											= Catalogs.GetBoolField(catalogDictionary, "use_appodeal", true);
			
			
			if (catalogDictionary.Contains("skills_count_in_pack"))
			{
				skillsCountInPack = (int)((double)catalogDictionary["skills_count_in_pack"]);
			}
			
			if (catalogDictionary.Contains("max_skills_count"))
			{
				maxSkillsCount = (int)((double)catalogDictionary["max_skills_count"]);
			}

			if (catalogDictionary.Contains("female_lords"))
			{
				IList data = (IList)catalogDictionary["female_lords"];
				// Cleared before refilling, so the list mirrors the server's; a bad element part
				// way leaves it partly filled.
				MapCatalog.female_lords.Clear();
				for(int i = 0; i < data.Count; ++i)
				{
					MapCatalog.female_lords.Add((int)((double)data[i]));
				}
			}
			
			if (catalogDictionary.Contains("is_need_social_post_on_quest_complete"))
			{
				// Cast directly to bool; a non-boolean JSON value throws and fails the load.
				PostDialog.is_need_social_post_on_quest_complete = (bool)catalogDictionary["is_need_social_post_on_quest_complete"];
			}
			if (catalogDictionary.Contains("is_map_icons_3d"))
			{
				MapMarker.is_need_use_3d_markers = (bool)catalogDictionary["is_map_icons_3d"];
			}
			
			useAppodeal										= Catalogs.GetBoolField(catalogDictionary, "use_appodeal", true);
			
			// Bribe and bet values use GetIntField, so a missing key resets the field to the
			// default given here rather than keeping the last loaded value.
			woodenBribe										= Catalogs.GetIntField(catalogDictionary, "wooden_bribe", 100);
			ariadnaBribe0									= Catalogs.GetIntField(catalogDictionary, "ariadna_bribe_0", 200);
			ariadnaBribe1									= Catalogs.GetIntField(catalogDictionary, "ariadna_bribe_1", 300);
			ariadnaBribe2									= Catalogs.GetIntField(catalogDictionary, "ariadna_bribe_2", 500);
			blackKnightBribe								= Catalogs.GetIntField(catalogDictionary, "black_knight_bribe", 150);
			ragnarGuardianBribe								= Catalogs.GetIntField(catalogDictionary, "ragnar_guardian_bribe", 30);
			minotaurusBet = Catalogs.GetIntField(catalogDictionary, "minotaurus_bet", 300);
			orkCrystalBribe									= Catalogs.GetIntField(catalogDictionary, "ork_crystal_bribe", 50);
			orkGoldBribe									= Catalogs.GetIntField(catalogDictionary, "ork_gold_bribe", 400);
			flintWoodenBribe								= Catalogs.GetIntField(catalogDictionary, "flint_wooden_bribe", 30);
			if (catalogDictionary.Contains("guide_skills"))
			{
				IList openSkillOrderData						= (IList)catalogDictionary["guide_skills"];
				guideSkills = new int[openSkillOrderData.Count];

				for(int i = 0; i < guideSkills.Length; ++i)
				{
					guideSkills[i] = (int)((double)openSkillOrderData[i]);
				}
			}

			if (catalogDictionary.Contains("open_skill_order"))
			{
				IList openSkillOrderData						= (IList)catalogDictionary["open_skill_order"];
				openSkillOrder									= new int[openSkillOrderData.Count];
				for(int i = 0; i < openSkillOrderData.Count; ++i)
				{
					openSkillOrder[i]							= (int)((double)openSkillOrderData[i]);
				}
			}
		}
		catch (Exception e)
		{
			// Logs the message. Returning false makes Catalogs.LoadFromServer report failure and
			// skip the catalogs that follow main.
			Debug.LogError("MainCatalog load error:" + e.Message);
			return false;
		}
		return true;
	}
}
