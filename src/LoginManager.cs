using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Signing in: connects to the server with a login type (the device, or a social network whose
/// sign-in the *Logic classes do), then loads the catalogs and the player's data and opens the main
/// menu. Also keeps which social networks the player is signed in to (loginedSocialIds) and which
/// are linked to the account on the server (linkedSocialIds), keyed "fb", "gp", "gc", ...
/// </summary>
public class LoginManager
{
	public static bool isConnectedToServer = false;
	public static bool isLoginInProcess = false;

	public static bool isFacebookLogined = false;
	public static bool isVKLogined = false;
	public static bool isOKLogined = false;
	public static bool isGPLogined = false;
	public static bool isGameCenterLogined = false;
	public static bool isXboxLogined = false;

	public static Dictionary<string, string> loginedSocialIds = new Dictionary<string, string>();
	public static Dictionary<string, string> linkedSocialIds = new Dictionary<string, string>();

	/// <summary>
	/// Runs when a sign-in completes: after a connection has loaded the player and opened the main
	/// menu, or after a social network was signed in or linked while connected. Callers set it
	/// before they start a sign-in.
	/// </summary>
	public static Action onConnectCallBack = delegate { };

	/// <summary>
	/// The server's maintenance state; MainInterface counts its reconnect time from it.
	/// </summary>
	public static bool isTechnicalWorkOnServer
	{
		get { return MainInterface.isTechnicalWorkOnServer; }
		set { MainInterface.isTechnicalWorkOnServer = value; }
	}

	/// <summary>
	/// Waits until the social plugins the build carries are ready, then calls onInitialized.
	/// </summary>
	public static void InitAwailableSocialNetworks(Action onInitialized)
	{
		BaseMenu.instanceForCoroutine.StartCoroutine(WaitSocialNetworks(onInitialized));
	}

	private static IEnumerator WaitSocialNetworks(Action onInitialized)
	{
		// The operator's game center signs in by itself once its plugin is up (LansatoLogic).
		while (Tele2GCComponent.instance != null && !Tele2GCComponent.instance.isPluginInicialized)
		{
			yield return null;
		}
		onInitialized();
	}

	/// <summary>
	/// Signs in again the way the player signed in last time; with no sign-in saved, the login
	/// screen waits for the player.
	/// </summary>
	public static void StartAutoLogin()
	{
		if (LansatoLogic.AuthorisationAwailable())
		{
			return;
		}
		switch (GamePreferences.gamePreferences.loginTypeUsed)
		{
		case ConnectionManager.LoginType.ByDeviceId:
			ConnectByDeviceId();
			break;
		case ConnectionManager.LoginType.ByFacebook:
			FacebookLogic.FacebookLogin(null);
			break;
		case ConnectionManager.LoginType.ByGooglePlay:
			GooglePlayLogic.GPLogin();
			break;
		case ConnectionManager.LoginType.ByGameCenter:
			GameCenterLogic.GCLogin();
			break;
		case ConnectionManager.LoginType.ByVK:
			VKLogic.VKLogin();
			break;
		case ConnectionManager.LoginType.ByOK:
			OKLogic.OKLogin();
			break;
		case ConnectionManager.LoginType.ByXboxLive:
			XboxLiveLogic.XboxLiveLogin();
			break;
		default:
			if (BaseMenu.current_menu is LoginMenuUI)
			{
				LoginLayer.ChangeState(ConnectionManager.LoginType.Logout);
			}
			else
			{
				BaseMenu.ShowGround<LoginMenuUI>();
			}
			break;
		}
	}

	/// <summary>
	/// MainInterface's reconnect timer ran out while the server was under maintenance: the sign-in
	/// is tried again, and a refusal for technical work sets the state again.
	/// </summary>
	public static void ReconnectAfterTechnicalWork()
	{
		isTechnicalWorkOnServer = false;
		StartAutoLogin();
	}

	/// <summary>
	/// Registers this device with the server and signs in with the id the server gives it.
	/// </summary>
	public static void ConnectByDeviceId()
	{
		if (!BaseFunctions.IsNetworkAvailable())
		{
			OnDisconnectDelegate(DisconnectReason.NetworkError);
			return;
		}
		isLoginInProcess = true;
		LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
		ServerOperations.RegisterDevice((int deviceId) =>
		{
			if (deviceId < 0)
			{
				OnDisconnectDelegate(DisconnectReason.NetworkError);
				return;
			}
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByDeviceId;
			GamePreferences.SavePreferences();
			Connect(ConnectionManager.LoginType.ByDeviceId, deviceId.ToString(), SystemInfo.deviceUniqueIdentifier);
		});
	}

	/// <summary>
	/// Opens a session for the account of this login type and id; token is the sign-in's token or
	/// signature, when it has one.
	/// </summary>
	public static void Connect(ConnectionManager.LoginType loginType, string id, string token)
	{
		isLoginInProcess = true;
		LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
		ConnectionManager.Connect(loginType, id, token, OnConnected);
	}

	private static void OnConnected(IDictionary loginData, bool isConnected)
	{
		if (!isConnected)
		{
			// The server names the refusal after a DisconnectReason; no answer is a network error.
			DisconnectReason reason = DisconnectReason.NetworkError;
			if (loginData.Contains("error") && !Enum.TryParse((string)loginData["error"], out reason))
			{
				reason = DisconnectReason.ServerError;
			}
			OnDisconnectDelegate(reason);
			return;
		}
		isConnectedToServer = true;
		if (FacebookPromoMenu.isTechnicalWorkMode)
		{
			MenuProcessor.DetachInterface("FacebookPromoMenu");
		}
		isTechnicalWorkOnServer = false;
		Catalogs.LoadFromServer((bool isLoadingSuccessful) =>
		{
			if (!isLoadingSuccessful)
			{
				ConnectionManager.Logout(null);
				isConnectedToServer = false;
				OnDisconnectDelegate(DisconnectReason.CatalogsLoadingError);
				return;
			}
			ServerOperations.GetPlayerInfo(OnPlayerInfoReceived);
		});
	}

	private static void OnPlayerInfoReceived(string playerInfo)
	{
		IDictionary data = (IDictionary)MiniJSON_dortador.jsonDecode(playerInfo);
		PlayerData.preferences = new PlayerData();
		PlayerData.preferences.SetPlayerInfo(data);

		IDictionary socialData = data.Contains("social_data") ? (IDictionary)data["social_data"] : new Hashtable();
		SetLinkedSocialIds(socialData);
		// A social network signed in on this device but not yet linked to this account gets linked
		// (or offers the choice of account) before the game goes on.
		FacebookLogic.CheckFacebookIdentity(() =>
		{
			GooglePlayLogic.CheckGooglePlayIdentity(() =>
			{
				GameCenterLogic.CheckIdentity(OnLoginCompleted, socialData);
			}, socialData);
		}, socialData);
	}

	/// <summary>
	/// The social accounts linked to this account on the server: "fbId", "gpsId", "gcId", "vkId",
	/// "okId", "msId" in the player info's social data.
	/// </summary>
	private static void SetLinkedSocialIds(IDictionary socialData)
	{
		string[] dataKeys = new string[] { "fbId", "gpsId", "gcId", "vkId", "okId", "msId" };
		string[] socialKeys = new string[] { "fb", "gp", "gc", "vk", "ok", "ms" };
		linkedSocialIds.Clear();
		for (int i = 0; i < dataKeys.Length; i++)
		{
			if (socialData.Contains(dataKeys[i]))
			{
				linkedSocialIds[socialKeys[i]] = (string)socialData[dataKeys[i]];
			}
		}
	}

	private static void OnLoginCompleted()
	{
		isLoginInProcess = false;
		MainInterface.TrySendDeviceInfo();
		SendToServerInviteStatus();
		// Purchases paid for while the credit could not reach the server are credited now.
		PurchaseHelper.ProcessSavedPurchases();
		// The friends in the game come with any login; those of signed-in networks join them.
		FriendsManager.GetInitialFriendData(null);

		if (GuideManager.IsMainGuideEnded())
		{
			BaseMenu.ShowGround<BattleMapMenu>();
		}
		else
		{
			GuideManager.ShowMainGuide();
		}
		// The menu runs the guides once the notices saved from the last session are shown.
		InGameNotifications.CallNotificationLoop();
		onConnectCallBack();
		CheckLicence();
	}

	/// <summary>
	/// When the server asks for it, the store checks this copy's licence and the server gets its
	/// answer.
	/// </summary>
	private static void CheckLicence()
	{
		ServerOperations.IsNeedCheckLisence((bool isNeedCheck) =>
		{
			if (isNeedCheck)
			{
				LicenseCheckComponent.CheckLicense(ServerOperations.SendLisenceCheckResult);
			}
		});
	}

	/// <summary>
	/// The sign-in failed or the connection ended: the login screen gets its buttons back and the
	/// player is told why.
	/// </summary>
	public static void OnDisconnectDelegate(DisconnectReason reason)
	{
		Debug.Log("Disconnect: " + reason);
		isLoginInProcess = false;
		if (reason == DisconnectReason.TechnicalWork)
		{
			isTechnicalWorkOnServer = true;
		}
		WaitAsyncOperationLayer.HideIfExist();
		LoginLayer.ChangeState(ConnectionManager.LoginType.Logout);

		LocalizationEnum message;
		switch (reason)
		{
		case DisconnectReason.Logout:
			return;
		case DisconnectReason.NetworkError:
			message = LocalizationEnum.NoInternetConnection;
			break;
		case DisconnectReason.TechnicalWork:
			// The maintenance notice stays until MainInterface's reconnect timer gets through.
			FacebookPromoMenu.CreateFacebookPromoMenu("FacebookPromoMenu");
			FacebookPromoMenu.ShowTechnicalModeMenu();
			return;
		case DisconnectReason.AnotherClientLoggined:
			message = LocalizationEnum.AnotherClientLogined;
			break;
		default:
			message = LocalizationEnum.Disconnect;
			break;
		}
		DialogLayer.ShowWithText(Localizations.GetString(message));
	}

	/// <summary>
	/// Signs out of the way the player signed in; with no social network left, the session ends and
	/// the auto-login starts again.
	/// </summary>
	public static void Logout(ConnectionManager.LoginType loginType)
	{
		switch (loginType)
		{
		case ConnectionManager.LoginType.ByFacebook:
			FacebookLogic.FacebookLogOut();
			break;
		case ConnectionManager.LoginType.ByGooglePlay:
			GooglePlayLogic.GPLogOut();
			break;
		case ConnectionManager.LoginType.ByGameCenter:
			GameCenterLogic.GCLogout();
			break;
		case ConnectionManager.LoginType.ByVK:
			VKLogic.VKLogOut();
			break;
		case ConnectionManager.LoginType.ByOK:
			OKLogic.OKLogOut();
			break;
		default:
			ConnectionManager.Logout((string response) =>
			{
				isConnectedToServer = false;
				StartAutoLogin();
			});
			break;
		}
	}

	/// <summary>
	/// The player signed in to a social account that differs from the one linked to this account:
	/// the server is asked to link it, and its answer offers the choice of account.
	/// </summary>
	public static void ShowConflictDialog(string playerId, string socialId, ConnectionManager.LoginType loginType)
	{
		Debug.Log("Account " + playerId + " is linked to another " + loginType + " id than " + socialId);
		string[] link = GetLinkCommand(loginType);
		ServerOperations.CallUniversallCommand(link[0], new string[] { link[1] }, new string[] { socialId }, (string serverResponse) =>
		{
			ProcessLinkResult(serverResponse, loginType, null);
		});
	}

	/// <summary>
	/// The server's answer to linking a social account: linked, or (with merge_data) the account
	/// belongs to another player and the player chooses which one stays. Then callBack, else
	/// onConnectCallBack, runs.
	/// </summary>
	public static void ProcessLinkResult(string serverResponse, ConnectionManager.LoginType loginType, Action callBack)
	{
		IDictionary data = MiniJSON_dortador.jsonDecode(serverResponse) as IDictionary;
		if (data != null && data.Contains("merge_data"))
		{
			WaitAsyncOperationLayer.HideIfExist();
			ChooseAccountDialogLayer.Show((IDictionary)data["account_data"], (IDictionary)data["merge_data"]);
			return;
		}
		if (serverResponse != "OperationFailed")
		{
			string key = GetSocialKey(loginType);
			if (loginedSocialIds.ContainsKey(key))
			{
				linkedSocialIds[key] = loginedSocialIds[key];
			}
			SetAccountLinked(loginType);
			GamePreferences.SavePreferences();
			FriendsManager.GetInitialFriendData(null);
		}
		if (callBack != null)
		{
			callBack();
		}
		else
		{
			onConnectCallBack();
		}
	}

	/// <summary>
	/// Tells the server whether the player came by a Facebook invitation, once that is known and a
	/// session is open.
	/// </summary>
	public static void SendToServerInviteStatus()
	{
		if (FacebookLogic.isUserInvited.HasValue && isConnectedToServer)
		{
			PlayerData.preferences.isPlayerInvited = FacebookLogic.isUserInvited.Value;
			ServerOperations.UpdateUseStatisticsOnServer();
		}
	}

	private static string GetSocialKey(ConnectionManager.LoginType loginType)
	{
		switch (loginType)
		{
		case ConnectionManager.LoginType.ByFacebook:
			return "fb";
		case ConnectionManager.LoginType.ByGooglePlay:
			return "gp";
		case ConnectionManager.LoginType.ByGameCenter:
			return "gc";
		case ConnectionManager.LoginType.ByVK:
			return "vk";
		case ConnectionManager.LoginType.ByOK:
			return "ok";
		case ConnectionManager.LoginType.ByXboxLive:
			return "ms";
		}
		return loginType.ToString();
	}

	private static void SetAccountLinked(ConnectionManager.LoginType loginType)
	{
		switch (loginType)
		{
		case ConnectionManager.LoginType.ByFacebook:
			GamePreferences.gamePreferences.isFBAccountLinked = true;
			break;
		case ConnectionManager.LoginType.ByGooglePlay:
			GamePreferences.gamePreferences.isGPAccountLinked = true;
			break;
		case ConnectionManager.LoginType.ByGameCenter:
			GamePreferences.gamePreferences.isGameCenterLinked = true;
			break;
		case ConnectionManager.LoginType.ByVK:
			GamePreferences.gamePreferences.isVKAccountLinked = true;
			break;
		case ConnectionManager.LoginType.ByOK:
			GamePreferences.gamePreferences.isOKAccountLinked = true;
			break;
		case ConnectionManager.LoginType.ByXboxLive:
			GamePreferences.gamePreferences.isXboxAccountLinked = true;
			break;
		}
	}

	/// <summary>
	/// The server command that links a social account of this type, and its parameter.
	/// </summary>
	private static string[] GetLinkCommand(ConnectionManager.LoginType loginType)
	{
		switch (loginType)
		{
		case ConnectionManager.LoginType.ByFacebook:
			return new string[] { ServerOperations.LINK_FACEBOOK_ACCOUNT, "facebook_login" };
		case ConnectionManager.LoginType.ByGooglePlay:
			return new string[] { ServerOperations.LINK_GP_ACCOUNT, "gp_id" };
		case ConnectionManager.LoginType.ByGameCenter:
			return new string[] { ServerOperations.LINK_GAMECENTER_ACCOUNT, "gc_id" };
		case ConnectionManager.LoginType.ByVK:
			return new string[] { ServerOperations.LINK_VK_ACCOUNT, "vk_id" };
		case ConnectionManager.LoginType.ByOK:
			return new string[] { ServerOperations.LINK_OK_ACCOUNT, "ok_id" };
		default:
			return new string[] { ServerOperations.LINK_MS_ACCOUNT, "ms_id" };
		}
	}
}
