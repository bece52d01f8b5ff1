using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The daily rewards: the catalog gives one reward per day in a row, and the server hands out
/// the reward of the current day.
/// </summary>
public class DailyRewardControl
{
	/// <summary>
	/// Zero-based index of the day whose reward is taken next.
	/// </summary>
	public static int current_day = 0;
	/// <summary>
	/// The player info says the reward of current_day is due; asking for it clears this (a failed
	/// request sets it again), so a second take the same day is refused.
	/// </summary>
	public static bool is_reward_due = false;
	/// <summary>
	/// Per day: 0 gold, 1 crystals, 2 battles.
	/// </summary>
	public static int[] reward_type = new int[0];
	public static int[] reward_amount = new int[0];
	/// <summary>
	/// Per day, which of the gold or crystal pictures shows the reward, counted from 0.
	/// </summary>
	public static int[] rewardPictureId = new int[0];

	/// <summary>
	/// Reads the list of days: each has "type", "amount" and "picture". Any malformed value makes
	/// it return false and keep the previous catalog.
	/// </summary>
	public static bool LoadAllCatalog(object catalogData)
	{
		try
		{
			IList days = (IList)catalogData;
			int[] types = new int[days.Count];
			int[] amounts = new int[days.Count];
			int[] pictures = new int[days.Count];
			for (int i = 0; i < days.Count; i++)
			{
				IDictionary day = (IDictionary)days[i];
				types[i] = Catalogs.GetIntField(day, "type", 0);
				amounts[i] = Catalogs.GetIntField(day, "amount", 0);
				pictures[i] = Catalogs.GetIntField(day, "picture", 0);
			}
			reward_type = types;
			reward_amount = amounts;
			rewardPictureId = pictures;
		}
		catch (Exception e)
		{
			Debug.LogError("DailyRewardControl load error");
			Debug.Log(e.Message);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Asks the server for the reward due and credits what it sends. onTaken runs only when the
	/// reward was given, so a failed request leaves it to take again.
	/// </summary>
	public static void TakeReward(Action onTaken)
	{
		if (!is_reward_due)
		{
			Debug.Log("The daily reward is already taken");
			return;
		}
		is_reward_due = false;
		ServerOperations.CallUniversallCommand("take_daily_reward", new string[0], new string[0], (string response) =>
		{
			IDictionary data = MiniJSON_dortador.jsonDecode(response) as IDictionary;
			if (data == null || data.Contains("error"))
			{
				is_reward_due = true;
				return;
			}
			PlayerData.preferences.ParseGoldAndCrystals(data);
			if (data.Contains("live_data"))
			{
				PlayerData.preferences.ParseLiveData((IDictionary)data["live_data"]);
			}
			current_day = Catalogs.GetIntField(data, "day", current_day);
			if (onTaken != null)
			{
				onTaken();
			}
		});
	}
}
