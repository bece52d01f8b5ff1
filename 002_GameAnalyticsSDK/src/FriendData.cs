/*
 * Represents one friend entry, built either from server status info or from a single
 * social-network entry, and drives invites, friend requests and battle notifications for that
 * friend. Each network id is stored under a two-letter code and matched against that network's
 * loaded friend list, which yields both the isHave and the isFriends flags. A battle invite goes
 * to the server first, and if the friend is offline it falls through a chain of Facebook,
 * platform, push, VK and OK requests. Every successful send goes through OnInviteSendedSuccess,
 * which starts the resend delay that isInviteSendingDelay and GetRowMode read. Notification state
 * is shared with a static counter that ReceiveNotification raises and ResetShortNotification
 * lowers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class  FriendData
{
	/// <summary>
	/// Resend delay in seconds for entries without a server id, compared against Unity's Time.time
	/// in isInviteSendingDelay.
	/// </summary>
	private const float sendRequestDelay = 60;
	/// <summary>
	/// Delay passed to Timer.Add before an offline or timed-out battle notification is cleared.
	/// </summary>
	private const float shortNotificationDelay = 10;
	/// <summary>
	/// Static, so it is one count shared by every FriendData: ReceiveNotification raises it and
	/// ResetShortNotification lowers it.
	/// </summary>
	public static int receivedNotifications = 0;
	/// <summary>
	/// -1 means no server account; isHaveServerAccount additionally requires a value above zero.
	/// </summary>
	public int serverId = -1;
	public string locale = "en";
	public int gameStatus = 0;
	public AvatarData avatarData;
	public Dictionary<SocialNet, SocialData>	social_datas = new Dictionary<SocialNet, SocialData> ();
	/// <summary>
	/// Keys are the codes returned by SocialCodeByNet ("fb", "ok", "vk", "gp", "gc", "ms"), and
	/// each key is added together with its matching isHave flag, which is why other methods index
	/// this dictionary after checking only the flag.
	/// </summary>
	public Dictionary<string, string> socialIds = new Dictionary<string, string> ();
	public int winCount;
	public int defeatCount;
	public int flagId;
	public int flagColor;
	public int isMale;
	public int level;
	public string gameNickname;
	public string extendedSkinData;
	public bool 
		isPhotoLoadError = false,
		isHaveFacebook,
		isHaveOK,
		isHaveVK,
		isHaveGP,
		isHaveXbox,
		isHaveGameCenter,
		isFriendsFacebook,
		isFriendsOK,
		isFriendsVK,
		isFriendsGP,
		isFriendsXbox,
		isFriendsGameCenter;
	
	public FriendsManager.FriendLinkType linkType;
	/// <summary>
	/// NotReceived means no active notification, and GetRowMode then chooses an invite row.
	/// </summary>
	public NotificationStatus notificationState = NotificationStatus.NotReceived;
	public bool isNotificationActive = false;
	public bool isNeedRemoveNotification = false;
	/// <summary>
	/// Records the channel of the last successful invite, and SendPush reads it to decide whether
	/// to overwrite it with InviteOverServer.
	/// </summary>
	public InviteType sendedInviteType = InviteType.InviteOverServer;

	/// <summary>
	/// Starting at -60 makes the local delay inactive at launch: with Time.time 0, -60 + 60 = 0 is
	/// not greater than 0.
	/// </summary>
	private float invitationLastTime = -60;

	/// <summary>
	/// Returned by GetRowMode to choose how a friend row is shown.
	/// </summary>
	public enum RowMode
	{
		NotSetted,
		SocialInvite,
		GameInvite,
		NotificationConfirm,
		NewGameFriendRequest
	}

	public enum InviteType
	{
		InviteOverServer,
		InviteOverServerButBusy,
		InviteOverFacebook,
		InviteOverOk,
		InviteOverVk,
		InviteOverGP,
		InviteOverXbox,
		InviteOverGameCenter,
		InviteOverServerBusy
	}
	
	public enum NotificationStatus
	{
		NotReceived,
		BattleInvite,
		AnotherPlayerOffline,
		AnotherPlayerBusy
	};

	/// <summary>
	/// Copies the server-side fields, then for each network id longer than one character records
	/// the id, sets isHave, and searches that network's loaded friend list. The first matching
	/// entry sets isFriends and is stored in social_datas, and the loop breaks so only one entry
	/// per network is ever added.
	/// </summary>
	public FriendData(FriendsManager.FriendsStatusInfo friend_info)
	{
		serverId = friend_info.serverId;
		locale = friend_info.locale;
		gameStatus = friend_info.status;
		avatarData = friend_info.avatarData;
		gameNickname = friend_info.name;
		winCount = friend_info.winCount;
		defeatCount = friend_info.loseCount;
		flagId = friend_info.flagId;
		flagColor = friend_info.flagColor;
		extendedSkinData = friend_info.extendedSkin;

		level = friend_info.level;

		// An id of length 0 or 1 is treated as absent, so neither the id nor the flags are set.
		if (friend_info.fbId.Length > 1)
		{
			socialIds.Add ("fb", friend_info.fbId);
			isHaveFacebook = true;
			for (int i=0; i<FacebookData.userFriendsFacebookBaseInfo.Count; i++)
			{
				var item = FacebookData.userFriendsFacebookBaseInfo[i];
				if (item.socialId == socialIds["fb"])
				{
					isFriendsFacebook = true;
					social_datas.Add(SocialNet.Facebook, item);
					break;
				}
			}
		}
		
		if (friend_info.okId.Length > 1)
		{
			socialIds.Add ("ok", friend_info.okId);
			isHaveOK = true;
			for (int i=0; i<OKData.userFriendsOKBaseInfo.Count; i++)
			{
				var item = OKData.userFriendsOKBaseInfo[i];
				if (item.socialId == socialIds["ok"])
				{
					isFriendsOK = true;
					social_datas.Add(SocialNet.Odnoklassniki, item);
					break;
				}
			}
		}
		
		if (friend_info.vkId.Length > 1)
		{
			socialIds.Add ("vk", friend_info.vkId);
			isHaveVK = true;
			for (int i=0; i<VKData.friendsInfo.Count; i++)
			{
				var item = VKData.friendsInfo[i];
				if (item.socialId == socialIds["vk"])
				{
					isFriendsVK = true;
					social_datas.Add(SocialNet.VK, item);
					break;
				}
			}
		}

		if (friend_info.gpId.Length > 1)
		{
			socialIds.Add ("gp", friend_info.gpId);
			isHaveGP = true;	
			for(int i = 0; i<GoogleAccountComponent.userFriendsGooglePlusBaseInfo.Count; i++)
			{
				var item = GoogleAccountComponent.userFriendsGooglePlusBaseInfo[i];
				if(item.socialId == socialIds["gp"])
				{
					isFriendsGP = true;
					social_datas.Add(SocialNet.GooglePlus,item);
					break;
				}
			}
		}

        if (friend_info.msId.Length > 1)
        {
            socialIds.Add("ms", friend_info.msId);
            isHaveXbox = true;

            for (int i = 0; i < XboxLiveData.friends.Count; i++)
            {
                if (XboxLiveData.friends[i].socialId == socialIds["ms"])
                {
                    isFriendsXbox = true;
                    social_datas.Add(SocialNet.XboxLive, XboxLiveData.friends[i]);
                    break;
                }
            }
        }

        if(friend_info.gamecenter_id.Length > 1)
        {
            socialIds.Add("gc", friend_info.gamecenter_id);
            isHaveGameCenter = true;

            foreach(var item in GameCenterComponent.friends_data)
            {
                if(item.socialId == socialIds["gc"])
                {
                    isFriendsGameCenter = true;
                    social_datas.Add(SocialNet.GameCenter, item);
                    break;
                }
            }
        }
	}

    /// <summary>
    /// Builds a social-only entry: serverId stays -1, so the entry has no server account and uses
    /// the local invite timer. Exactly one network's isHave and isFriends flags are set to true,
    /// and all the others are false.
    /// </summary>
    public FriendData(SocialData social_entry)
    {
        social_datas.Add(social_entry.net, social_entry);
        // The code comes from SocialCodeByNet, so the key matches the one the first constructor
        // would use for the same network.
        socialIds.Add(SocialCodeByNet(social_entry.net), social_entry.socialId);

        isHaveFacebook = social_entry.net == SocialNet.Facebook;
        isHaveOK = social_entry.net == SocialNet.Odnoklassniki;
        isHaveVK = social_entry.net == SocialNet.VK;
        isHaveGP = social_entry.net == SocialNet.GooglePlus;
        isHaveGameCenter = social_entry.net == SocialNet.GameCenter;
        isHaveXbox = social_entry.net == SocialNet.XboxLive;

        isFriendsFacebook = social_entry.net == SocialNet.Facebook;
        isFriendsOK = social_entry.net == SocialNet.Odnoklassniki;
        isFriendsVK = social_entry.net == SocialNet.VK;
        isFriendsGP = social_entry.net == SocialNet.GooglePlus;
        isFriendsGameCenter = social_entry.net == SocialNet.GameCenter;
        isFriendsXbox = social_entry.net == SocialNet.XboxLive;
    }

    /// <summary>
    /// Example: the default -1 and a serverId of 0 both give false.
    /// </summary>
    public bool isHaveServerAccount
	{
		get {
			return (serverId > 0);
		}
	}
	
	public bool isHaveSocial
	{
		get
        {
            return (isHaveFacebook || isHaveOK || isHaveVK || isHaveGP || isHaveGameCenter || isHaveXbox);
		}
	}
	
	public bool isSocialFriend
	{
		get {
            return (isFriendsFacebook || isFriendsOK || isFriendsVK || isFriendsGP || isFriendsGameCenter || isFriendsXbox);
		}
	}
	
	/// <summary>
	/// Prefers the name from GetActualSocial and falls back to gameNickname when there is no social
	/// data or none of this friend's networks is usable.
	/// </summary>
	public string displayName
	{
		get {
			string temp = string.Empty;
			if (social_datas.Count > 0 && GetActualSocial() != null)
			{
				// Collapses runs of spaces. Four spaces become two after the first Replace and one
				// after the second, while runs of five or more can still leave extra spaces.
				temp = GetActualSocial().userName.Replace ("   ", " ").Replace ("  ", " ");
			}
			else
			{
				temp = gameNickname;
			}
			return temp;
		}
	}

	/// <summary>
	/// Any network not listed, for example one added later to SocialNet, gets the fallback code
	/// "wtf".
	/// </summary>
	public static string SocialCodeByNet(SocialNet _net)
	{
		switch (_net) {
			case SocialNet.Facebook:
				return "fb";
			case SocialNet.Odnoklassniki:
				return "ok";
			case SocialNet.VK:
				return "vk";
			case SocialNet.MM:
				return "mm";
			case SocialNet.GooglePlus:
				return "gp";
			case SocialNet.GameCenter:
				return "gc";
			case SocialNet.XboxLive:
				return "ms";
		}
		return "wtf";
	}

	/// <summary>
	/// Returns the social entry for the network the player logged in with, if this friend has one.
	/// Otherwise it takes the first network the friend has and the player is logged into, in the
	/// order OK, VK, Google Plus, Game Center, Xbox and Facebook, and returns null when none
	/// qualifies.
	/// </summary>
	public SocialData GetActualSocial()
	{
		switch(GamePreferences.gamePreferences.loginTypeUsed)
		{
		case ConnectionManager.LoginType.ByOK:
			if (social_datas.ContainsKey(SocialNet.Odnoklassniki))
				return social_datas[SocialNet.Odnoklassniki];
			break;
		case ConnectionManager.LoginType.ByVK:
			if (social_datas.ContainsKey(SocialNet.VK))
				return social_datas[SocialNet.VK];
			break;
		case ConnectionManager.LoginType.ByGooglePlay:
			if (social_datas.ContainsKey(SocialNet.GooglePlus))
				return social_datas[SocialNet.GooglePlus];
			break;
		case ConnectionManager.LoginType.ByGameCenter:
			if (social_datas.ContainsKey(SocialNet.GameCenter))
				return social_datas[SocialNet.GameCenter];
			break;
        case ConnectionManager.LoginType.ByXboxLive:
            if (social_datas.ContainsKey(SocialNet.XboxLive))
                return social_datas[SocialNet.XboxLive];
            break;
		case ConnectionManager.LoginType.ByFacebook:
			if (social_datas.ContainsKey(SocialNet.Facebook))
				return social_datas[SocialNet.Facebook];
			break;
		}
		if (social_datas.ContainsKey(SocialNet.Odnoklassniki) && LoginManager.isOKLogined)
			return social_datas[SocialNet.Odnoklassniki];
		if (social_datas.ContainsKey(SocialNet.VK) && LoginManager.isVKLogined)
			return social_datas[SocialNet.VK];
		if (social_datas.ContainsKey(SocialNet.GooglePlus) && LoginManager.isGPLogined)
			return social_datas[SocialNet.GooglePlus];
		if (social_datas.ContainsKey(SocialNet.GameCenter) && LoginManager.isGameCenterLogined)
			return social_datas[SocialNet.GameCenter];
        // Xbox also requires an active connection, not only a logged-in state.
        if (social_datas.ContainsKey(SocialNet.XboxLive) && LoginManager.isXboxLogined && XboxLiveComponent.isXboxConnected())
            return social_datas[SocialNet.XboxLive];
        if (social_datas.ContainsKey(SocialNet.Facebook) && LoginManager.isFacebookLogined)
			return social_datas[SocialNet.Facebook];
		
		return null;
	}

	/// <summary>
	/// Entries with a server id ask InviteVault whether their last invite is still recent, while
	/// the rest use the local 60-second window. For example, a send at Time.time 100 blocks another
	/// until Time.time reaches 160.
	/// </summary>
	public bool isInviteSendingDelay
	{
		get {

			// This compares against -1 rather than using isHaveServerAccount, so a serverId of 0
			// also goes through InviteVault.
			if (serverId != -1)
			{
				return !InviteVault.IsLastInviteOld(serverId);
			}

			return ((invitationLastTime + sendRequestDelay) > Time.time);
		}
	}

	/// <summary>
	/// Clears the notification only when it is active and ConfirmNotification has marked it for
	/// removal, so each decrement of the shared counter follows an earlier increment.
	/// </summary>
	public void ResetShortNotification()
	{
		if (isNotificationActive)
		{
			if (isNeedRemoveNotification)
			{
				notificationState = NotificationStatus.NotReceived;
				isNotificationActive = false;
				isNeedRemoveNotification = false;
				receivedNotifications--;
			}
		}
	}

	/// <summary>
	/// Does nothing while the resend delay is running. Without lives or a health subscription it
	/// shows the no-battles dialog instead of contacting the server.
	/// </summary>
	public void ActionRequestToBattle()
	{
		if (!isInviteSendingDelay)
		{
			if (PlayerData.preferences.LivesCount > 0 || PlayerData.preferences.healthSubscription > 0)
			{
				ServerOperations.SendBattleInviteNotification (serverId.ToString (), delegate(string jsonString) {
					Debug.Log ("RequestToBattle: " + jsonString);
					// The response is split on '#', and only the first segment selects the branch.
					var modifiedResponse = jsonString.Split (new char[] { '#' });
					if (modifiedResponse [0] == "InviteSuccess") 
					{
						OnInviteSendedSuccess (InviteType.InviteOverServer);
					}
					else if (modifiedResponse [0] == "PlayerBusy") 
					{
						OnInviteSendedSuccess (InviteType.InviteOverServerButBusy);
					}
					else if (modifiedResponse [0] == "PlayerOffline") 
					{
						// An offline friend is reached through the social and push chain instead.
						StartSocialRequestSequence();
					} 
					// The UI refreshes after every response, including ones that match no branch.
					FriendsManager.UpdateUIContents ();
				});
			}
			else
			{
				NotEnoughBattlesDialogLayer.ShowDialog(null);
				ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.ShowNoLives, 6);
			}
		}
	}

	/// <summary>
	/// Runs the requests in a fixed chain: Facebook, then one platform network, then an optional
	/// push, then VK, then OK. Each step calls its callback whether or not it sent anything, so the
	/// chain always reaches the end. A push is sent when the platform step reports nothing sent, or
	/// when forse_send_push is true.
	/// </summary>
	public void StartSocialRequestSequence(bool forse_send_push = false)
	{
		SendRequestToFB(
            () => SendPlatformSocialRequest(
                (bool is_sended) => {

                    if (!is_sended || forse_send_push == true)
                    {
                        SendPush();
                    }

                    SendRequestToVK(() => SendRequestToOK(() => { }));
                }));
	}

	/// <summary>
	/// Requires both a Facebook id for this friend and a Facebook login for the player; otherwise
	/// it continues the chain at once.
	/// </summary>
	private void SendRequestToFB(System.Action callBack)
	{
        if(isHaveFacebook && LoginManager.isFacebookLogined)
        {
            string c = Localizations.GetString (Localizations.notApplicableTag);
            string s = socialIds["fb"];
                
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("info", "data");

            FacebookComponent.SendRequestToFriend(
                c, s, d, 
                (FacebookComponent.TransactionResult openingResult) => {
                    // Only a Succeeded result counts as an invite, but the chain continues either
                    // way.
                    if (openingResult == FacebookComponent.TransactionResult.Succeeded) {
                        OnInviteSendedSuccess(InviteType.InviteOverFacebook);
                    }
                    callBack();
                });
        }
        else
        {
            callBack();
        }
	}

	/// <summary>
	/// Tries at most one network, in the order Google Plus, Game Center and then Xbox, each gated
	/// on the player's login. Google Plus and Game Center report true even when their request
	/// failed, so no push follows them, while Xbox reports its real result. With none available the
	/// callback gets false.
	/// </summary>
	void SendPlatformSocialRequest(Action<bool> callBack)
	{
		if (isHaveGP && LoginManager.isGPLogined) 
		{
			GoogleAccountComponent.SendRequest(socialIds["gp"],delegate(GoogleAccountComponent.TransactionResult openingResult) {
             if (openingResult == GoogleAccountComponent.TransactionResult.Accepted) {
				 OnInviteSendedSuccess(InviteType.InviteOverGP);
			    }
                    callBack(true);
            });
			return;
		}

        if(isHaveGameCenter && LoginManager.isGameCenterLogined)
        {
            GameCenterComponent.SendFriendRequest(socialIds["gc"], "Go to play Sword vs Sword!", (bool is_sended) => {
                Debug.Log("GC request sended: " + is_sended);
                if(is_sended)
                    OnInviteSendedSuccess(InviteType.InviteOverGameCenter);

                callBack(true);
            });
            return;
        }

        if(isHaveXbox && LoginManager.isXboxLogined && XboxLiveComponent.isXboxConnected())
        {
            XboxLiveComponent.SendInvite(socialIds["ms"], is_sended => {
                if (is_sended) 
                {
                    OnInviteSendedSuccess(InviteType.InviteOverXbox);
                }
                callBack(is_sended);
            });
            return; 
        }

        callBack(false);
	}

    void SendRequestToVK(System.Action callBack)
	{
        if(isHaveVK && LoginManager.isVKLogined)
        {
			VKComponent.ShowRequestBox(
                socialIds["vk"], Localizations.GetString(LocalizationEnum.invite_platform_message).Replace("\n", " "), "rkey", 
                (VKComponent.TransactionResult openingResult) => {
				    if (openingResult == VKComponent.TransactionResult.Accepted) {
					    OnInviteSendedSuccess(InviteType.InviteOverVk);
				    }
                    callBack();
                });
		}
        else
        {
            callBack();
        }
	}

    /// <summary>
    /// The OK result carries the ids that were actually requested, and every entry in
    /// FriendsManager.friendsData whose OK id appears among them is marked as invited, not only
    /// this one.
    /// </summary>
    private void SendRequestToOK(Action callBack)
    {
        if (isHaveOK && LoginManager.isOKLogined)
        {
            OKComponent.SendRequestToFriend(
                Localizations.GetString(Localizations.notApplicableTag),
                socialIds["ok"],
                (OKComponent.TransactionResult openingResult, string[] Ids) => {
                    if (openingResult == OKComponent.TransactionResult.Accepted) {
                        foreach (var item in FriendsManager.friendsData)
                        {
                            // Entries without an OK id are skipped before the indexer would throw.
                            if (!item.socialIds.ContainsKey("ok"))
                                continue;
                            for (int i = 0; i < Ids.Length; i++)
                            {
                                if (Ids[i].Equals(item.socialIds["ok"]))
                                {
                                    item.OnInviteSendedSuccess(InviteType.InviteOverOk);
                                }
                            }
                        }
                    }
                    callBack();
                });
        }
        else
        {
            callBack();
        }
    }

	/// <summary>
	/// The sender's name comes from the first logged-in network, in the order Facebook, OK and VK,
	/// and otherwise from the local player name. The message text is localized in the friend's
	/// locale rather than the player's.
	/// </summary>
	private void SendPush()
	{
		string nick = PlayerData.preferences.playerName;
		
		if (LoginManager.isFacebookLogined)
		{
			nick =  FacebookData.userFacebookBaseInfo.userName;
		}
		else
        if (LoginManager.isOKLogined)
        {
			nick = OKData.userOKBaseInfo.userName;
        }
		else
        if (LoginManager.isVKLogined)
        {
			nick = VKData.userInfo.userName;
		}

		string mess = Localizations.GetStringForLang("OnBattleInviteMessage", locale);
		ParsePushNotifications.Send(serverId.ToString(), nick+" "+mess, 208, ConnectionManager.ClientToken.ToString());
		
		// A successful Facebook, OK or VK invite recorded earlier is kept. Any other previous type
		// is replaced by InviteOverServer.
		if (sendedInviteType != InviteType.InviteOverFacebook && sendedInviteType != InviteType.InviteOverOk && sendedInviteType != InviteType.InviteOverVk)
			OnInviteSendedSuccess(InviteType.InviteOverServer);
	}

	/// <summary>
	/// The result defaults to "OperationFailed" when the response has no "result" key. The link
	/// becomes Accepted and the friend list is updated only when both "FriendAdded" and
	/// "friends_data" are present, but the UI refreshes in every case.
	/// </summary>
	public void ActionNewFriendAccept()
	{
		ServerOperations.CallUniversallCommand ("add_friend", new string[] {"friend_id"},new string[] {serverId.ToString ()}, delegate(string responseString) {
			
			var data = (IDictionary)MiniJSON_dortador.jsonDecode (responseString);
			string r = "OperationFailed";
			if (data.Contains ("result"))
			{
				r = (string)data["result"];
			}
			
			if (r == "FriendAdded" && data.Contains ("friends_data"))
			{
				linkType = FriendsManager.FriendLinkType.Accepted;
				FriendsManager.OnFriendsChange(data);
			}
			
			FriendsManager.UpdateUIContents ();

		});
	}

	/// <summary>
	/// Mirrors ActionNewFriendAccept with "delete_friend": the link becomes Declined only on
	/// "FriendDeleted" with "friends_data" present.
	/// </summary>
	public void ActionNewFriendReject()
	{
		ServerOperations.CallUniversallCommand ("delete_friend", new string[] {"friend_id"},new string[] {serverId.ToString ()}, delegate(string responseString) {

			var data = (IDictionary)MiniJSON_dortador.jsonDecode (responseString);
			string r = "OperationFailed";
			if (data.Contains ("result"))
			{
				r = (string)data["result"];
			}
			
			if (r == "FriendDeleted" && data.Contains ("friends_data"))
			{
				linkType = FriendsManager.FriendLinkType.Declined;
				FriendsManager.OnFriendsChange(data);
			}
			
			FriendsManager.UpdateUIContents ();
		});
	}

	/// <summary>
	/// Uses the same lives-or-subscription check as ActionRequestToBattle before confirming the
	/// notification.
	/// </summary>
	public void ActionAcceptBattle()
	{
		if (PlayerData.preferences.LivesCount > 0 || PlayerData.preferences.healthSubscription > 0) {
			ConfirmNotification ();
		}
		else
        {
			NotEnoughBattlesDialogLayer.ShowDialog(null);
			ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.ShowNoLives, 5);
		}
	}

	/// <summary>
	/// Sends one in-game invite over the first network this friend has, in the order Facebook, OK,
	/// VK, Google Plus, Game Center and Xbox. Unlike the social chain, it does not check the
	/// player's login state. On success it requests the invite reward and starts the resend delay.
	/// The callback receives the success flag and the id used, or false with an empty string when
	/// the friend has no network or the delay is running.
	/// </summary>
	public void ActionInviteInGame(System.Action hideInterfaceDelegate, System.Action<bool, string> callBack)
	{
		if (!isInviteSendingDelay)
		{
			if (isHaveFacebook)
			{
				string c = Localizations.GetString(Localizations.notApplicableTag);
				string s = socialIds["fb"];
                Dictionary<string, string> d = new Dictionary<string, string>();
                d.Add("info", "data");
				FacebookComponent.SendRequestToFriend(
						c,s,d,
				(FacebookComponent.TransactionResult openingResult) =>
				{
					Debug.Log("FB invited in game: "+openingResult);
					if (openingResult == FacebookComponent.TransactionResult.Succeeded)
					{
						RewardForInvite (socialIds["fb"], SocialNet.Facebook);
						OnInviteSendedSuccess(InviteType.InviteOverFacebook);
					}
					
					hideInterfaceDelegate();
					callBack(openingResult == FacebookComponent.TransactionResult.Succeeded, socialIds["fb"]);
					
					FriendsManager.UpdateUIContents ();
				});
			}
			else 
			if (isHaveOK)
			{
				OKComponent.InviteFriend (
					Localizations.GetString(Localizations.notApplicableTag),
					socialIds["ok"],
					delegate(OKComponent.TransactionResult openingResult, string[] Ids)
					{
						if (openingResult == OKComponent.TransactionResult.Accepted)
						{
							// Every friend whose OK id is in the returned ids is rewarded and
							// marked. Each match calls callBack with this entry's OK id, so
							// callBack can run several times, or not at all when nothing matches
							// or the result is not Accepted.
							foreach (var item in FriendsManager.friendsData)
							{
								if (item.socialIds.ContainsKey("ok"))
								for (int i=0;i<Ids.Length;i++)
								{
									if (Ids[i].Equals(item.socialIds["ok"]))
									{
										item.RewardForInvite(item.socialIds["ok"], SocialNet.Odnoklassniki);
										item.OnInviteSendedSuccess(InviteType.InviteOverOk);
										callBack(true, socialIds["ok"]);
									}
								}
							
							}
						}
						
						FriendsManager.UpdateUIContents ();
					});
				
				// For OK the interface is hidden by a timer rather than from the result handler.
				Timer.Add(2, () => hideInterfaceDelegate());
				
			}
			else 
			if (isHaveVK)
			{
				VKComponent.ShowRequestBox(
					socialIds["vk"],
					Localizations.GetString(LocalizationEnum.invite_platform_message).Replace("\n", " "),
					"invite_"+socialIds["vk"],
					(VKComponent.TransactionResult result) =>
					{
						if (result == VKComponent.TransactionResult.Accepted)
						{
							RewardForInvite (socialIds["vk"], SocialNet.VK);
							OnInviteSendedSuccess(InviteType.InviteOverVk);
						}
						
						hideInterfaceDelegate();
						callBack(result == VKComponent.TransactionResult.Accepted, socialIds["vk"]);
						
						FriendsManager.UpdateUIContents ();
					});
			}
			else 
			if (isHaveGP)
			{
						GoogleAccountComponent.SendRequest(socialIds["gp"], delegate( GoogleAccountComponent.TransactionResult result) {
						Debug.Log ("REQUEST TO " + socialIds ["gp"] + " SENDED:" + result);
						if (result == GoogleAccountComponent.TransactionResult.Accepted) {
					RewardForInvite (socialIds["gp"], SocialNet.GooglePlus);
							OnInviteSendedSuccess (InviteType.InviteOverGP);
				}
				hideInterfaceDelegate ();
						callBack (result == GoogleAccountComponent.TransactionResult.Accepted, socialIds ["gp"]);
				FriendsManager.UpdateUIContents ();
				});
			}
            else
            if(isHaveGameCenter)
            {
                GameCenterComponent.SendFriendIvitation(socialIds["gc"],"Go to play Sword vs Sword!", (bool is_sended) => 
                    {
                        Debug.Log("Invite to GameCenter "+socialIds["gc"]+ " SENDED:" + is_sended);
                        if(is_sended)
                        {
                            RewardForInvite (socialIds["gc"],SocialNet.GameCenter);
                            OnInviteSendedSuccess(InviteType.InviteOverGameCenter);
                        }

                        hideInterfaceDelegate();
                        callBack(is_sended, socialIds["gc"]);
                        FriendsManager.UpdateUIContents();
                    });
            }
            else
            if(isHaveXbox)
            {
                XboxLiveComponent.SendInvite(socialIds["ms"], (bool isSended) => {
                    Debug.Log("REQUEST TO " + socialIds["ms"] + " SENDED:" + isSended);
                    if (isSended)
                    {
                        RewardForInvite(socialIds["ms"], SocialNet.XboxLive);
                        OnInviteSendedSuccess(InviteType.InviteOverXbox);
                    }
                    hideInterfaceDelegate();
                    callBack(isSended, socialIds["ms"]);
                    FriendsManager.UpdateUIContents();
                });
            }
			else 
			{
				callBack(false, string.Empty);
			}
		}
		else
		{
			callBack (false, string.Empty);
		}
	}

	public void RewardForInvite(string requested_username, SocialNet _net)
	{
		// The award is requested only once per FriendData instance. The PlayerPrefs marker keyed
		// by the friend's network id is written on every call.
		if (isFirstSend) 
		{
			isFirstSend=false;
			FriendsManager.requestedFriendsNames.Add (requested_username);
			ServerOperations.GetSocialRequestAward (requested_username, _net);
		}
		PlayerPrefs.SetString (requested_username, "Sended");
	}
	
	public bool isFirstSend = true;

	/// <summary>
	/// Stamps the send time, which starts the local delay, and for entries with a server id stores
	/// a status label in InviteVault. That label is the busy text only for InviteOverServerButBusy.
	/// </summary>
	public void OnInviteSendedSuccess(InviteType inviteType)
	{
		sendedInviteType = inviteType;
		invitationLastTime = Time.time;
		
		if (serverId != -1)
		{
			string sendLabel = Localizations.GetString(LocalizationEnum.LaterYouReceive_InviteLabel);
			if (inviteType == InviteType.InviteOverServerButBusy)
				sendLabel = Localizations.GetString(LocalizationEnum.LaterYouReceive_BusyLabel);
			
			InviteVault.AddInviteStatus(serverId, sendLabel);
		}
	}
	
	/// <summary>
	/// Clears a previous notification first, but only one that was already marked for removal. It
	/// then sets the new state and adds one to the shared counter. The removal flag starts false,
	/// so ConfirmNotification must run before this notification can be cleared.
	/// </summary>
	public void ReceiveNotification(NotificationStatus notifiationType)
	{
		ResetShortNotification ();
		
		PlaySound.playSound ("Horn");
		notificationState = notifiationType;
		receivedNotifications++;
		isNotificationActive = true;
		isNeedRemoveNotification = false;
	}

	/// <summary>
	/// Only a BattleInvite is confirmed with the server. The removal flag is set before branching
	/// so that each ResetShortNotification call below actually clears the notification.
	/// </summary>
	public void ConfirmNotification()
	{
		if (notificationState == NotificationStatus.BattleInvite)
		{
			ServerOperations.SendBattleNotificationConfirm (serverId, false, delegate(string jsonString) {
				
				Debug.Log ("Confirm BattleInvite notification result: " + jsonString);
				
				isNeedRemoveNotification = true;
				
				// The whole response string is compared here, unlike the '#'-split response in
				// ActionRequestToBattle.
				if (jsonString == "InviteSuccess")
				{
					ResetShortNotification();
				}
				
				else if (jsonString == "PlayerOffline")
				{
					// The offline state stays visible for shortNotificationDelay and is then
					// cleared. Any response not listed here leaves the notification active but
					// marked, so it is cleared by the next ResetShortNotification call, such as
					// the one in ReceiveNotification.
					notificationState = NotificationStatus.AnotherPlayerOffline; 
					
					Timer.Add (shortNotificationDelay, () =>
					           {
						ResetShortNotification();
					});
				} 
				
				else if (jsonString == "InviteTimeIsUp")
				{
					notificationState = NotificationStatus.AnotherPlayerBusy; 
					
					Timer.Add (shortNotificationDelay, () =>
					{
						ResetShortNotification();
					});
				}
				
				
			});
		}
	}

	/// <summary>
	/// Indexing socialIds is safe only because each isHave flag is set together with its id on both
	/// sides. Two social-only entries, both with serverId -1, never match on the server id.
	/// </summary>
	public bool IsSame(FriendData compared)
	{
		// Two entries match on a shared server id, or on an equal id on any network both
		// have.
		var result = isHaveServerAccount && serverId == compared.serverId;
		
		if (isHaveFacebook && compared.isHaveFacebook && (socialIds ["fb"] == compared.socialIds ["fb"])) 
			result = true;
		if (isHaveVK && compared.isHaveVK && (socialIds ["vk"] == compared.socialIds ["vk"]))
			result = true;
		if (isHaveOK && compared.isHaveOK && (socialIds ["ok"] == compared.socialIds ["ok"]))
			result = true;
		if (isHaveGP && compared.isHaveGP && (socialIds ["gp"] == compared.socialIds ["gp"]))
			result = true;
        if (isHaveGameCenter && compared.isHaveGameCenter && (socialIds["gc"] == compared.socialIds["gc"]))
			result = true;
        if (isHaveXbox && compared.isHaveXbox && (socialIds["ms"] == compared.socialIds["ms"]))
			result = true;
		
		
		return result;
	}

	/// <summary>
	/// Example: with no notification, no running delay, a server account and a NotAnswered link,
	/// the result is NewGameFriendRequest, and with any other link it is GameInvite. A running
	/// delay, or an offline or busy notification, leaves NotSetted.
	/// </summary>
	public RowMode GetRowMode()
	{
		RowMode result = RowMode.NotSetted;
		
		if (notificationState == NotificationStatus.NotReceived)
		{
			if (!isInviteSendingDelay)
			{
				if (isHaveServerAccount)
				{
					if (linkType == FriendsManager.FriendLinkType.NotAnswered)
					{
						result = RowMode.NewGameFriendRequest;
					}
					else
					{
						result = RowMode.GameInvite;
					}
					
				}
				else
				{
					result = RowMode.SocialInvite;
				}
			}
		}
		else
		{
			if (notificationState == NotificationStatus.BattleInvite)
			{
				result = RowMode.NotificationConfirm;
			} 
		}
		
		return result;
	}
}
