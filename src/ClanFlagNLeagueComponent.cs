using UnityEngine;

/// <summary>
/// A clan's flag with its league badge, and laurels for the first three places of a board.
/// </summary>
public class ClanFlagNLeagueComponent : MonoBehaviour
{
	public ClanFlagComponent flag;
	public ClanLeagueComponent league;
	public ImageLoader laurels;

	public void SetFlagData(ClanFlagData flagData)
	{
		flag.flagData = flagData;
		flag.UpdateImages();
	}

	public void SetLeagueNRank(int clanLeague, int clanRank)
	{
		league.clanLeague = clanLeague;
		league.clanRank = clanRank;
		league.UpdateImages();
	}

	/// <summary>
	/// position counts from 0; places 0 to 2 get laurels.
	/// </summary>
	public void SetLeaderboardPosition(int position)
	{
		bool isPrizePlace = position >= 0 && position < 3;
		laurels.gameObject.SetActive(isPrizePlace);
		if (isPrizePlace)
		{
			laurels.imageName = "laurels_" + position;
			laurels.ShowImage();
		}
	}
}
