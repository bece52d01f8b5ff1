/*
 * Keeps the XP needed per level and the XP granted per event. LoadCatalog replaces both from the
 * levels catalog. GetWinXpCount uses the win value and scales the reward by the level gap between
 * player and enemy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LevelExpirience
{
	public static int[] xpPerLevel = new int[] {
		0,		// 0
		100,	// 1
		200,
		300,
		400,
		500,	// 5
		600,
		700,
		800,
		900,
		1000,	// 10
		1100,
		1200,
		1300,
		1400,
		1500,	// 15
		1600,
		1700,
		1800,
		1900,
		2000,	// 20
		2100,
		2200,
		2300,
		2400,
		2500,	// 25
		2600,
		2700,
		2800,
		2900,
		3000,	// 30
	};
	
	public static Dictionary<XpGrowEvent, int> xpForEvent = new Dictionary<XpGrowEvent, int>();
	
	public static int[] guideBattlesExperience;
	
	public static bool LoadCatalog(object levels)
	{
		List<int> tempXpPerLevel = new List<int>();
		
		try
		{
			IDictionary data			= (IDictionary)levels;
			IDictionary levelsData		= (IDictionary)data["levels_data"];
			// Levels arrive as keys "0", "1" and onward, read in order up to 199. Reading stops at
			// the first missing key, so a gap drops every later level.
			for (int i = 0; i < 200; i++)
			{
				if (levelsData.Contains(i.ToString()))
				{
					tempXpPerLevel.Add((int)((double)levelsData[i.ToString()]));
				}
				else
					break;
			}
			
			// Assigned only after the whole loop, so a failure while reading levels leaves the
			// previous table in place.
			xpPerLevel			= tempXpPerLevel.ToArray();
			
			// Cleared before the required event keys are read; a missing key throws after some
			// entries are added, leaving the dictionary partly filled.
			xpForEvent.Clear();
			IDictionary eventsData		= (IDictionary)data["events_data"];
			xpForEvent.Add(XpGrowEvent.win,					(int)((double)eventsData["win"]));
			xpForEvent.Add(XpGrowEvent.lose,				(int)((double)eventsData["lose"]));
			xpForEvent.Add(XpGrowEvent.tournament,			(int)((double)eventsData["tournament"]));
			xpForEvent.Add(XpGrowEvent.star1,				(int)((double)eventsData["star1"]));
			xpForEvent.Add(XpGrowEvent.star2,				(int)((double)eventsData["star2"]));
			xpForEvent.Add(XpGrowEvent.star3,				(int)((double)eventsData["star3"]));
			xpForEvent.Add(XpGrowEvent.training_win,		(int)((double)eventsData["training_win"]));
			xpForEvent.Add(XpGrowEvent.fake_random_bot,		(int)((double)eventsData["fake_random_bot"]));
			
			if (data.Contains("guide_battles_experience"))
			{
				IList xpPerState = (IList)data["guide_battles_experience"];
				guideBattlesExperience = new int[xpPerState.Count];
				for(int i = 0; i < guideBattlesExperience.Length; ++i)
				{
					guideBattlesExperience[i] = (int)((double)xpPerState[i]);
				}
			}
		}
		catch
		{
			Debug.LogError("LevelExpirience catalog load error");
			return false;
		}
		return true;
	}
	
	public static int GetWinXpCount(int enemyLevel)
	{
		if (!ChordComponent.isSystemStarted)
		{
			// The enemy level is clamped to within 3 of the player's, and each level of gap moves
			// the win XP by 10%. With win 100 at player level 10, enemy 20 clamps to 13 and gives
			// 130; enemy 2 clamps to 7 and gives 70.
			int checkLevel = Mathf.Min(Mathf.Max(enemyLevel, PlayerData.preferences.level - 3), PlayerData.preferences.level + 3);
			return (Mathf.RoundToInt(xpForEvent[XpGrowEvent.win] * (1 - 0.1f * (PlayerData.preferences.level - checkLevel))));
		}

		return 0;
	}
}
