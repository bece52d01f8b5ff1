using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A clan's card: name, flag, league, points, country and description. The leader of the clan can
/// open its settings from here.
/// </summary>
public class ClanLayer : BaseLayer
{
	public Text clanNameText;

	public Text clanPointsText;

	public Text clanCountryText;

	public Text clanDescriptionText;

	public ClanFlagComponent clanFlag;

	public ClanLeagueComponent leagueComponent;

	public GameObject settingsButton;

	private Clan clan;

	public void SetClan(Clan _clan)
	{
		clan = _clan;
		clanNameText.text = clan.name;
		clanPointsText.text = clan.gloryPoints.ToString();
		clanCountryText.text = clan.country;
		clanDescriptionText.text = clan.description;
		clanFlag.flagData = clan.flag;
		clanFlag.UpdateImages();
		leagueComponent.clanLeague = (int)clan.league;
		leagueComponent.clanRank = clan.rank;
		leagueComponent.UpdateImages();
		settingsButton.SetActive(IsPlayerLeader(clan));
	}

	public void OnSettingsButtonClick()
	{
		Show<ClanSettingsLayer>().ChangeClanSettings(clan);
	}

	/// <summary>
	/// Whether the local player leads this clan.
	/// </summary>
	public static bool IsPlayerLeader(Clan clan)
	{
		ClanMember leader = clan.ClanLeader;
		return clan.id == PlayerData.preferences.clanId && leader != null && leader.userId == ConnectionManager.ClientToken;
	}
}
