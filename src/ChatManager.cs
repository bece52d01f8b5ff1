using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chat state kept on the client: the private chat partners ("abonents") with their unread
/// message counts, saved as JSON in PlayerPrefs, the unread count of the clan channel, and the
/// black list of blocked players.
/// </summary>
public class ChatManager
{
	private const string ABONENTS_KEY = "chat_abonents";

	/// <summary>
	/// Who a private channel is with.
	/// </summary>
	public class SenderData
	{
		public int serverId;
		public string name;
		public int level;
		public AvatarData avatarData;

		public SenderData(PlayerAdvance advance)
		{
			serverId = advance.server_id;
			name = advance.name;
			level = advance.level;
			avatarData = advance.avatarData;
		}
	}

	/// <summary>
	/// Unread messages in the clan channel.
	/// </summary>
	public static int clanInflow = 0;

	/// <summary>
	/// On phones the on-screen keyboard covers the lower half, so the input and the newest messages
	/// go on top.
	/// </summary>
	public static bool IsLastMessagesOnTop()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	/// <summary>
	/// Private channels with unread messages.
	/// </summary>
	public static int InflowPrivateChannelsCount()
	{
		int count = 0;
		foreach (DictionaryEntry entry in Abonents())
		{
			if (Catalogs.GetIntField((IDictionary)entry.Value, "unread", 0) > 0)
			{
				count++;
			}
		}
		return count;
	}

	public static int InflowClanChannelCount()
	{
		return (clanInflow > 0) ? 1 : 0;
	}

	public static bool IsUserInBlackList(int serverId)
	{
		return GamePreferences.gamePreferences.blackList.Contains(serverId);
	}

	public static void BlockUser(int serverId, bool isBlock)
	{
		List<int> blackList = GamePreferences.gamePreferences.blackList;
		if (isBlock && !blackList.Contains(serverId))
		{
			blackList.Add(serverId);
		}
		else if (!isBlock)
		{
			blackList.Remove(serverId);
		}
		GamePreferences.SavePreferences();
	}

	/// <summary>
	/// Adds the player to the private chat partners, or refreshes the stored name, title and
	/// avatar; the unread count is kept.
	/// </summary>
	public static void AddAbonentAdvanceToJSON(PlayerAdvance advance)
	{
		IDictionary all = Abonents();
		string key = advance.server_id.ToString();
		IDictionary abonent = all.Contains(key) ? (IDictionary)all[key] : new Dictionary<string, object>();

		Dictionary<string, object> avatar = new Dictionary<string, object>();
		avatar["type"] = (int)advance.avatarData.type;
		avatar["id"] = advance.avatarData.id;
		avatar["color"] = advance.avatarData.colorId;

		abonent["name"] = advance.name;
		abonent["level"] = advance.level;
		abonent["avatar_data"] = avatar;
		if (!abonent.Contains("unread"))
		{
			abonent["unread"] = 0;
		}
		all[key] = abonent;

		PlayerPrefs.SetString(ABONENTS_KEY, MiniJSON_dortador.jsonEncode(all));
	}

	/// <summary>
	/// Read from PlayerPrefs each time, so numbers are always the doubles the JSON reader gives.
	/// </summary>
	private static IDictionary Abonents()
	{
		IDictionary abonents = MiniJSON_dortador.jsonDecode(PlayerPrefs.GetString(ABONENTS_KEY, "{}")) as IDictionary;
		if (abonents == null)
		{
			abonents = new Dictionary<string, object>();
		}
		return abonents;
	}
}
