using System.Collections;

/// <summary>
/// Another player's profile as the server sends it (the same keys as the player's own info): the
/// flag, the scores, the map progress and the achievements.
/// </summary>
public class PlayerAdvance
{
	public int server_id;
	public string name;
	public int level;
	public bool is_male;
	public AvatarData avatarData;
	public int flagId;
	public int flagColor;
	public int clanId;
	public string clanName;
	public ClanFlagData clanFlagData;
	public int boardScore;
	/// <summary>
	/// Point id to {"win": n, "lose": n}.
	/// </summary>
	public IDictionary map_progress;
	public AchievementEntity[] achievement_list = new AchievementEntity[0];

	public PlayerAdvance(IDictionary data)
	{
		server_id = Catalogs.GetIntField(data, "id", -1);
		name = Catalogs.GetStringField(data, "name", string.Empty);
		level = Catalogs.GetIntField(data, "title_id", 1);
		is_male = Catalogs.GetIntField(data, "is_male", 1) == 1;
		avatarData = data.Contains("avatar_data") ? new AvatarData((IDictionary)data["avatar_data"]) : new AvatarData();
		flagId = Catalogs.GetIntField(data, "flag_id", 0);
		flagColor = Catalogs.GetIntField(data, "flag_color", 0);
		clanId = Catalogs.GetIntField(data, "clan_id", -1);
		if (data.Contains("clan"))
		{
			Clan clan = new Clan().SetInfo((IDictionary)data["clan"]);
			clanName = clan.name;
			clanFlagData = clan.flag;
		}
		boardScore = Catalogs.GetIntField(data, "leaderboard_score", 0);
		map_progress = data.Contains("map_progress") ? (IDictionary)data["map_progress"] : new Hashtable();
		achievement_list = Achievements.FromProgress(data.Contains("achievements") ? (IList)data["achievements"] : new ArrayList());
	}
}
