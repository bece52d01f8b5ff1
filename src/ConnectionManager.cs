using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The link to the game server. Api calls (CallServerApi) need no session; requests (SendRequest)
/// go over the session that Connect opens, and the messages the server pushes over it go to the
/// game's listeners. Every answer comes on a later frame, as from the network.
/// </summary>
public class ConnectionManager
{
	/// <summary>
	/// One named value of a request.
	/// </summary>
	public class Parameter
	{
		public string name;
		public string value;

		public Parameter(string name, string value)
		{
			this.name = name;
			this.value = value;
		}
	}

	/// <summary>
	/// How the player signed in; Logout when not signed in, InProcess while signing in. Saved by name
	/// in the preferences.
	/// </summary>
	public enum LoginType
	{
		Logout,
		InProcess,
		ByDeviceId,
		ByFacebook,
		ByVK,
		ByOK,
		ByGooglePlay,
		ByGameCenter,
		ByXboxLive,
		ByTele2GC
	}

	/// <summary>
	/// The server's answer: its message, and false when the request failed.
	/// </summary>
	public delegate void RequestReceiver(string message, bool success);

	/// <summary>
	/// The answer to Connect: the server's login data (with "error" when it refused), and whether a
	/// session is open.
	/// </summary>
	public delegate void ConnectReceiver(IDictionary loginData, bool isConnected);

	public const string LOGIN = "login";
	public const string LOGOUT = "logout";

	/// <summary>
	/// The player's id on the server while a session is open, else -1.
	/// </summary>
	public static int ClientToken
	{
		get { return clientToken; }
	}

	private static int clientToken = -1;

	/// <summary>
	/// Opens a session for the account that this login type and id (with its token or signature)
	/// name.
	/// </summary>
	public static void Connect(LoginType loginType, string loginId, string token, ConnectReceiver receiver)
	{
		string[] keys = new string[] { "login_type", "login_id", "token", "client_version", "connection_id" };
		string[] values = new string[] { loginType.ToString(), loginId, token, MainInterface.clientVersion.ToString(),
			GamePreferences.gamePreferences.client_connection_id.ToString() };
		CallServerApi(LOGIN, keys, values, (string message, bool success) =>
		{
			IDictionary loginData = success ? MiniJSON_dortador.jsonDecode(message) as IDictionary : null;
			if (loginData == null || !loginData.Contains("client_token"))
			{
				receiver(loginData ?? new Hashtable(), false);
				return;
			}
			clientToken = (int)(double)loginData["client_token"];
			GameServer.onPush = OnServerMessage;
			receiver(loginData, true);
		});
	}

	public static void SendRequest(string command, Parameter[] parameters, RequestReceiver receiver)
	{
		Send(command, parameters, receiver, false);
	}

	/// <summary>
	/// A request of the debug tools; the server marks it as an admin command.
	/// </summary>
	public static void SendAdminRequest(string command, Parameter[] parameters, RequestReceiver receiver)
	{
		Send(command, parameters, receiver, true);
	}

	public static void CallServerApi(string method, string[] keys, string[] values, RequestReceiver receiver)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		for (int i = 0; i < keys.Length; i++)
		{
			parameters[keys[i]] = values[i];
		}
		GameServer.Request(method, parameters, (string message, bool success) =>
		{
			if (receiver != null)
			{
				receiver(message, success);
			}
		});
	}

	/// <summary>
	/// Closes the session; onLogout gets the server's answer.
	/// </summary>
	public static void Logout(ServerResponseDelegate onLogout)
	{
		SendRequest(LOGOUT, null, (string message, bool success) =>
		{
			if (onLogout != null)
			{
				onLogout(message);
			}
		});
		clientToken = -1;
		GameServer.onPush = null;
	}

	private static void Send(string command, Parameter[] parameters, RequestReceiver receiver, bool isAdmin)
	{
		if (clientToken < 0)
		{
			if (receiver != null)
			{
				receiver("WrongConnection", false);
			}
			return;
		}
		Dictionary<string, string> values = new Dictionary<string, string>();
		if (parameters != null)
		{
			foreach (Parameter parameter in parameters)
			{
				values[parameter.name] = parameter.value;
			}
		}
		if (isAdmin)
		{
			values["admin"] = "1";
		}
		GameServer.Request(command, values, (string message, bool success) =>
		{
			if (receiver != null)
			{
				receiver(message, success);
			}
		});
	}

	/// <summary>
	/// A message the server pushed: each listener gets the messages of its shape.
	/// </summary>
	private static void OnServerMessage(IDictionary message)
	{
		if (message.Contains("command_parameters"))
		{
			GameActivity.MessageListener(message);
		}
		else if (message.Contains("battle_command_type"))
		{
			BattleManager.MessageListener(message);
		}
		else if (message.Contains("points_data"))
		{
			MapInfo.OnUpdateMapPointsFromServerReceived(message);
		}
		else if (message.Contains("quests"))
		{
			// The daily quest (the answer to update_daily_quest and get_daily_award), with the money
			// when an award was given.
			PlayerData.preferences.ParseGoldAndCrystals(message);
			DailyQuestMenu.ParseQuestData(message);
		}
		else if (message.Contains("achievements"))
		{
			Achievements.ParseProgress(Achievements.achievement_list, (IList)message["achievements"], true);
		}
		else if (message.Contains("chat_channel"))
		{
			ChatManager.OnMessageReceived(message);
		}
		else
		{
			// Invitations (with the inviting player's opponent_id), game starts and turns go on as
			// the JSON text their listeners read; the game sets only the invitation listener.
			ServerResponseDelegate listener = null;
			if (message.Contains("opponent_id"))
			{
				listener = ServerOperations.invitationListener;
			}
			else if ((message["message_type"] as string) == "game_start")
			{
				listener = ServerOperations.gameStartListener;
			}
			else if ((message["message_type"] as string) == "turn")
			{
				listener = ServerOperations.turnListener;
			}
			if (listener != null)
			{
				listener(MiniJSON_dortador.jsonEncode(message));
			}
			else
			{
				Debug.Log("No listener for the server message " + MiniJSON_dortador.jsonEncode(message));
			}
		}
	}
}
