using UnityEngine;

/// <summary>
/// Xbox Live sign-in, keyed "ms" in the social id dictionaries. The Xbox Live plugin signs in and
/// loads the user and the friends into XboxLiveData; then this connects with the Xbox id, links it
/// to the current account, or shows a conflict, as FacebookLogic does. The sign-in can drop while
/// isXboxLogined stays set, so a new sign-in replaces the stored id.
/// </summary>
public class XboxLiveLogic
{
	public static bool XboxLiveLogin()
	{
		Debug.Log("Xbox Live login, isXboxLogined:" + LoginManager.isXboxLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer);

		if (!BaseFunctions.IsNetworkAvailable())
		{
			LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
			return false;
		}

		if (LoginManager.isTechnicalWorkOnServer)
		{
			LoginManager.OnDisconnectDelegate(DisconnectReason.TechnicalWork);
			return false;
		}

		if (!LoginManager.isLoginInProcess && !(LoginManager.isXboxLogined && XboxLiveComponent.isXboxConnected()))
		{
			LoginManager.isLoginInProcess = true;

			StartXboxLoginSequence(new ResultAction(ProcessSignedInUser), new ResultAction(() =>
			{
				GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
				GamePreferences.gamePreferences.isXboxAccountLinked = false;
				GamePreferences.SavePreferences();

				BaseMenu.ShowGround<LoginMenuUI>();
				LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
				LoginManager.isLoginInProcess = false;
			}));
		}
		else
		{
			LoginManager.Connect(ConnectionManager.LoginType.ByXboxLive, XboxLiveData.user.socialId, string.Empty);
		}
		return true;
	}

	/// <summary>
	/// The plugin lets the player pick another Xbox account. If none is picked, the current one
	/// stays signed in and only the connect callback runs.
	/// </summary>
	public static void SwitchAccount()
	{
		XboxLiveComponent.SwitchAccount((bool isSwitched) =>
		{
			if (!isSwitched)
			{
				LoginManager.onConnectCallBack();
				return;
			}
			FriendsManager.ProcessSocialLogout("ms");
			LoginManager.loginedSocialIds["ms"] = XboxLiveData.user.socialId;
			ProcessSignedInUser();
		});
	}

	private static void StartXboxLoginSequence(ResultAction successAction, ResultAction errorAction)
	{
		XboxLiveComponent.Login((bool isLoggedIn) =>
		{
			if (isLoggedIn)
			{
				LoginManager.loginedSocialIds["ms"] = XboxLiveData.user.socialId;
				LoginManager.isXboxLogined = true;
				LoginManager.isLoginInProcess = false;

				successAction();
			}
			else
			{
				Debug.Log("Xbox Live LOGIN FAILED");
				errorAction();
			}
		});
	}

	/// <summary>
	/// Already connected: the same linked id just continues, a different id raises the conflict
	/// dialog, and no link yet asks the server to add one. Not connected: Xbox Live becomes the
	/// login.
	/// </summary>
	private static void ProcessSignedInUser()
	{
		if (LoginManager.isConnectedToServer)
		{
			if (GamePreferences.gamePreferences.isXboxAccountLinked)
			{
				if (XboxLiveData.user.socialId != LoginManager.linkedSocialIds["ms"])
				{
					LoginManager.ShowConflictDialog(ConnectionManager.ClientToken.ToString(), XboxLiveData.user.socialId, ConnectionManager.LoginType.ByXboxLive);
				}
				else
				{
					FriendsManager.GetInitialFriendData(null);
					LoginManager.onConnectCallBack();
				}
			}
			else
			{
				ServerOperations.CallUniversallCommand(ServerOperations.LINK_MS_ACCOUNT, new string[] {"ms_id"},
					new string[] {XboxLiveData.user.socialId}, (string serverResponce) =>
				{
					LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByXboxLive, null);
				});
			}
		}
		else
		{
			Debug.Log("Connecting with Xbox Live");

			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByXboxLive;
			GamePreferences.gamePreferences.isXboxAccountLinked = true;
			GamePreferences.SavePreferences();

			LoginManager.Connect(ConnectionManager.LoginType.ByXboxLive, XboxLiveData.user.socialId, string.Empty);
		}
	}
}
