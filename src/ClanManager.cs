using System;
using System.Collections;

/// <summary>
/// The player's own clan: its data from the server and asking clan mates for lives.
/// </summary>
public class ClanManager
{
	private static DateTime lastLifesRequestTime = DateTime.MinValue;

	/// <summary>
	/// Takes the player's clan from a server reply that describes it (as Clan.SetInfo reads it).
	/// </summary>
	public static void SetPlayerClanData(IDictionary data)
	{
		PlayerData.preferences.clan = new Clan().SetInfo(data);
	}

	/// <summary>
	/// A clan member may ask for lives once every ClanCatalog.lifeRequestDelay seconds.
	/// </summary>
	public static bool CanMakeLifesRequest()
	{
		return PlayerData.preferences.clan != null && (DateTime.Now - lastLifesRequestTime).TotalSeconds >= ClanCatalog.lifeRequestDelay;
	}

	/// <summary>
	/// Asks the clan mates for lives. callBack, if any, runs once the server has answered.
	/// </summary>
	public static void ProcessAskLifes(Action callBack)
	{
		if (!CanMakeLifesRequest())
		{
			return;
		}
		// The delay starts with the request, so a second tap does not send it again.
		lastLifesRequestTime = DateTime.Now;
		ServerOperations.CallUniversallCommand("ask_clan_lives", new string[] {"clan_id"}, new string[] {PlayerData.preferences.clanId.ToString()}, (string response) =>
		{
			ChatClanLifesInfoComponent.need_update_view = true;
			if (callBack != null)
			{
				callBack();
			}
		});
	}
}
