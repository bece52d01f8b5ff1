using UnityEngine;

/// <summary>
/// A clan's league badge with one star per rank point in the league.
/// </summary>
public class ClanLeagueComponent : MonoBehaviour
{
	public int clanLeague;
	public int clanRank;
	public ImageLoader leagueImage;
	public GameObject[] rankStars;

	public void UpdateImages()
	{
		leagueImage.imageName = "clan_league_" + clanLeague;
		leagueImage.ShowImage(delegate
		{
			leagueImage.SetImageSize(1f);
		});
		for (int i = 0; i < rankStars.Length; i++)
		{
			rankStars[i].SetActive(i < clanRank);
		}
	}
}
