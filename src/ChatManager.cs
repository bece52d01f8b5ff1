using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chat state kept on the client: the messages of each channel (common, clan, and one private
/// channel per partner), the private chat partners ("abonents") with their unread message counts,
/// saved as JSON in PlayerPrefs, the unread count of the clan channel, and the black list of
/// blocked players. Messages go to the server with send_chat_message; the server pushes the
/// others' messages with their "chat_channel".
/// </summary>
public class ChatManager
{
	public const string COMMON_CHANNEL = "common";
	public const string CLAN_CHANNEL = "clan";
	public const string PRIVATE_CHANNEL = "private";

	private const string ABONENTS_KEY = "chat_abonents";
	private const string SEND_MESSAGE = "send_chat_message";

	/// <summary>
	/// One message of a channel.
	/// </summary>
	public class Message
	{
		public string senderName;
		public string text;

		public Message(string _senderName, string _text)
		{
			senderName = _senderName;
			text = _text;
		}
	}

	/// <summary>
	/// Who a private channel is with.
	/// </summary>
	public class SenderData
	{
		public int serverId;
		public string name;

		public SenderData(PlayerAdvance advance)
		{
			serverId = advance.server_id;
			name = advance.name;
		}

		/// <summary>
		/// From a partner stored with AddAbonentAdvanceToJSON or met in a pushed message.
		/// </summary>
		public SenderData(int _serverId, IDictionary abonent)
		{
			serverId = _serverId;
			name = Catalogs.GetStringField(abonent, "name", string.Empty);
		}
	}

	/// <summary>
	/// The messages of each channel, oldest first, by ChannelKey.
	/// </summary>
	private static Dictionary<string, List<Message>> messages = new Dictionary<string, List<Message>>();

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
	/// Adds the player to the private chat partners, or refreshes the stored name; the unread count
	/// is kept.
	/// </summary>
	public static void AddAbonentAdvanceToJSON(PlayerAdvance advance)
	{
		IDictionary all = Abonents();
		string key = advance.server_id.ToString();
		IDictionary abonent = all.Contains(key) ? (IDictionary)all[key] : new Dictionary<string, object>();

		abonent["name"] = advance.name;
		if (!abonent.Contains("unread"))
		{
			abonent["unread"] = 0;
		}
		all[key] = abonent;

		PlayerPrefs.SetString(ABONENTS_KEY, MiniJSON_dortador.jsonEncode(all));
	}

	/// <summary>
	/// The messages of the channel, oldest first; partnerId names the private channel's partner.
	/// </summary>
	public static List<Message> Messages(string channel, int partnerId)
	{
		string key = ChannelKey(channel, partnerId);
		if (!messages.ContainsKey(key))
		{
			messages[key] = new List<Message>();
		}
		return messages[key];
	}

	/// <summary>
	/// Sends the text to the channel; once the server has answered, a sent message stands in the
	/// channel and onAnswer learns whether it was sent.
	/// </summary>
	public static void SendMessage(string channel, int partnerId, string text, int messageType, System.Action<bool> onAnswer)
	{
		ServerOperations.CallUniversallCommand(SEND_MESSAGE,
			new string[] { "channel", "receiver_id", "message", "message_type" },
			new string[] { channel, partnerId.ToString(), text, messageType.ToString() },
			delegate(string response)
			{
				bool isSent = Catalogs.GetStringField(MiniJSON_dortador.jsonDecode(response) as IDictionary, "result", "Failed") == "Success";
				if (isSent)
				{
					Messages(channel, partnerId).Add(new Message(PlayerData.preferences.playerName, text));
				}
				onAnswer(isSent);
			});
	}

	/// <summary>
	/// A message the server pushed: it joins its channel, unless its sender is blocked; a clan or
	/// private channel that is not on the screen counts it as unread.
	/// </summary>
	public static void OnMessageReceived(IDictionary data)
	{
		string channel = Catalogs.GetStringField(data, "chat_channel", COMMON_CHANNEL);
		int senderId = Catalogs.GetIntField(data, "sender_id", -1);
		if (IsUserInBlackList(senderId))
		{
			return;
		}
		string senderName = Catalogs.GetStringField(data, "sender_name", string.Empty);
		Messages(channel, senderId).Add(new Message(senderName, Catalogs.GetStringField(data, "message", string.Empty)));
		if (ChatLayer.IsChannelShown(channel, senderId))
		{
			ChatLayer.instance.UpdateMessages();
			return;
		}
		if (channel == CLAN_CHANNEL)
		{
			clanInflow++;
		}
		else if (channel == PRIVATE_CHANNEL)
		{
			IDictionary all = Abonents();
			IDictionary abonent = all.Contains(senderId.ToString()) ? (IDictionary)all[senderId.ToString()] : new Dictionary<string, object>();
			abonent["name"] = senderName;
			abonent["unread"] = Catalogs.GetIntField(abonent, "unread", 0) + 1;
			all[senderId.ToString()] = abonent;
			PlayerPrefs.SetString(ABONENTS_KEY, MiniJSON_dortador.jsonEncode(all));
		}
		NavigationLayer.UpdateUIContent();
	}

	/// <summary>
	/// The channel is on the screen: its messages are read.
	/// </summary>
	public static void MarkChannelRead(string channel, int partnerId)
	{
		if (channel == CLAN_CHANNEL)
		{
			clanInflow = 0;
		}
		else if (channel == PRIVATE_CHANNEL)
		{
			IDictionary all = Abonents();
			if (all.Contains(partnerId.ToString()))
			{
				((IDictionary)all[partnerId.ToString()])["unread"] = 0;
				PlayerPrefs.SetString(ABONENTS_KEY, MiniJSON_dortador.jsonEncode(all));
			}
		}
		NavigationLayer.UpdateUIContent();
	}

	/// <summary>
	/// The private partner to show: one with unread messages, else the first stored; null when
	/// there is none.
	/// </summary>
	public static SenderData PrivateAbonent()
	{
		SenderData first = null;
		foreach (DictionaryEntry entry in Abonents())
		{
			SenderData sender = new SenderData(int.Parse((string)entry.Key), (IDictionary)entry.Value);
			if (Catalogs.GetIntField((IDictionary)entry.Value, "unread", 0) > 0)
			{
				return sender;
			}
			if (first == null)
			{
				first = sender;
			}
		}
		return first;
	}

	private static string ChannelKey(string channel, int partnerId)
	{
		return channel == PRIVATE_CHANNEL ? channel + "_" + partnerId : channel;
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
