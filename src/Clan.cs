using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A clan as the server describes it. SetInfo takes the server's reply and keeps what a field
/// missing from it had before, so a partial reply updates only what it holds.
/// </summary>
public class Clan
{
	public int id = -1;
	public string name = string.Empty;
	public string description = string.Empty;
	public string country = string.Empty;
	public ClanFlagData flag = new ClanFlagData();
	public ClanCatalog.ClanLeagueType league = ClanCatalog.ClanLeagueType.bronze;
	public int rank;
	public int gloryPoints;
	public int attackBonus;
	public int defenceBonus;
	public int battlesBonus;
	public ClanCatalog.ClanActiveBonusType bonus = ClanCatalog.ClanActiveBonusType.none_bonus;
	public int leaderId = -1;
	public List<ClanMember> members = new List<ClanMember>();

	/// <summary>
	/// The result of the last clan quest, until the result dialog has shown it.
	/// </summary>
	public bool isLastQuestDataExist;
	public int lastQuestCompletePercent;
	public int lastQuestGainedClanPoints;

	private DateTime bonusEndTime = DateTime.Now;
	private DateTime giftBattlesRestoreTime = DateTime.Now;

	public Clan SetInfo(IDictionary data)
	{
		id = Catalogs.GetIntField(data, "clan_id", id);
		name = Catalogs.GetStringField(data, "name", name);
		description = Catalogs.GetStringField(data, "description", description);
		country = Catalogs.GetStringField(data, "country", country);
		if (data.Contains("flag"))
		{
			flag = new ClanFlagData((IDictionary)data["flag"]);
		}
		league = (ClanCatalog.ClanLeagueType)Catalogs.GetIntField(data, "league", (int)league);
		rank = Catalogs.GetIntField(data, "rank", rank);
		gloryPoints = Catalogs.GetIntField(data, "clan_points", gloryPoints);
		attackBonus = Catalogs.GetIntField(data, "attack_bonus", attackBonus);
		defenceBonus = Catalogs.GetIntField(data, "defence_bonus", defenceBonus);
		battlesBonus = Catalogs.GetIntField(data, "battles_bonus", battlesBonus);
		bonus = (ClanCatalog.ClanActiveBonusType)Catalogs.GetIntField(data, "bonus_type", (int)bonus);
		// Times come as seconds left, counted from now.
		if (data.Contains("bonus_time_left"))
		{
			bonusEndTime = DateTime.Now.AddSeconds(Catalogs.GetIntField(data, "bonus_time_left", 0));
		}
		if (data.Contains("gift_battles_restore_time_left"))
		{
			giftBattlesRestoreTime = DateTime.Now.AddSeconds(Catalogs.GetIntField(data, "gift_battles_restore_time_left", 0));
		}
		leaderId = Catalogs.GetIntField(data, "leader_id", leaderId);
		if (data.Contains("members"))
		{
			members = new List<ClanMember>();
			IList membersData = (IList)data["members"];
			for (int i = 0; i < membersData.Count; i++)
			{
				members.Add(new ClanMember((IDictionary)membersData[i]));
			}
		}
		if (data.Contains("last_quest"))
		{
			IDictionary quest = (IDictionary)data["last_quest"];
			isLastQuestDataExist = true;
			lastQuestCompletePercent = Catalogs.GetIntField(quest, "complete_percent", 0);
			lastQuestGainedClanPoints = Catalogs.GetIntField(quest, "clan_points", 0);
		}
		return this;
	}

	/// <summary>
	/// Null while the leader is not among the listed members.
	/// </summary>
	public ClanMember ClanLeader
	{
		get { return members.Find(member => member.userId == leaderId); }
	}

	/// <summary>
	/// Time left of the running bonus as "hh:mm:ss".
	/// </summary>
	public string TimeToBonusEnd
	{
		get { return TimeLeft(bonusEndTime); }
	}

	/// <summary>
	/// Time left until the lives to give are restored, as "hh:mm:ss".
	/// </summary>
	public string TimeToRestoreGiftBattles
	{
		get { return TimeLeft(giftBattlesRestoreTime); }
	}

	/// <summary>
	/// A time already passed shows as "00:00:00".
	/// </summary>
	private static string TimeLeft(DateTime time)
	{
		int seconds = Math.Max(0, (int)(time - DateTime.Now).TotalSeconds);
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}
}
