using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One side of a battle, as the server describes it in new_battle. Index 0 is always the local
/// player. health is what the interface shows and follows the turn animation; controlHealth is the
/// health that the turn's rules have reached, which health catches up with at each hit.
/// </summary>
public class BattlePlayer
{
	/// <summary>
	/// Attack and defence zones of a character; zoneDamageMultiplier holds one entry per zone.
	/// </summary>
	public const int zonesCount = 4;
	public const int maxAttackZones = 1;
	public const int maxDefendZones = 2;

	public int playerIndex;
	public int serverId;
	public string alias = string.Empty;
	public int gender = 1;
	public int experienceLevel;
	public AvatarData avatarData;

	public Color32 flagColor = new Color32(255, 255, 255, 255);
	public int flagIndex;
	public int leaderBoardScore;
	public int winCount;
	public int loseCount;
	public int leaderBoardScorePerTitle;
	public int winCountPerTitle;
	public int loseCountPerTitle;
	public ClanFlagData clanFlagData;
	public string clanName = string.Empty;

	public int health;
	public int controlHealth;
	public int maxHelth;
	public int rage;
	public int maxRage = 120;

	/// <summary>
	/// Scales the damage of this player's hit on each zone.
	/// </summary>
	public float[] zoneDamageMultiplier = new float[zonesCount] { 1f, 1f, 1f, 1f };
	public List<int> attackZones = new List<int>();
	public List<int> defendZones = new List<int>();

	/// <summary>
	/// The three skill slots; an empty slot holds a skill with id None.
	/// </summary>
	public List<BaseSkill> activeSkills = new List<BaseSkill>();
	/// <summary>
	/// The slot played this turn, -1 for none.
	/// </summary>
	public int activatedSkillId = -1;

	public List<int> boosters = new List<int>();

	/// <summary>
	/// Reads a player of new_battle. Every key but nickname is optional; the flag statistics arrive
	/// as strings, as in the random battle grid.
	/// </summary>
	public static BattlePlayer GetPlayerFromDictionary(IDictionary playerData)
	{
		BattlePlayer player = new BattlePlayer();
		player.serverId = Catalogs.GetIntField(playerData, "server_id", 0);
		player.alias = (string)playerData["nickname"];
		player.gender = Catalogs.GetIntField(playerData, "gender", 1);
		player.experienceLevel = Catalogs.GetIntField(playerData, "title_id", 0);
		player.avatarData = playerData.Contains("avatar_data") ? new AvatarData((IDictionary)playerData["avatar_data"]) : new AvatarData();
		player.flagIndex = Catalogs.GetIntField(playerData, "flag_form", 0);

		if (playerData.Contains("flag_color"))
		{
			IList flagColorList = (IList)playerData["flag_color"];
			player.flagColor = new Color32((byte)(double)flagColorList[0], (byte)(double)flagColorList[1], (byte)(double)flagColorList[2], 255);
		}

		if (playerData.Contains("flag_data"))
		{
			IDictionary flagData = (IDictionary)playerData["flag_data"];
			player.leaderBoardScore = int.Parse((string)flagData["LeaderBoardScore"]);
			player.winCount = int.Parse((string)flagData["WinCount"]);
			player.loseCount = int.Parse((string)flagData["LoseCount"]);
			player.leaderBoardScorePerTitle = int.Parse((string)flagData["LeaderBoardScorePerTitle"]);
			player.winCountPerTitle = int.Parse((string)flagData["WinCountPerTitle"]);
			player.loseCountPerTitle = int.Parse((string)flagData["LoseCountPerTitle"]);
		}

		player.clanName = Catalogs.GetStringField(playerData, "clan_name", string.Empty);
		if (playerData.Contains("clan_flag_data"))
		{
			player.clanFlagData = new ClanFlagData((IDictionary)playerData["clan_flag_data"]);
		}

		player.maxHelth = Catalogs.GetIntField(playerData, "max_health", BattleCatalog.maxPlayerHealth);
		player.health = Catalogs.GetIntField(playerData, "health", player.maxHelth);
		player.controlHealth = player.health;
		player.maxRage = Catalogs.GetIntField(playerData, "max_rage", player.maxRage);
		player.rage = Catalogs.GetIntField(playerData, "rage", 0);

		if (playerData.Contains("boosters"))
		{
			IList boostersList = (IList)playerData["boosters"];
			for (int i = 0; i < boostersList.Count; i++)
			{
				player.boosters.Add((int)((double)boostersList[i]));
			}
		}

		// Always three slots, so the battle interface can walk them all.
		IList skillsList = playerData.Contains("active_skills") ? (IList)playerData["active_skills"] : new ArrayList();
		for (int i = 0; i < 3; i++)
		{
			IDictionary skillData = i < skillsList.Count ? (IDictionary)skillsList[i] : null;
			int skillId = Catalogs.GetIntField(skillData, "skill_id", 0);
			BaseSkill skill = BaseSkill.CreateSkill(skillId, Catalogs.GetIntField(skillData, "level", 1));
			skill.skillsCount = skillId == 0 ? 0 : Catalogs.GetIntField(skillData, "count", 0);
			if (skillData != null && skillData.Contains("state"))
			{
				skill.RestoreStateFromDictionary((IDictionary)skillData["state"]);
			}
			player.activeSkills.Add(skill);
		}

		return player;
	}

	public bool IsMonster()
	{
		return avatarData.type == AvatarData.Type.Monster;
	}

	/// <summary>
	/// The value of a booster this player took, 0 for one not taken.
	/// </summary>
	public float GetBoosterValue(int boosterId)
	{
		return boosters.Contains(boosterId) ? BoostersCatalog.GetBoosterValue(boosterId) : 0f;
	}

	public void ChangeRage(int rageChange)
	{
		rage = Mathf.Clamp(rage + rageChange, 0, maxRage);
	}

	public bool IsDefendZoneActive(int zone)
	{
		return defendZones.Contains(zone);
	}

	/// <summary>
	/// A zone the player picks toggles, and a new pick over the limit pushes out the oldest; zones
	/// from the server (isPlayerChoice false) are taken as they come.
	/// </summary>
	public void AddDefendZone(int zone, bool isPlayerChoice = true)
	{
		AddZone(defendZones, zone, isPlayerChoice, maxDefendZones);
	}

	public void AddAttackZone(int zone, bool isPlayerChoice = true)
	{
		AddZone(attackZones, zone, isPlayerChoice, maxAttackZones);
	}

	private static void AddZone(List<int> zones, int zone, bool isPlayerChoice, int maxZones)
	{
		if (!isPlayerChoice)
		{
			zones.Add(zone);
			return;
		}
		if (zones.Remove(zone))
		{
			return;
		}
		if (zones.Count >= maxZones)
		{
			zones.RemoveAt(0);
		}
		zones.Add(zone);
	}
}
