using System.Collections;

/// <summary>
/// One member of a clan as the server lists it.
/// </summary>
public class ClanMember
{
	public int userId;
	public string nickname;
	public int titleId;
	public AvatarData avatar;
	public int winCount;
	public int loseCount;
	/// <summary>
	/// Points the member brought to the clan.
	/// </summary>
	public int clanGlory;
	/// <summary>
	/// Places gained (positive) or lost (negative) in the clan's board since the last look.
	/// </summary>
	public int boardPositionChange;

	public ClanMember(IDictionary data)
	{
		userId = Catalogs.GetIntField(data, "user_id", -1);
		nickname = Catalogs.GetStringField(data, "nickname", string.Empty);
		titleId = Catalogs.GetIntField(data, "title_id", 1);
		avatar = new AvatarData(data["avatar_data"] as IDictionary);
		winCount = Catalogs.GetIntField(data, "win_count", 0);
		loseCount = Catalogs.GetIntField(data, "lose_count", 0);
		clanGlory = Catalogs.GetIntField(data, "clan_points", 0);
		boardPositionChange = Catalogs.GetIntField(data, "position_change", 0);
	}
}
