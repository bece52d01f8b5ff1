using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's friends list: friends in the game as the server gives them, joined with the
/// friends on every signed-in social network. Social friends who do not play get an entry of their
/// own, so they can be invited.
/// </summary>
public class FriendsManager
{
	/// <summary>
	/// How the player and a friend are linked in the game. The number is what the server sends as
	/// "link_type".
	/// </summary>
	public enum FriendLinkType
	{
		/// <summary>
		/// No friendship in the game: linked through a social network only.
		/// </summary>
		None,
		/// <summary>
		/// The friend asked to be friends and the player has not answered yet.
		/// </summary>
		NotAnswered,
		Accepted,
		Declined
	}

	/// <summary>
	/// A friend's game status, the server's AvailabilityStatus number.
	/// </summary>
	public static class FriendStatus
	{
		public const int Offline = (int)AvailabilityStatus.Offline;
	}

	/// <summary>
	/// One friend as the server describes it. A social id is empty when the friend has no account
	/// on that network.
	/// </summary>
	public class FriendsStatusInfo
	{
		public int serverId;
		public string locale;
		public int status;
		public AvatarData avatarData;
		public string name;
		public int winCount;
		public int loseCount;
		public int flagId;
		public int flagColor;
		public string extendedSkin;
		public int level;
		public string fbId;
		public string okId;
		public string vkId;
		public string gpId;
		public string msId;
		public string gamecenter_id;
		public FriendLinkType linkType;

		public FriendsStatusInfo(IDictionary data)
		{
			serverId = Catalogs.GetIntField(data, "id", -1);
			locale = Catalogs.GetStringField(data, "locale", "en");
			status = Catalogs.GetIntField(data, "status", FriendStatus.Offline);
			avatarData = new AvatarData(data["avatar_data"] as IDictionary);
			name = Catalogs.GetStringField(data, "name", string.Empty);
			winCount = Catalogs.GetIntField(data, "win_count", 0);
			loseCount = Catalogs.GetIntField(data, "lose_count", 0);
			flagId = Catalogs.GetIntField(data, "flag_id", 0);
			flagColor = Catalogs.GetIntField(data, "flag_color", 0);
			extendedSkin = Catalogs.GetStringField(data, "extended_skin", string.Empty);
			level = Catalogs.GetIntField(data, "level", 1);
			fbId = Catalogs.GetStringField(data, "fb_id", string.Empty);
			okId = Catalogs.GetStringField(data, "ok_id", string.Empty);
			vkId = Catalogs.GetStringField(data, "vk_id", string.Empty);
			gpId = Catalogs.GetStringField(data, "gp_id", string.Empty);
			msId = Catalogs.GetStringField(data, "ms_id", string.Empty);
			gamecenter_id = Catalogs.GetStringField(data, "gc_id", string.Empty);
			linkType = (FriendLinkType)Catalogs.GetIntField(data, "link_type", (int)FriendLinkType.None);
		}
	}

	public static List<FriendData> friendsData = new List<FriendData>();

	/// <summary>
	/// Social names already invited for a reward in this run.
	/// </summary>
	public static List<string> requestedFriendsNames = new List<string>();

	/// <summary>
	/// Sends the server the friends of every signed-in network and builds the list from its answer,
	/// which holds the game friends and those social friends who play. callBack runs after the
	/// answer, whatever it was.
	/// </summary>
	public static void GetInitialFriendData(Action callBack)
	{
		List<string> socialIds = new List<string>();
		List<string> socialTypes = new List<string>();
		foreach (SocialData social in SignedInSocialFriends())
		{
			socialIds.Add(social.socialId);
			socialTypes.Add(FriendData.SocialCodeByNet(social.net));
		}

		ServerOperations.GetUIDsForSocial(socialIds.ToArray(), socialTypes.ToArray(), (string response) =>
		{
			IDictionary data = MiniJSON_dortador.jsonDecode(response) as IDictionary;
			if (data != null && data.Contains("friends_data"))
			{
				OnFriendsChange(data);
			}
			if (callBack != null)
			{
				callBack();
			}
		});
	}

	/// <summary>
	/// Rebuilds the list from "friends_data" of a server answer. An entry that was already listed
	/// keeps its invite and notification state.
	/// </summary>
	public static void OnFriendsChange(IDictionary data)
	{
		List<FriendData> oldFriends = friendsData;
		List<FriendData> newFriends = new List<FriendData>();

		IList friendsList = (IList)data["friends_data"];
		for (int i = 0; i < friendsList.Count; i++)
		{
			FriendsStatusInfo info = new FriendsStatusInfo((IDictionary)friendsList[i]);
			FriendData friend = new FriendData(info);
			friend.linkType = info.linkType;
			newFriends.Add(friend);
		}

		// Social friends the server did not list do not play: they are kept for invites.
		foreach (SocialData social in SignedInSocialFriends())
		{
			FriendData friend = new FriendData(social);
			if (newFriends.Find(item => item.IsSame(friend)) == null)
			{
				newFriends.Add(friend);
			}
		}

		// The invite and notification state lives in the old entries. A friend without a server
		// account has nothing new from the server, so its old entry (and invite timer) stays.
		for (int i = 0; i < newFriends.Count; i++)
		{
			FriendData old = oldFriends.Find(item => item.IsSame(newFriends[i]));
			if (old == null)
			{
				continue;
			}
			if (newFriends[i].isHaveServerAccount)
			{
				CopyState(old, newFriends[i]);
			}
			else
			{
				newFriends[i] = old;
			}
		}

		friendsData = newFriends;
		UpdateUIContents();
	}

