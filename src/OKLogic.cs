/*
 * OKLogin first checks the network and the server's technical work, then either runs the plugin
 * sign-in or, when one is done or still running, connects at once with the OK id in OKData. Once
 * the plugin accepts, the id is added to loginedSocialIds and the flags are set before the
 * follow-up runs. A player already on the server is then checked against the linked id or gets it
 * linked; anyone else connects by OK. A failed sign-in clears the saved login type and link and
 * returns to the login menu, and OKLogOut ends the server session only when no other social
 * sign-in remains.
 */
using UnityEngine;

/// <summary>
/// Odnoklassniki sign-in, keyed "ok" in the social id dictionaries. The OK plugin signs in and
/// loads the user and the friends into OKData; then this connects with the OK id, links it to the
/// current account, or shows a conflict, as FacebookLogic does.
/// </summary>
public class OKLogic
{
	public static bool OKLogin()
	{
		Debug.Log("OK login, isOKLogined:" + LoginManager.isOKLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer);

		if (!BaseFunctions.IsNetworkAvailable())
		{
			LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
			// false means no sign-in was tried; the disconnect handler has already been told why.
			return false;
		}

		if (LoginManager.isTechnicalWorkOnServer)
		{
			LoginManager.OnDisconnectDelegate(DisconnectReason.TechnicalWork);
			return false;
		}

		if (!LoginManager.isLoginInProcess && !LoginManager.isOKLogined)
		{
			// Cleared in OnLoginSuccess or in the error action, so a second call in the meantime
			// takes the connect branch below.
			LoginManager.isLoginInProcess = true;

			StartOKLoginSequence(new ResultAction(() =>
			{
				if (LoginManager.isConnectedToServer)
				{
					if (GamePreferences.gamePreferences.isOKAccountLinked)
					{
						// A stored link to another OK account needs the player to choose.
						if (OKData.userOKBaseInfo.socialId != LoginManager.linkedSocialIds["ok"])
						{
							LoginManager.ShowConflictDialog(ConnectionManager.ClientToken.ToString(), OKData.userOKBaseInfo.socialId, ConnectionManager.LoginType.ByOK);
						}
						else
						{
							FriendsManager.GetInitialFriendData(null);
							LoginManager.onConnectCallBack();
						}
					}
					else
					{
						// Not linked yet: the server ties the OK id to the account now signed in,
						// and ProcessLinkResult handles its reply.
						ServerOperations.CallUniversallCommand(ServerOperations.LINK_OK_ACCOUNT, new string[] {"ok_id"},
							new string[] {OKData.userOKBaseInfo.socialId}, (string serverResponce) =>
						{
							LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByOK, null);
						});
					}
				}
				else
				{
					ConnectWithOK();
				}
			}), new ResultAction(() =>
			{
				// The stored login type and link are cleared and saved, so the player is back at
				// the login menu signed out.
				GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
				GamePreferences.gamePreferences.isOKAccountLinked = false;
				GamePreferences.SavePreferences();

				BaseMenu.ShowGround<LoginMenuUI>();
				LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
				LoginManager.isLoginInProcess = false;
			}));
		}
		else
		{
			LoginManager.Connect(ConnectionManager.LoginType.ByOK, OKData.userOKBaseInfo.socialId, string.Empty);
		}
		// true only tells that the checks passed; the sign-in's outcome comes through the
		// callbacks.
		return true;
	}

	public static void OKLogOut()
	{
		OKComponent.Logout();

		LoginManager.isOKLogined = false;

		LoginManager.loginedSocialIds.Remove("ok");
		FriendsManager.ProcessSocialLogout("ok");

		// The server session is closed only when no social sign-in remains.
		if (LoginManager.loginedSocialIds.Count == 0)
		{
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
			GamePreferences.SavePreferences();

			ConnectionManager.Logout((string res) =>
			{
				LoginManager.isConnectedToServer = false;
				Debug.Log("Logout OK user on server:" + res);
				LoginManager.StartAutoLogin();
			});
		}
		else
		{
			// Another social sign-in keeps the session, so the friends are reloaded and the
			// connect callback runs again.
			FriendsManager.GetInitialFriendData(null);
			LoginManager.onConnectCallBack();
		}
	}

	private static void StartOKLoginSequence(ResultAction successAction, ResultAction errorAction)
	{
		OKComponent.Login((OKComponent.TransactionResult loginResult) =>
		{
			if (loginResult == OKComponent.TransactionResult.Accepted)
			{
				OnLoginSuccess(successAction);
			}
			else
			{
				Debug.Log("OK LOGIN FAILED");
				errorAction();
			}
		});
	}

	private static void OnLoginSuccess(ResultAction successAction)
	{
		LoginManager.loginedSocialIds.Add("ok", OKData.userOKBaseInfo.socialId);
		LoginManager.isOKLogined = true;
		// Cleared before successAction, which may start a connect or a link request.
		LoginManager.isLoginInProcess = false;

		successAction();
	}

	private static void ConnectWithOK()
	{
		Debug.Log("Connecting with OK");

		// Saved as a linked OK login before the connect starts.
		GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByOK;
		GamePreferences.gamePreferences.isOKAccountLinked = true;
		GamePreferences.SavePreferences();

		LoginManager.Connect(ConnectionManager.LoginType.ByOK, OKData.userOKBaseInfo.socialId, string.Empty);
	}
}
