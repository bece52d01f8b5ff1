/*
 * Signing in to VK takes these steps. VKLogin reports a disconnect and stops if the network or
 * server is unavailable. Otherwise it runs the plugin sign-in through StartVKLoginSequence, or
 * connects at once. A sign-in the plugin accepts goes through OnLoginSuccess, which records the VK
 * id in LoginManager and then runs the branch for connected or not connected. VKLogOut removes
 * only the "vk" entry and ends the server session once no social sign-in is left.
 */
using UnityEngine;

/// <summary>
/// VK sign-in, keyed "vk" in the social id dictionaries. The VK plugin signs in and loads the user
/// and the friends into VKData; then this connects with the VK id, links it to the current account,
/// or shows a conflict, as FacebookLogic does.
/// </summary>
public class VKLogic
{
	/// <summary>
	/// Returns false only after reporting a network error or technical work; otherwise true,
	/// whether the plugin sign-in starts or the connection is made at once.
	/// </summary>
	public static bool VKLogin()
	{
		Debug.Log("VK login, isVKLogined:" + LoginManager.isVKLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer);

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

		// With a login already running, or VK already signed in, no second plugin sequence starts;
		// the else branch connects instead.
		if (!LoginManager.isLoginInProcess && !LoginManager.isVKLogined)
		{
			LoginManager.isLoginInProcess = true;

			StartVKLoginSequence(new ResultAction(() =>
			{
				if (LoginManager.isConnectedToServer)
				{
					if (GamePreferences.gamePreferences.isVKAccountLinked)
					{
						// A stored link to another VK account needs the player to choose.
						if (VKData.userInfo.socialId != LoginManager.linkedSocialIds["vk"])
						{
							LoginManager.ShowConflictDialog(ConnectionManager.ClientToken.ToString(), VKData.userInfo.socialId, ConnectionManager.LoginType.ByVK);
						}
						else
						{
							FriendsManager.GetInitialFriendData(null);
							LoginManager.onConnectCallBack();
						}
					}
					else
					{
						// No link stored yet: the server links the VK id to the current account,
						// and LoginManager handles its answer.
						ServerOperations.GetLinkVKId(VKData.userInfo.socialId, (string serverResponce) =>
						{
							LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByVK, null);
						});
					}
				}
				else
				{
					ConnectWithVK();
				}
			}), new ResultAction(() =>
			{
				// A refused sign-in clears the stored VK login and link, returns to the login menu
				// and frees isLoginInProcess for another try.
				GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
				GamePreferences.gamePreferences.isVKAccountLinked = false;
				GamePreferences.SavePreferences();

				BaseMenu.ShowGround<LoginMenuUI>();
				LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
				LoginManager.isLoginInProcess = false;
			}));
		}
		else
		{
			LoginManager.Connect(ConnectionManager.LoginType.ByVK, VKData.userInfo.socialId, string.Empty);
		}
		return true;
	}

	public static void VKLogOut()
	{
		VKComponent.Logout();

		LoginManager.isVKLogined = false;

		LoginManager.loginedSocialIds.Remove("vk");
		FriendsManager.ProcessSocialLogout("vk");

		// The server session is closed only when no social sign-in remains.
		if (LoginManager.loginedSocialIds.Count == 0)
		{
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
			GamePreferences.SavePreferences();

			// Once the server confirms the logout, the client counts itself disconnected and
			// starts the auto-login.
			ConnectionManager.Logout((string res) =>
			{
				LoginManager.isConnectedToServer = false;
				Debug.Log("Logout VK user on server:" + res);
				LoginManager.StartAutoLogin();
			});
		}
		else
		{
			// Other social sign-ins remain, so friends are reloaded and the connect callback runs
			// as after a login.
			FriendsManager.GetInitialFriendData(null);
			LoginManager.onConnectCallBack();
		}
	}

	private static void StartVKLoginSequence(ResultAction successAction, ResultAction errorAction)
	{
		VKComponent.Login((VKComponent.TransactionResult loginResult) =>
		{
			if (loginResult == VKComponent.TransactionResult.Accepted)
			{
				OnLoginSuccess(successAction);
			}
			else
			{
				Debug.Log("VK LOGIN FAILED");
				errorAction();
			}
		});
	}

	private static void OnLoginSuccess(ResultAction successAction)
	{
		LoginManager.loginedSocialIds.Add("vk", VKData.userInfo.socialId);
		LoginManager.isVKLogined = true;
		// Cleared before successAction, so anything it starts sees no login in progress.
		LoginManager.isLoginInProcess = false;

		successAction();
	}

	private static void ConnectWithVK()
	{
		Debug.Log("Connecting with VK");

		GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByVK;
		GamePreferences.gamePreferences.isVKAccountLinked = true;
		GamePreferences.SavePreferences();

		LoginManager.Connect(ConnectionManager.LoginType.ByVK, VKData.userInfo.socialId, string.Empty);
	}
}
