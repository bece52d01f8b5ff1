/*
 * Wraps the game client's server calls. Each public static method packs its arguments into
 * name/value string pairs, sends them to ConnectionManager under one of the command strings above,
 * and turns the reply into a callback, PlayerData updates or both. Many relay methods go through
 * CallUniversallCommand. It first checks MainInterface.isConnectedToServer and reports any failure
 * as the string "OperationFailed". Other methods call ConnectionManager.SendRequest or
 * CallServerApi directly and handle failure their own way. Replies that carry resources are
 * decoded by MiniJSON_dortador into an IDictionary and handed to PlayerData.preferences parsers,
 * and ServerStatEvents supplies the numeric codes for statistics calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerOperations
{
    /// <summary>
    /// Command names passed as the request type. The server sees the string value, not the constant
    /// name: GET_PLAYER_INFO sends "get_char_info". Renaming a constant changes nothing on the
    /// wire, but editing its string changes which command is called.
    /// </summary>
    public const string GET_PLAYER_INFO = "get_char_info";
    public const string BUY_ITEM = "buy_item";
    public const string EQUIP_ITEM = "equip_item";
    public const string SET_START_DATA = "set_start_data";
    public const string UPDATE_STATS = "update_stats";
    public const string FIND_PEOPLE = "find_people";
    public const string ADD_CONTACT = "add_contact";
    public const string CHANGE_READY_STATUS = "change_ready_status";
    public const string INVITE_CONFIRM = "invite_confirm";
    public const string MAKE_TURN = "make_turn";
    public const string LEAVE_FROM_BATTLE = "leave_from_battle";
    public const string UPDATE_ITEMS = "update_items_state";
    public const string UPDATE_GOLD = "update_gold_count";
    public const string GET_REQUEST_AWARD = "get_request_award";
    public const string GET_ACHIEVEMENT_REWARD = "get_achievement_reward";
    public const string RESET_ACHIEVEMENT_REWARDS = "reset_achievement_reward";
    public const string UPDATE_WIN_COUNT = "update_win_count";
    public const string UPDATE_TIME_STAMP = "update_lives_time_stamp";
    public const string UPDATE_ACTIVE_SKILLS = "update_active_skills";
    public const string INVITE_FRIEND_FOR_BATTLE = "invite_friend_for_battle";
    public const string INVITE_FRIEND_CONFIRM = "invite_friend_for_battle_confirm";
    public const string CHANGE_AVAILABILITY_STATUS = "change_availability_status";
    public const string UPDATE_GUIDE_STATUS = "update_guide_status";
    public const string LINK_FACEBOOK_ACCOUNT = "add_facebook_link";
    public const string UPDATE_USE_STATICSTICS = "update_use_statistics";
    public const string UPDATE_PUSH = "update_device_push_token";
    public const string SEND_PUSH_NOTIFICATION = "send_push_notification";
    public const string SHOW_SMILE = "show_smile";
    public const string QUESTIONARY_ANSWER = "questionary_answer";
    public const string SET_HEALTH_SUBSCRIPTION = "set_health_subscription";

    public const string LINK_VK_ACCOUNT = "add_vk_link";
    public const string LINK_OK_ACCOUNT = "add_ok_link";
    public const string LINK_GP_ACCOUNT = "add_gp_link";
    public const string LINK_MS_ACCOUNT = "add_ms_link";
    public const string LINK_GAMECENTER_ACCOUNT = "add_gamecenter_link";


    public const string MERGE_ACCOUNTS = "merge_accounts";
    public const string GET_COMBINED_SOCIAL_UIDS = "get_social_friends_uid_list_comb";
    public const string GET_FRIENDS_STATUS = "get_friends_online_statuses";
    public const string GET_ONLINE_STATUSES = "get_online_statuses";
    public const string GET_USERS_LOCALE_CODES = "get_users_locale_codes";
    public const string EXCHANGE_CRYSTALS = "exchange_crystals";
    public const string UPDATE_ADDITIONAL_GUIDE_PROGRESS = "update_additional_guide_progress";
    public const string SEND_LICENCE_RESULT = "send_licence_check_result";
    public const string NEED_CHECK_LICENCE = "need_check_licence";
    public const string REGISTER_DEVICE_ID = "get_device_id";
    public const string SEND_DEVICE_STAT = "send_device_stat";
    public const string PROCESS_MAP_POINT_QUEST = "process_map_point_quest";


    public static ServerResponseDelegate invitationListener;
    public static ServerResponseDelegate gameStartListener;
    public static ServerResponseDelegate turnListener;

	/// <summary>
	/// The integer value of each member is what SendStatisticsEvent sends, so these numbers are
	/// wire codes and must stay stable.
	/// </summary>
	public enum ServerStatEvents : int
	{
		//optional tool and player settings
		ChangeSettings = 24,

		LessonEquip = 60,
		LessonSpeedUp = 61,
		LessonSkills = 62,
		SkillEquipped = 63,
		SkillUpgraded = 64,
		LessonLiveShop = 65,
		LessonCrystalShop = 66,

		//question, wheel
		WheelQuestion = 70,

		//achievements
		AchvComplete = 90,
		AchvGetReward = 91,
		NetworkTypeSet = 92,
		UseActiveSkill = 93,

		//Quick Invite and Rate
		QuickInviteReceived = 160,
		RateLikeGame = 163,
		RateItStore = 164,
		RateItMail = 165,
		HealthCountError = 166,
		ShowNoGold = 410,
		CancelNoGold = 411,
		ApplyNoGold = 412,
		ShowNoCrystals = 413,
		CancelNoCrystals = 414,
		ApplyNoCrystals = 415,

		ShowLinkFBBanner = 416, 
		ApplyLinkFBBanner = 417,

		Show2XBanner = 418, 
		Apply2XBanner = 419,
		
		ShowNoLives = 420,
		CancelNoLives = 421,
		ApplyNoLives = 422,



		ShowLifeBanner = 423, 
		ApplyLifeBanner = 424,
		ShowInterstitional = 500,
		ChestBannerShowed = 510,
		ChestVideoStarted = 511,
		ChestVideoEnded = 512,
		LifeVideoStarted = 514,
		LifeVideoEnded = 515,

		//guides
		GuideMain = 800,
		GuideMultiplayer = 801,
		GuideChat = 802,
		GuideCrixusAlert = 803,
		GuideNeedBuyEquip = 804,
		GuideNeedResources = 805,
		GuideNeedEquipSkill = 806,

		GuideFBMultiplayer = 806,

		GuideAchievement = 808,
		GuideNeedEquip = 809,
		GuideRandomBattle = 810,
		GuideGuardianBattle = 811,
		GuideTournament = 812,

		GuideChangeName = 820,
		GuideRageToSkill = 821,
		GuideSkillSkip = 822,
		GuideUseSkill = 823,
		GuideUseSkillClick = 824,

		/// <summary>
		/// Members from here on take consecutive values, so G01FirstBanner is 901 and
		/// G128EndLord4Battle is 1028. Inserting a member in this block shifts every later code and
		/// every index SendGuideStatEvent derives from it.
		/// </summary>
		G00Login = 900,
		G01FirstBanner,
		G02InBattle,
		G03StartBattleGuide,
		G04FirstStrike,
		G05ShieldGuide,
		G06ShieldStrike,
		G07MaxStrikeGuide,
		G08MaxStrike,
		G09EndBattleGuide,
		G10ChestScreen,
		G11SelectChest,
		G12BattleResult,
		G13GetAward,
		G14ShopGuide,
		G15GoToShop,
		G16GoToSkillSection,
		G17SelectSection,
		G18ShowSkills1,
		G19SelectSkill1,
		G20DetailSkills1,
		G21BuySkills1,
		G22EquipGuide1,
		G23UserEquip1,
		G24ShowSkills2,
		G25SelectSkill2,
		G26DetailSkills2,
		G27BuySkills2,
		G28EquipGuide2,
		G29UserEquip2,
		G30ShowSkills3,
		G31SelectSkill3,
		G32DetailSkills3,
		G33BuySkills3,
		G34EquipGuide3,
		G35UserEquip3,
		G36ShowGoToMap,
		G37GoToMap,
		G38ShowBossGuide,
		G39CloseBossGuide,
		G40TapBossMarker,
		G41ShowBoss,
		G42CloseBossDialog,
		G43ShowBattles,
		G44BlueIconClick,
		G45OpenBattleScreen,
		G46StartSecondBattle,
		G47Skill1Guide,
		G48Skill1Select,
		G49Skill1Button,
		G50Skill1Strike,
		G51Skill2Guide,
		G52Skill2Select,
		G53Skill2Button,
		G54Skill2Strike,
		G55Skill3Guide,
		G56Skill3Select,
		G57Skill3Button,
		G58Skill3Strike,
		G59EndSecondBattle,
		G60SkillBattleEnd,
		G61CollectChest,
		G62BattleResult,
		G63CollectAward,
		G64CrixusAlert,
		G65GoToArsenalClick,
		G66GoToSwords,
		G67GoToSwordsClick,
		G68SwordDialog,
		G69SwordDialogClick,
		G70BuySword,
		G71BuySwordClick,
		G72GoToLord,
		G73GoToLordClick,
		G74StartCrixusBattle,
		G75LordChest,
		G76LordChestClick,
		G77LordResult,
		G78LordResultClick,
		G79AlisiaCrixusDlg,
		G80AlisiaCrixusClick,
		G81Start1Battle,
		G82End1Battle,
		G83MultiplayerGuide,
		G84MultiplayerGClick,
		G85Start2Battle,
		G86End2Battle,
		G87Start3Battle,
		G88End3Battle,
		G89StartLord2Battle,
		G90EndLord2Battle,
		G91AlisiaRagnarDlg,
		G92AlisiaRagnarClick,
		G93AriadnaDialog,
		G94AriadnaRope,
		G95Start1BattleT2,
		G96End1BattleT2,
		G97Start2BattleT2,
		G98End2BattleT2,
		G99Start3BattleT2,
		G100End3BattleT2,
		G101Start4BattleT2,
		G102End4BattleT2,
		G103Start5BattleT2,
		G104End5BattleT2,
		G105Start6BattleT2,
		G106End6BattleT2,
		G107StartLord3Battle,
		G108EndLord3Battle,
		G109AlisiaGnaeusDlg,
		G110AlisiaGnaeusClick,
		G111Start1BattleT3,
		G112End1BattleT3,
		G113Start2BattleT3,
		G114End2BattleT3,
		G115Start3BattleT3,
		G116End3BattleT3,
		G117Start4BattleT3,
		G118End4BattleT3,
		G119FlintStart,
		G120FlintGet,
		G121Start5BattleT3,
		G122End5BattleT3,
		G123Start6BattleT3,
		G124End6BattleT3,
		G125Start7BattleT3,
		G126End7BattleT3,
		G127StartLord4Battle,
		G128EndLord4Battle,

	}

	/// <summary>
	/// Where the no-lives notice was shown, sent as the parameter of the ShowNoLives and
	/// CancelNoLives events.
	/// </summary>
	public enum ServerTutorialEvents
	{
		/// <summary>
		/// Values are implicit and start at 0, so NoLivesLord is 0 and CancelNoLivesMapPoint is 5.
		/// Reordering the members changes the parameter values that are sent.
		/// </summary>
		NoLivesLord,
		NoLivesKnight,
		NoLivesMonster,
		NoLivesTournament,
		NoLivesChest,
		CancelNoLivesMapPoint
	}

	public enum ShowNoLivesSource
	{
		map
	}

    public static void ShowSmile(int smileIndex)
    {
        // The empty callback discards the reply. Because it is not null, CallUniversallCommand
        // still invokes it with "OperationFailed" when offline, which has no effect.
        CallUniversallCommand(SHOW_SMILE, new []{"smile_index"}, new []{smileIndex.ToString()}, message => { });
    }
                                    

    public static void ChangeAvailabilityStatus(AvailabilityStatus newPlayerStatus)
	{
        // The local onlineStatus is changed only when the reply is exactly "OperationSuccess". Any
        // other reply, including "OperationFailed" from an offline or failed call, leaves it as it
        // was. The enum is sent as its integer value.
        CallUniversallCommand(CHANGE_AVAILABILITY_STATUS, new[] { "new_status" }, new[] { ((int)newPlayerStatus).ToString() }, message => { if (message == "OperationSuccess") PlayerData.preferences.onlineStatus = newPlayerStatus; });
    }


    #region ServerNotifications
    public static void SendBattleNotificationConfirm(int opponentId, bool isChatIvite, ServerResponseDelegate newDelegate)
    {
        // The bool is encoded as "1" or "0" for the server.
        CallUniversallCommand(INVITE_FRIEND_CONFIRM, new[] { "opponent_id", "is_chat_invite" }, new[] { opponentId.ToString(), (isChatIvite ? 1 : 0).ToString() }, newDelegate);
    }


    public static void SendBattleInviteNotification(string friendId, ServerResponseDelegate newDelegate)
    {
		LocalizationEnum localizationMessage;

		localizationMessage = LocalizationEnum.H_QUICK_INVITE_MESSAGE;

		// The message key is sent as the enum member's name, "H_QUICK_INVITE_MESSAGE", through
		// ToString. The id_type is fixed at "0".
		CallUniversallCommand(INVITE_FRIEND_FOR_BATTLE, new[] { "id_type", "friend_id", "message_key" }, new[] { "0", friendId, localizationMessage.ToString() }, newDelegate);
    }
    #endregion
	
    #region SocialLinkingAndMerging
    public static void GetLinkVKId(string vkId, ServerResponseDelegate operationCompleteDelegate)
    {
        // The wrapping lambda checks for null, so callers may pass a null delegate.
        // CallUniversallCommand itself always receives a non-null one, so every outcome is routed
        // through here.
        CallUniversallCommand(LINK_VK_ACCOUNT, new[] { "vk_id" }, new[] { vkId }, result => { if (operationCompleteDelegate != null) operationCompleteDelegate.Invoke(result); });
    }
    #endregion
	

    #region SocialFriendsInfo
    public static void GetUIDsForSocial(string[] social_ids, string[] social_types, ServerResponseDelegate operationCompleteDelegate)
    {
        // Both arrays are joined with commas, so {"a","b"} becomes "a,b" and an empty array
        // becomes "". The two lists are paired by position, so they must have the same order and
        // length.
        CallUniversallCommand(GET_COMBINED_SOCIAL_UIDS, new[] { "friend_ids", "social_types" }, new[] { string.Join(",", social_ids), string.Join(",", social_types) }, response => { if (operationCompleteDelegate != null) operationCompleteDelegate.Invoke(response); });
    }

    public static void GetFriendsStatusesByUID(string[] friends_uids, ServerResponseDelegate operationCompleteDelegate)
    {
        // The friend uids are flattened to one comma-separated value because a parameter carries a
        // single string.
        string uids = string.Join(",", friends_uids);
        CallUniversallCommand(GET_FRIENDS_STATUS, new[] { "friend_list" }, new[] { uids }, result => { if (operationCompleteDelegate != null) operationCompleteDelegate.Invoke(result); });
    }

    public static void GetOnlineStatuses(int[] uids_list, System.Action<int[]> finish_deleagte)
    {
        // Builds the comma list by hand: {5,7} gives "5,7" and an empty array gives "".
        string uid_string = string.Empty;
        for (int i = 0; i < uids_list.Length; i++)
        {
            if (i > 0)
                uid_string += ",";
            uid_string += uids_list[i].ToString();
        }
        CallUniversallCommand(GET_ONLINE_STATUSES, new[] { "uids" }, new[] { uid_string }, response =>
        {
            // On failure the callback gets a single-element array {0}, not an empty one, so its
            // length does not match the number of uids requested.
            if (response == "OperationFailed")
            {
                finish_deleagte.Invoke(new int[1] { 0 });
            }
            else
            {
                // ","[0] is the char ','. Each part goes through int.Parse, which throws
                // FormatException on a non-numeric part, such as the one an empty reply yields.
                var statuses = response.Split(","[0]);
                var int_statuses = new int[statuses.Length];
                for(int i = 0; i < int_statuses.Length; i++)
                    int_statuses[i] = int.Parse(statuses[i]);
                finish_deleagte.Invoke(int_statuses);
            }
        });
    }

    public static void GetLocaleCodes(string uids_list_string, System.Action<string[]> finish_deleagte)
    {

        // The uids arrive already joined by the caller. A failure yields an empty array, and
        // otherwise the reply is split on commas without further parsing.
        CallUniversallCommand(GET_USERS_LOCALE_CODES, new[] { "uids"}, new[] { uids_list_string }, response =>
        {
            if (response == "OperationFailed")
            {
                finish_deleagte.Invoke(new string[0]);
            }
            else
            {
                var statuses = response.Split(","[0]);
                finish_deleagte.Invoke(statuses);
            }
        });
    }

    #endregion


    #region InteractingWithDefaultServerAPIByCalls
    public static void UpdateActiveSkills()
    {
        // The three active skill slots are joined with ';', so slots {3,0,7} are sent as "3;0;7".
        // activeSkills must hold at least three entries. With a null delegate the reply is
        // ignored, and when offline the call simply returns.
        CallUniversallCommand(UPDATE_ACTIVE_SKILLS, new[] { "active_skills" }, new[] { PlayerData.preferences.activeSkills[0].ToString() + ";" + PlayerData.preferences.activeSkills[1].ToString() + ";" + PlayerData.preferences.activeSkills[2].ToString() }, null);
    }

    public static void UpdateItemsOnServer()
    {
        // Sends the current weapon and shield durability levels as a fire-and-forget update.
        CallUniversallCommand(UPDATE_ITEMS, new[] { "weapon_level", "shield_level" },
                                            new[]{ PlayerData.preferences.weaponDurabilityLevel.ToString(),
                                                    PlayerData.preferences.shieldDurabilityLevel.ToString()}, null);
    }

    public static void UpdateGoldOnServer(ServerResponseDelegate newDelegate = null)
    {
        // Sends the absolute local gold and crystal totals rather than a change, so the server
        // takes whatever values are stored in PlayerData at call time.
        CallUniversallCommand(UPDATE_GOLD, new[] { "gold_count", "crystals_count" },
                                            new[]{ PlayerData.preferences.goldCount.ToString(),
                                                    PlayerData.preferences.crystallsCount.ToString()}, newDelegate);
		
    }

    public static void UpdateWinCountOnServer(int roundsCount = 0)
    {
        // The five keys and five values are paired by index, so their order must match. rounds
        // defaults to 0 when the caller gives no count.
        CallUniversallCommand(UPDATE_WIN_COUNT, new[] { "win_count", "defeat_count", "tournament_wins", "tournament_count", "rounds" }, 
                                                new[]{  PlayerData.preferences.countWins.ToString(), 
                                                        PlayerData.preferences.countLoses.ToString(),
                                                        PlayerData.preferences.tournamentWins.ToString(), 
                                                        PlayerData.preferences.tournamentCount.ToString(),
                                                        roundsCount.ToString()}, 
                                                null);
    }

    public static void UpdateUseStatisticsOnServer()
    {
        // The bool is sent through ToString as "True" or "False". The facebook_request_count is
        // always "0".
        CallUniversallCommand(UPDATE_USE_STATICSTICS, new[] { "is_player_invited", "facebook_request_count" },
            new[]{  PlayerData.preferences.isPlayerInvited.ToString(),
                    "0"}, null);
    }

    public static void SendPushTokenOnServer(string token, string planform)
    {
        // Calls SendRequest directly, so there is no connection check here. The key is "platform"
        // and it takes the planform argument.
        ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[2];
        parameters[0] = new ConnectionManager.Parameter("token", token);
        parameters[1] = new ConnectionManager.Parameter("platform", planform);
        ConnectionManager.SendRequest(UPDATE_PUSH, parameters, null);
    }

    /// <summary>
    /// Central relay. When offline, the delegate is invoked at once with "OperationFailed" and no
    /// request is sent. commandValues must be at least as long as commandKeys: extra values are
    /// ignored, and fewer values throw IndexOutOfRangeException in the loop below.
    /// </summary>
    public static void CallUniversallCommand(string commandType, string[] commandKeys, string[] commandValues, ServerResponseDelegate newDelegate = null)
    {
        if (!MainInterface.isConnectedToServer)
        {
            if (newDelegate != null)
                newDelegate("OperationFailed");
            return;
        }
        ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[commandKeys.Length];
        for (int i = 0; i < commandKeys.Length; i++)
            parameters[i] = new ConnectionManager.Parameter(commandKeys[i], commandValues[i]);

        ConnectionManager.SendRequest(commandType, parameters, (message, success) => {
            if (newDelegate != null)
            {
                // A "WrongConnection" reply counts as a failure even when the transport reports
                // success, so callers only ever see a real reply or "OperationFailed".
                if (success && message != "WrongConnection")
                    newDelegate(message);
                else
                    newDelegate("OperationFailed");
            }
        });
    }

    /// <summary>
    /// Pairs keys and values the same way as CallUniversallCommand, but skips the connection check
    /// and the "WrongConnection" mapping, and sends through SendAdminRequest.
    /// </summary>
    public static void CallAdminCommand(string commandType, string[] commandKeys, string[] commandValues, ServerResponseDelegate newDelegate)
    {
        ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[commandKeys.Length];
        for (int i = 0; i < commandKeys.Length; i++)
            parameters[i] = new ConnectionManager.Parameter(commandKeys[i], commandValues[i]);

        ConnectionManager.SendAdminRequest(commandType, parameters, (message, success) => {
            if (newDelegate != null)
            {
                if (success)
                    newDelegate(message);
                else
                    newDelegate("OperationFailed");
            }
        });
    }
    #endregion

    
    /// <summary>
    /// Requests the player info.
    /// </summary>
    /// <param name='responseDelegate'>
    /// Receives the json string of the server response.
    /// </param>
    public static void GetPlayerInfo(ServerResponseDelegate responseDelegate)
    {
        // Passes null parameters. On failure responseDelegate is never called, so callers get no
        // signal at all. On success the delegate must be non-null.
        ConnectionManager.SendRequest(GET_PLAYER_INFO, null, (message, success) =>
        {
            if (success)
            {
                responseDelegate(message);
            }
        });
    }




    /// <summary>
    /// Calls SendRequest directly, so there is no connection check. The ready flag is sent as "1"
    /// or "0", and a failed transport is reported as "OperationFailed".
    /// </summary>
    public static void SendToServerReadyToBattleStatus(bool newReadyToBattleStatus, ServerResponseDelegate newDelegate)
    {
        ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[1];
        parameters[0] = new ConnectionManager.Parameter("new_status", (newReadyToBattleStatus) ? "1" : "0");
        ConnectionManager.SendRequest(CHANGE_READY_STATUS, parameters, (message, success) => {
            if (newDelegate != null)
            {
                if (success)
                    newDelegate(message);
                else
                    newDelegate("OperationFailed");
            }
        });
    }

    public static void SendBattleInvitationConfirm(bool isBattleAccepted)
    {
        ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[1];
        parameters[0] = new ConnectionManager.Parameter("confirm_invite", (isBattleAccepted) ? "1" : "0");
        // The empty receiver discards the reply, so the caller has no confirmation that the answer
        // arrived.
        ConnectionManager.SendRequest(INVITE_CONFIRM, parameters, (message, success) => {});
    }

    public static void SendTurnData(string turnMessage, ServerResponseDelegate newDelegate)
    {
        ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[1];
        parameters[0] = new ConnectionManager.Parameter("message", turnMessage);
        // A null receiver means the reply to the turn message is not processed.
        ConnectionManager.SendRequest(MAKE_TURN, parameters, null);
    }

    public static void SendLeaveFromBattle()
    {
        // A zero-length parameter array rather than null is passed for a command that needs no
        // arguments.
        ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[0];
        ConnectionManager.SendRequest(LEAVE_FROM_BATTLE, parameters, null);
    }


    public static void SendStatisticsEvent(ServerStatEvents statEvent, int eventParam = 0)
    {
            // Sends the event's integer code as "e" and the parameter as "p". For example,
            // ShowNoGold with the default parameter sends e=410, p=0. The reply is not handled.
            ConnectionManager.CallServerApi("log_stat", new string[] { "e", "p" }, new string[]{((int)statEvent).ToString(), eventParam.ToString()}, (ConnectionManager.RequestReceiver)null);
    }

    public static void SendGuideStatEvent(ServerStatEvents statEvent)
    {
        // Maps guide events to a one-based step: G00Login (900) gives 1 and G05ShieldGuide (905)
        // gives 6. Events below the guide block, such as ShowNoGold (410), give a negative index
        // and return here.
        int newIndex = (int)statEvent - (int)ServerStatEvents.G00Login + 1;
        
        if (newIndex < 0)
            return;

        // Guide progress only moves forward. Suppose the stored value is 6. Then
        // G03StartBattleGuide (index 4) is ignored. G07MaxStrikeGuide (index 8) stores 8, sends
        // its stat event and reports step 7 to CustomAnalytics. A repeated step is therefore
        // reported only once.
        if (PlayerData.Guides["stat"] < newIndex)
        {
            PlayerData.Guides["stat"] = newIndex;
            SendStatisticsEvent(statEvent);

            // Converts back to a zero-based step equal to the event value minus 900.
            int guideIndex = newIndex - 1;
            CustomAnalytics.TutorialStateEnded(guideIndex);
        }
    }


    public static void GetSocialRequestAward(string friendSocialId, SocialNet network = 0)
    {
        // The network enum is sent as its integer, with a default of 0. On success the decoded
        // reply updates gold and crystals. A failure is ignored.
        ConnectionManager.CallServerApi(GET_REQUEST_AWARD, new string[]{"friend_id", "type"}, new string[]{friendSocialId, ((int)(network)).ToString()}, (result, success) => {
            if (success)
            {
				PlayerData.preferences.ParseGoldAndCrystals(MiniJSON_dortador.jsonDecode(result) as IDictionary);
            }
        });
    }

    public static void GetAchievementReward(int anum, string aid, int fulfillment, System.Action<bool, int> set_received_awards_count)
    {
        ConnectionManager.CallServerApi(GET_ACHIEVEMENT_REWARD, new string[]{"anum", "aid", "fulfillment"}, new string[]{anum.ToString(), aid, fulfillment.ToString()}, (result, success) => {
            Debug.Log("ACH RESULT:" + result);
			if (success)
			{
                // There are three outcomes. A reply with gold_count or crystal_count updates
                // resources and reports success with the "rac" count. A reply with "error" reports
                // failure. Any other reply only logs and never invokes the callback.
                var parameters = MiniJSON_dortador.jsonDecode(result) as IDictionary;
                if (parameters.Contains("gold_count") || parameters.Contains("crystal_count"))
                {
					PlayerData.preferences.ParseGoldAndCrystals(parameters);
                    // "rac" must decode as a double for this unboxing cast, for example 3.0
                    // becomes 3. A missing key or another boxed type throws inside the callback.
                    var newparam = (int)(double)parameters["rac"];
                    set_received_awards_count(true, newparam);
                }
                else if (parameters.Contains("error"))
                {
                    Debug.Log("ERROR GET ACHIEVEMENT REWARD:" + parameters["error"]);
                    set_received_awards_count(false, 0);
                }
                else
                {
                    // The callback is not invoked in this branch, so callers waiting on it get no
                    // answer.
                    Debug.Log("Hasn't reward for this");
                }
			}
			else
			{
				set_received_awards_count(false, 0);
			}
		});
	}

    public static void ResetAchievementRewards(int anum, System.Action<bool, int> reset_received_awards_count)
    {
        ConnectionManager.CallServerApi(RESET_ACHIEVEMENT_REWARDS, new string[] { "anum" }, new string[] { anum.ToString() }, (result, success) => {

            if (success)
            {
                var parameters = MiniJSON_dortador.jsonDecode(result) as IDictionary;
                // Unlike GetAchievementReward, any reply without "error" counts as success here,
                // even one without resource keys. "rac" is still required.
                if (!parameters.Contains("error"))
                {
                    PlayerData.preferences.ParseGoldAndCrystals(parameters);
                    var newparam = (int)(double)parameters["rac"];
                    reset_received_awards_count(true, newparam);
                }
                else
                {
                    Debug.Log("ERROR GET ACHIEVEMENT REWARD:" + parameters["error"]);
                    reset_received_awards_count(false, 0);
                }
            }
            else
            {
                reset_received_awards_count(false, 0);
            }
        });
    }

    public static void SendLisenceCheckResult(LicenseCheckComponent.LicenseStatus licenceCheckResult)
    {
        // Reports the licence result with the device identifier, the store as an integer, and the
        // client version. The reply is ignored.
        ConnectionManager.CallServerApi(SEND_LICENCE_RESULT, new[] { "udid", "store", "version", "result" }, new[] { SystemInfo.deviceUniqueIdentifier, ((int)PluginParameters.pluginParameters.usedStoreName).ToString(), MainInterface.clientVersion.ToString(), ((int)licenceCheckResult).ToString() }, (res, success) => { });
    }

    public static void IsNeedCheckLisence(CheckLicenceDelegate needLicenceDelegate)
    {
        // need becomes true only on success with a reply of exactly "True", which is
        // case-sensitive. Every other outcome gives false, so the delegate is always invoked once.
        ConnectionManager.CallServerApi(NEED_CHECK_LICENCE, new[] { "store", "version" }, new[] { ((int)PluginParameters.pluginParameters.usedStoreName).ToString(), MainInterface.clientVersion.ToString() }, (res, success) => {
            bool need = false;
            if ((success) && (res == "True"))
            {
                need = true;
            }
            needLicenceDelegate(need);
        });
    }

    public static void RegisterDevice(GetIdDelegate returnDeviceIdDelegate)
    {
        // Sends the device description. On success the JSON device_id number is converted from
        // double to int. A failed call or a reply without that key yields -1.
        ConnectionManager.CallServerApi(REGISTER_DEVICE_ID, new[] { "udid", "store_type", "model", "os", "gpu", "loc", "ver" }, 
            new[] { SystemInfo.deviceUniqueIdentifier, 
                    ((int)PluginParameters.pluginParameters.usedStoreName).ToString(),
                    SystemInfo.deviceModel,
                    SystemInfo.operatingSystem,
                    SystemInfo.graphicsDeviceName,
                    Application.systemLanguage.ToString(),
                    MainInterface.clientVersion.ToString()}, 
            (res, success) => {
                if (success)
                {
                    IDictionary idDict = MiniJSON_dortador.jsonDecode(res) as IDictionary;
                    if (idDict.Contains("device_id"))
                    {
                        int id = (int)(double)idDict["device_id"];
                        returnDeviceIdDelegate(id);
                    }
                    else
                    {
                        returnDeviceIdDelegate(-1);
                    }
                }
                else
                {
                    returnDeviceIdDelegate(-1);
                }
        });
    }

    public static void SendDeviceStatistics(int deviceId, int eventId, int eventParameter)
    {
        // Negative ids, including the -1 that RegisterDevice returns on failure, suppress the call
        // entirely.
        if (deviceId >= 0)
        {
            ConnectionManager.CallServerApi(SEND_DEVICE_STAT, new[] { "device_id", "event", "param" }, new[] { deviceId.ToString(), eventId.ToString(), eventParameter.ToString() }, (res, success) => { });
        }
    }
    
    public static void PreloadLocalizationFiles(System.Action ofFinish)
    {
        // Sends the current language code, the catalog hashcodes encoded as JSON, and a comma list
        // of the preload files. ofFinish runs only on a successful, non-empty reply while
        // Catalogs.is_loaded is false. Otherwise it is never called.
        ConnectionManager.CallServerApi("get_preload_localizations", new[] { "lang_id", "hashcodes", "files" }, new[] { Localizations.currentLangCode, MiniJSON_dortador.jsonEncode(Catalogs.GetHashcodes()), string.Join(",", Localizations.preloadFiles) }, (result, success) => {
            if (success && !(string.IsNullOrEmpty(result)) && !Catalogs.is_loaded)
            {
                var dict = MiniJSON_dortador.jsonDecode(result) as IDictionary;
                Localizations.LoadDataFiles(dict, Localizations.preloadFiles);
                ofFinish();
            }
        });
    }
    public static void ProcessMapPoint(string action, System.Action actionDelegate = null)
    {
        // Resources, artifacts, map progress and guides are parsed before actionDelegate runs, so
        // the delegate sees updated PlayerData. ProcessBattleEndStatistics runs after it. A failed
        // call does none of this and skips the delegate.
        ConnectionManager.CallServerApi(PROCESS_MAP_POINT_QUEST, new[] { "action" }, new[] { action }, (result, success) => {
            if (success)
            {
                IDictionary dict = MiniJSON_dortador.jsonDecode(result) as IDictionary;
                PlayerData.preferences.ParseGoldAndCrystals(dict);
                PlayerData.preferences.GetArtifacts(dict);
                PlayerData.preferences.GetMapProgress(dict);
                PlayerData.preferences.GetGuides(dict);
                if ((actionDelegate != null))
                    actionDelegate();
                MapInfo.ProcessBattleEndStatistics();
            }
        });
    }

    public static void SetOpenSkill(int openSkill)
    {
        // Mathf.Max keeps the opened skill count from going down. With 4 stored, a call with 2
        // keeps 4 and sends "4", so the stored value is sent rather than the argument.
        PlayerData.preferences.openedSkills = Mathf.Max(openSkill, PlayerData.preferences.openedSkills);
        ConnectionManager.CallServerApi("set_open_skill", new[] { "num" }, new[] { PlayerData.preferences.openedSkills.ToString() }, (ConnectionManager.RequestReceiver)null);
    }

    public static void SendExternalLog(string logString)
    {
        // Fire-and-forget: the null receiver means the log call's outcome is not checked.
        ConnectionManager.CallServerApi("send_external_log", new[] { "log" }, new[] { logString }, (ConnectionManager.RequestReceiver)null);
    }
}
