using System.Collections;

/// <summary>
/// A clan's profile with its members, or, for a player without a clan, the offer to create or find
/// one. Opened at the clan's quests, it shows the result of the last clan quest when there is one.
/// </summary>
public class ClanMenu : BaseMenu
{
	public enum MenuType
	{
		MainProfile,
		DailyQuest
	}

	/// <summary>
	/// The clan of the menu shown last; null for a player without a clan.
	/// </summary>
	public static Clan currentClan = null;

	private static MenuType next_type = MenuType.MainProfile;

	private Clan clan = currentClan;

	private MenuType menu_type = next_type;

	/// <summary>
	/// isGround opens it as the first menu, with no menu to go back to.
	/// </summary>
	public static void ShowClan(Clan clan, bool isGround)
	{
		Open(clan, MenuType.MainProfile, isGround);
	}

	/// <summary>
	/// Asks the server for the clan first; a negative id is no clan.
	/// </summary>
	public static void ShowClan(int clanId, MenuType menuType, bool isGround)
	{
		if (clanId < 0)
		{
			Open(null, menuType, isGround);
			return;
		}
		BaseLayer.Show<WaitAsyncOperationLayer>();
		ServerOperations.CallUniversallCommand("get_clan_info",
			new string[] { "clan_id", "members_info" },
			new string[] { clanId.ToString(), string.Empty },
			delegate(string response)
			{
				WaitAsyncOperationLayer.HideIfExist();
				// A failed request ("OperationFailed") is no clan data; the screen stays as it is.
				IDictionary jsonDictionary = MiniJSON_dortador.jsonDecode(response) as IDictionary;
				if (jsonDictionary != null)
				{
					Open(new Clan().SetInfo(jsonDictionary), menuType, isGround);
				}
			}
		);
	}

	private static void Open(Clan clan, MenuType menuType, bool isGround)
	{
		currentClan = clan;
		// The player's own clan, as the server gave it last, is also what the clans button opens.
		if (clan != null && clan.id == PlayerData.preferences.clanId)
		{
			PlayerData.preferences.clan = clan;
		}
		next_type = menuType;
		if (isGround)
		{
			ShowGround<ClanMenu>();
		}
		else
		{
			Show<ClanMenu>();
		}
	}

	protected override void OnShow()
	{
		currentClan = clan;
		if (clan == null)
		{
			BaseLayer.Show<NoClanLayer>();
		}
		else
		{
			BaseLayer.Show<ClanLayer>().SetClan(clan);
			BaseLayer.Show<ClanMembersLayer>().SetClan(clan);
		}
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		if (clan != null && menu_type == MenuType.DailyQuest)
		{
			ClanQuestResultDialogLayer.Show(null);
		}
	}
}
