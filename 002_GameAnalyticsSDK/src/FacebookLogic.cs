/*
 * Drives Facebook sign-in and ties it to the server account. FacebookLogin checks network and
 * server state, then runs StartFBLoginSequence, which opens the session, fetches the user and then
 * the friends. On success it connects with the Facebook id, links that id to the current account,
 * or raises a conflict when the id differs from the linked one. OnLoginSuccess and FacebookLogOut
 * keep LoginManager's shared flags and the "fb" entry of loginedSocialIds in step, while
 * GamePreferences saves the login type and link flag. CheckFacebookIdentity compares the server's
 * stored Facebook id with the local one and re-links on a mismatch before continuing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookLogic
{
	/// <summary>
	/// Seconds the iOS path waits before it treats a login that is still running as failed; the
	/// Timer in FacebookLogin uses it.
	/// </summary>
	private const float iosFbLoginWaitTime = 30f;

	/// <summary>
	/// Null until FacebookRequestHandler runs; after that, true when the start parameters carried a
	/// request id and false otherwise.
	/// </summary>
	public static bool? isUserInvited = null;
    private static ConnectionManager.ConnectReceiver connectEndvokedDelegate = null;
    private static Action connectionErrorAction = null;

    private static ResultAction loginSuccessAction = null;
    private static ResultAction loginErrorAction = null;
    
    private static ServerResponseDelegate linkingCallBack = null;

    /// <summary>
    /// Asks for user_friends plus any extra permissions, opens the session and, on success, loads
    /// user and friends data before calling successAction. For example, extra {"email"} gives the
    /// list user_friends,email. Only Successful and Fail results are handled; any other opening
    /// result calls neither callback.
    /// </summary>
    public static void StartFBLoginSequence(ResultAction successAction, ResultAction errorAction, string[] additionalPermissions = null)
    {
        string[] default_permissions = new string[] { "user_friends" };

        if (additionalPermissions != null) {
            List<string> permission_set = new List<string>();
            permission_set.AddRange(default_permissions);
            permission_set.AddRange(additionalPermissions);
            default_permissions = permission_set.ToArray();
        }

        Debug.Log("Facebook Opening Session with permissions:" + string.Join(",", default_permissions));

        FacebookComponent.OpenSessionWithLogin((FacebookComponent.TransactionResult openingResult) => {
            if (openingResult == FacebookComponent.TransactionResult.Successful) {
                GetFBUserAndFriends(successAction, errorAction);
            } else if (openingResult == FacebookComponent.TransactionResult.Fail) {
                Debug.Log("Facebook LOGIN FAILED");
                errorAction();
            }
        }, default_permissions);
    }
    
    /// <summary>
    /// Chains two async calls: user data must succeed before friends are requested, and
    /// successAction runs only after both succeed. Fail at either step calls errorAction; any other
    /// result calls nothing.
    /// </summary>
    private static void GetFBUserAndFriends(ResultAction successAction, ResultAction errorAction)
    {
        FacebookComponent.GetUserDataAsync((FacebookComponent.TransactionResult getUserDataResult) => {
            if (getUserDataResult == FacebookComponent.TransactionResult.Successful) {
                FacebookComponent.SortFriendsAlphabetically(true);

                FacebookComponent.GetFriendsDataAsync((FacebookComponent.TransactionResult getFriendsResult) => {
                    Debug.Log("FB get friends data: " + getFriendsResult);

                    if (getFriendsResult == FacebookComponent.TransactionResult.Successful) {
                        OnLoginSuccess(successAction);
                    } else if (getFriendsResult == FacebookComponent.TransactionResult.Fail) {
                        errorAction();
                    }
                });
            } else if (getUserDataResult == FacebookComponent.TransactionResult.Fail) {
                errorAction();
            }
        });
    }

    /// <summary>
    /// Records the Facebook id under "fb" and clears the in-process flag before the callback, so
    /// the callback already sees the user as logged in. Dictionary.Add throws if an "fb" entry is
    /// still present; FacebookLogOut is what removes it.
    /// </summary>
    private static void OnLoginSuccess(ResultAction successAction)
    {
        LoginManager.loginedSocialIds.Add("fb", FacebookData.userFacebookBaseInfo.socialId);
        LoginManager.isFacebookLogined = true;
        LoginManager.isLoginInProcess = false;

        successAction.Invoke();
    }

    /// <summary>
    /// Closes the session and drops the "fb" identity. If no other social login remains, the saved
    /// login type becomes Logout and the server session is ended, after which auto-login restarts.
    /// Otherwise friends are reloaded for the remaining identities and the connect callback fires
    /// again.
    /// </summary>
    public static void FacebookLogOut()
    {
        FacebookComponent.CloseSession();

        LoginManager.isFacebookLogined = false;

        LoginManager.loginedSocialIds.Remove("fb");
        FriendsManager.ProcessSocialLogout("fb");

        if (LoginManager.loginedSocialIds.Count == 0) {
            GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
            GamePreferences.SavePreferences();

            ConnectionManager.Logout((string res) => {
                LoginManager.isConnectedToServer = false;
                Debug.Log("Logout fb user on server:" + res);
                LoginManager.StartAutoLogin();
            });
        } else {
            FriendsManager.GetInitialFriendData(null);
            LoginManager.onConnectCallBack();
        }
    }

	/// <summary>
	/// Returns false only when the network is down or the server is under technical work, after
	/// reporting the reason; otherwise it returns true while the login continues asynchronously. If
	/// a login is already running or Facebook is already logged in, it skips the sequence and
	/// connects straight to the server with the known Facebook id.
	/// </summary>
	public static bool FacebookLogin(string[] additionalPermissions = null)
	{
		Debug.Log("Facebook login");

		if (!BaseFunctions.IsNetworkAvailable()) {
			LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
			return false;
		}

        if (LoginManager.isTechnicalWorkOnServer) {
            LoginManager.OnDisconnectDelegate(DisconnectReason.TechnicalWork);
            return false;
        }

		if (!LoginManager.isLoginInProcess && !LoginManager.isFacebookLogined)
		{
            LoginManager.isFacebookLogined = false;
            LoginManager.isLoginInProcess = true;
            
            // On iOS a timer fires after iosFbLoginWaitTime seconds; if the login has not finished
            // by then, the login menu is shown and a network error is reported.
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                Timer.Add(iosFbLoginWaitTime, () => {
                    if (LoginManager.isLoginInProcess) {
                        Debug.Log("Facebook LOGIN FAILED");
                        BaseMenu.ShowGround<LoginMenuUI>();
                        LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
                    }
                });
            }
            
            // Picks the delayed link path when ConnectionManager holds a client token other than
            // -1, and the delayed login path otherwise.
            if (ConnectionManager.ClientToken != -1) {
				FacebookDelayedLogic.SetLink();
            } else {
				FacebookDelayedLogic.SetLogin();
            }
            
            // Success path: when already connected, the new Facebook id is checked against the
            // linked one or linked for the first time; when not connected, the game connects using
            // Facebook as its login type.
            StartFBLoginSequence(new ResultAction(() => {
                if (LoginManager.isConnectedToServer) {/*смена акка*/
                    if (GamePreferences.gamePreferences.isFBAccountLinked) {
                        foreach (KeyValuePair<string, string> pair in LoginManager.linkedSocialIds) {
                            Debug.Log(pair.Key + ":" + pair.Value);
                        }
                        Debug.Log("l:" + LoginManager.linkedSocialIds["fb"] + " - " + FacebookData.userFacebookBaseInfo.socialId);
                        // A Facebook id that differs from the one linked to this account opens the
                        // conflict dialog with the current client token. The same id just
                        // refreshes friends and re-runs the connect callback.
                        if (FacebookData.userFacebookBaseInfo.socialId != LoginManager.linkedSocialIds["fb"]) {
                            LoginManager.ShowConflictDialog(ConnectionManager.ClientToken.ToString(), FacebookData.userFacebookBaseInfo.socialId, ConnectionManager.LoginType.ByFacebook);
                        } else {
                            FriendsManager.GetInitialFriendData(null);
                            LoginManager.onConnectCallBack();
                        }
                    } else {
                        // No link saved yet: asks the server to add one, passing the Facebook id
                        // as the facebook_login parameter, and lets ProcessLinkResult handle the
                        // reply.
                        ServerOperations.CallUniversallCommand("add_facebook_link", new string[] {"facebook_login"},
                            new string[] {FacebookData.userFacebookBaseInfo.socialId}, (string serverResponce) => {

                            LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByFacebook, null);
                        });
                    }
                } else {
                    ConnectWithFacebook();
                }
            }), new ResultAction(() => {
                // Error path: forgets the Facebook link and login type in saved preferences,
                // returns to the login menu and clears the in-process flag so a new attempt can
                // start.
                GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
		        GamePreferences.gamePreferences.isFBAccountLinked = false;
                GamePreferences.SavePreferences();

                BaseMenu.ShowGround<LoginMenuUI>();
                LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
                LoginManager.isLoginInProcess = false;
            }), additionalPermissions);

        } else {
            LoginManager.Connect(ConnectionManager.LoginType.ByFacebook, FacebookData.userFacebookBaseInfo.socialId, string.Empty);
		}
		return true;
	}

    /// <summary>
    /// Saves Facebook as the login type and marks the account linked before connecting with the
    /// Facebook id.
    /// </summary>
    private static void ConnectWithFacebook()
    {
        Debug.Log("Connecting with Facebook");

        GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByFacebook;
        GamePreferences.gamePreferences.isFBAccountLinked = true;
        GamePreferences.SavePreferences();

        LoginManager.Connect(ConnectionManager.LoginType.ByFacebook, FacebookData.userFacebookBaseInfo.socialId, string.Empty);
    }

    /// <summary>
    /// Clears the pending-link flag and starts a login with the default permissions only.
    /// </summary>
    public static void DelayedFacebookConnect()
    {
        FacebookDelayedLogic.isNeedLink = false;

        FacebookLogin();
    }
    
    /// <summary>
    /// Sets the invite status from whether a "requestid" key is present, whatever its value, then
    /// reports the status to the server.
    /// </summary>
    public static void FacebookRequestHandler(Dictionary<string, string> intentStartParamters)
	{
		if (intentStartParamters.ContainsKey("requestid")) {
			isUserInvited = true;
		} else {
			isUserInvited = false;
		}
		LoginManager.SendToServerInviteStatus();
	}

    /// <summary>
    /// Acts only when a Facebook link is saved locally but the current session did not log in with
    /// Facebook; otherwise callBack runs at once. If the server data has an fbId, it compares that
    /// id with the logged-in one, logging in first when a usable token exists (non-empty and not
    /// "expired"). Without an fbId it links the current Facebook id.
    /// </summary>
    public static void CheckFacebookIdentity(Action callBack, IDictionary social_data)
    {
        //key : fbId

        Debug.Log("fb_identity - isLogined:" + LoginManager.isFacebookLogined + ", fb_id:" + social_data["fbId"]);
        if (GamePreferences.gamePreferences.isFBAccountLinked && GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByFacebook) {
            if (social_data.Contains("fbId")) {
                string linked_fb_id = social_data["fbId"] as string;

                string logined_fb_id = string.Empty;
                if (LoginManager.loginedSocialIds.ContainsKey("fb")) {
                    logined_fb_id = LoginManager.loginedSocialIds["fb"];
                    CompareAndLink(linked_fb_id, logined_fb_id, callBack);
                } else {
                    string fbToken = FacebookComponent.getToken();
                    // Without a usable token no login is attempted and the check simply continues.
                    if (!string.IsNullOrEmpty(fbToken) && fbToken != "expired") {
                        StartFBLoginSequence(() => { CompareAndLink(linked_fb_id, FacebookData.userFacebookBaseInfo.socialId, callBack); }, () => { callBack(); });
                    } else {
                        callBack();
                    }
                }
            } else {
                Debug.Log("Linking facebook");
                ServerOperations.CallUniversallCommand("add_facebook_link", new string[] {"facebook_login"},
                    new string[] {FacebookData.userFacebookBaseInfo.socialId}, (string serverResponce) => {
                    LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByFacebook, () => {
                        callBack();
                    });
                });
            }
        } else {
            callBack();
        }
    }

	/// <summary>
	/// When the ids differ it sends add_facebook_link with FacebookData's current id, not the
	/// logined_fb_id argument, and continues after ProcessLinkResult. Equal ids continue at once.
	/// </summary>
	private static void CompareAndLink(string linked_fb_id, string logined_fb_id, Action callBack)
	{
        if (linked_fb_id != logined_fb_id) {
            Debug.Log("Linking facebook rewriting id");
            ServerOperations.CallUniversallCommand("add_facebook_link", new string[] {"facebook_login"},
                new string[] {FacebookData.userFacebookBaseInfo.socialId}, (string serverResponce) => {
                LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByFacebook, () => {
                    callBack();
                });
            });
        } else {
            callBack();
        }
		
	}
}