	/// <summary>
	/// Drops what came from the network with this code ("fb", "ok", "vk", "gp", "gc", "ms"):
	/// friends known only there leave the list, the others lose that profile.
	/// </summary>
	public static void ProcessSocialLogout(string socialCode)
	{
		foreach (SocialNet net in Enum.GetValues(typeof(SocialNet)))
		{
			if (FriendData.SocialCodeByNet(net) != socialCode)
			{
				continue;
			}
			friendsData.RemoveAll(item => !item.isHaveServerAccount && item.social_datas.ContainsKey(net) && item.social_datas.Count == 1);
			for (int i = 0; i < friendsData.Count; i++)
			{
				friendsData[i].social_datas.Remove(net);
			}
		}
		UpdateUIContents();
	}

	/// <summary>
	/// Redraws the friends list and its rows on screen and the badges that count friend requests.
	/// </summary>
	public static void UpdateUIContents()
	{
		FriendsLayer.UpdateUIContent();
		FriendScrollElement[] rows = UnityEngine.Object.FindObjectsOfType<FriendScrollElement>();
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i].UpdateContent();
		}
		NavigationLayer.UpdateUIContent();
		MultiplayerLayer.UpdateUIContent();
	}

	/// <summary>
	/// Friend requests from other players that wait for an answer.
	/// </summary>
	public static int IncomingFriendsRequestCount()
	{
		int count = 0;
		for (int i = 0; i < friendsData.Count; i++)
		{
			if (friendsData[i].isHaveServerAccount && friendsData[i].linkType == FriendLinkType.NotAnswered)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// A friend in the game: the friendship was accepted on the server.
	/// </summary>
	public static bool isServerFriend(int serverId)
	{
		return friendsData.Exists(item => item.serverId == serverId && item.linkType == FriendLinkType.Accepted);
	}

	/// <summary>
	/// A player who is a friend on a signed-in social network.
	/// </summary>
	public static bool isServerFriendWithSocial(int serverId)
	{
		return friendsData.Exists(item => item.serverId == serverId && item.isSocialFriend);
	}

	/// <summary>
	/// Asks the server to add the player as a friend; finishAction gets the text to show.
	/// </summary>
	public static void AddNewFriend(int serverId, Action<string> finishAction)
	{
		ServerOperations.CallUniversallCommand("add_friend", new string[] {"friend_id"}, new string[] {serverId.ToString()}, (string responseString) =>
		{
			IDictionary responseDict = MiniJSON_dortador.jsonDecode(responseString) as IDictionary;
			string resultString = Catalogs.GetStringField(responseDict, "result", "OperationFailed");
			string resultText = string.Empty;
			if (resultString == "FriendAdded")
			{
				resultText = Localizations.GetString(LocalizationEnum.firend_added);
				if (responseDict.Contains("friends_data"))
				{
					OnFriendsChange(responseDict);
				}
			}
			else if (resultString == "FriendInviteSended")
				resultText = Localizations.GetString(LocalizationEnum.FriendInviteSended);
			else if (resultString == "InviteAlreadyExist")
				resultText = Localizations.GetString(LocalizationEnum.invite_already_exist);
			else if (resultString == "AlreadyInFriends")
				resultText = Localizations.GetString(LocalizationEnum.invite_already_friend);

			finishAction(resultText);
		});
	}

	/// <summary>
	/// Asks the server to end the friendship; finishAction gets the text to show.
	/// </summary>
	public static void DeleteFriend(int serverId, Action<string> finishAction)
	{
		ServerOperations.CallUniversallCommand("delete_friend", new string[] {"friend_id"}, new string[] {serverId.ToString()}, (string responseString) =>
		{
			IDictionary responseDict = MiniJSON_dortador.jsonDecode(responseString) as IDictionary;
			string resultText = string.Empty;
			if (Catalogs.GetStringField(responseDict, "result", "OperationFailed") == "FriendDeleted")
			{
				resultText = Localizations.GetString(LocalizationEnum.FriendDeletedSuccess);
				if (responseDict.Contains("friends_data"))
				{
					OnFriendsChange(responseDict);
				}
			}

			finishAction(resultText);
		});
	}

	private static void CopyState(FriendData from, FriendData to)
	{
		to.notificationState = from.notificationState;
		to.isNotificationActive = from.isNotificationActive;
		to.isNeedRemoveNotification = from.isNeedRemoveNotification;
		to.sendedInviteType = from.sendedInviteType;
		to.isFirstSend = from.isFirstSend;
	}

	/// <summary>
	/// The friends of every network the player is signed in to.
	/// </summary>
	private static List<SocialData> SignedInSocialFriends()
	{
		List<SocialData> friends = new List<SocialData>();
		if (LoginManager.isFacebookLogined)
			friends.AddRange(FacebookData.userFriendsFacebookBaseInfo);
		if (LoginManager.isOKLogined)
			friends.AddRange(OKData.userFriendsOKBaseInfo);
		if (LoginManager.isVKLogined)
			friends.AddRange(VKData.friendsInfo);
		if (LoginManager.isGPLogined)
			friends.AddRange(GoogleAccountComponent.userFriendsGooglePlusBaseInfo);
		if (LoginManager.isGameCenterLogined)
			friends.AddRange(GameCenterComponent.friends_data);
		if (LoginManager.isXboxLogined && XboxLiveComponent.isXboxConnected())
			friends.AddRange(XboxLiveData.friends);
		return friends;
	}
}
