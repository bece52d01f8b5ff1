/*
 * Drives Game Center sign-in and ties it to the server account, following the same pattern as the
 * Facebook flow but under the "gc" key. GCLogin checks network and server state.
 * StartCGLoginSequence then logs in if needed, loads friends and records the id through
 * OnLoginSuccess. After that, the success branch connects, links or raises a conflict. GCLogout
 * undoes the shared LoginManager state and logs out of the server when no social login remains,
 * while CheckIdentity and LinkToServerAccount keep the server's stored Game Center id in line with
 * the logged-in one.
 */
using System;
using System.Collections;
using UnityEngine;
using WinPlugin;

public class GameCenterLogic {
    private static ResultAction successAction = null;
    private static ResultAction errorAction = null;

    private static ConnectionManager.ConnectReceiver connectEndvokedDelegate = null;
    private static Action connectionErrorAction = null;

	/// <summary>
	/// Returns false only after reporting no network or technical work; otherwise it returns true.
	/// A login already in progress, or an existing Game Center login, skips the sequence and
	/// connects with the known id. Unlike the Facebook path, there is no iOS timeout here.
	/// </summary>
	public static bool GCLogin()
    {
        Debug.Log("Game Center login, is logined:" + LoginManager.isGameCenterLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer);
        
        if (!BaseFunctions.IsNetworkAvailable()) {
            LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
            return false;
        }

        if (LoginManager.isTechnicalWorkOnServer) {
            LoginManager.OnDisconnectDelegate(DisconnectReason.TechnicalWork);
            return false;
        }

        if (!LoginManager.isLoginInProcess && !LoginManager.isGameCenterLogined) { 
            LoginManager.isLoginInProcess = true;

            // Success path: connected sessions compare against the server link or create it;
            // unconnected sessions connect using Game Center.
            StartCGLoginSequence(new ResultAction(() => {
                if (LoginManager.isConnectedToServer) {
                    if (GamePreferences.gamePreferences.isGameCenterLinked) {
                        // An id that differs from the linked one opens the conflict dialog; the
                        // same id refreshes friends and re-runs the connect callback.
                        if (GameCenterComponent.user_data.socialId != LoginManager.linkedSocialIds["gc"]) {
                            LoginManager.ShowConflictDialog(ConnectionManager.ClientToken.ToString(), GameCenterComponent.user_data.socialId, ConnectionManager.LoginType.ByGameCenter);
                        } else {
                            FriendsManager.GetInitialFriendData(null);
                            LoginManager.onConnectCallBack();
                        }
                    } else {
                        // No link saved yet: the link request goes to the server, and the connect
                        // callback runs after ProcessLinkResult.
                        LinkToServerAccount(() => {
                            LoginManager.onConnectCallBack();
                        });
                    }
                } else {
                    ConnectWithCG();
                }
            }), new ResultAction(() => {
                // Error path: clears the saved link and login type, returns to the login menu and
                // clears the in-process flag.
                GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
                GamePreferences.gamePreferences.isGameCenterLinked = false;
                GamePreferences.SavePreferences();

                BaseMenu.ShowGround<LoginMenuUI>();
                LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
                LoginManager.isLoginInProcess = false;
            }));

        } else {
            Debug.Log("Connecting with GameCenter:" + GameCenterComponent.user_data.socialId);

            LoginManager.Connect(ConnectionManager.LoginType.ByGameCenter, GameCenterComponent.user_data.socialId, string.Empty);
        }
        return true;
	}

    /// <summary>
    /// Logs out of Game Center and drops the "gc" identity. With no social login left, the saved
    /// login type becomes Logout, the server session ends and auto-login restarts; otherwise
    /// friends reload and the connect callback fires.
    /// </summary>
    public static void GCLogout()
    {
        Debug.Log("GC logout, isGCLogined:" + LoginManager.isGameCenterLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer);

        GameCenterComponent.Logout();

        LoginManager.isGameCenterLogined = false;

        FriendsManager.ProcessSocialLogout("gc");
        LoginManager.loginedSocialIds.Remove("gc");
        if (LoginManager.loginedSocialIds.Count == 0) {
            GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
            GamePreferences.SavePreferences();

            ConnectionManager.Logout((string res) => {
                LoginManager.isConnectedToServer = false;
                Debug.Log("Logout GC user on server:" + res);
                LoginManager.StartAutoLogin();
            });
        } else {
            FriendsManager.GetInitialFriendData(null);
            LoginManager.onConnectCallBack();
        }
    }

    /// <summary>
    /// If the component is already logged in, only friends are fetched; otherwise it logs in,
    /// starts loading achievements and then fetches friends. Success follows the friends request
    /// whatever its result, and only a failed login calls errorAction.
    /// </summary>
    public static void StartCGLoginSequence(ResultAction successAction, ResultAction errorAction)
    {
        if (GameCenterComponent.is_logined) {
            GameCenterComponent.GetFriends((bool friends_response) => {
                OnLoginSuccess(successAction);
            });
        } else {
            GameCenterComponent.Login((bool login_response) => {
                if (login_response) {
                    GameCenterComponent.LoadAchievements(null);
                    GameCenterComponent.GetFriends((bool friends_response) => {
                        OnLoginSuccess(successAction);
                    });
                } else {
                    Debug.Log("GameCenter login failed");
                    errorAction();
                }
            });
        }
    }

    /// <summary>
    /// Stores the id under "gc" and clears the in-process flag before calling back. Dictionary.Add
    /// throws if "gc" is already present; GCLogout is what removes it.
    /// </summary>
    private static void OnLoginSuccess(ResultAction successAction)
    {
        WinDebug.Log("GameCenter Login Success: " + GameCenterComponent.user_data.socialId);

        LoginManager.loginedSocialIds.Add("gc", GameCenterComponent.user_data.socialId);
        LoginManager.isGameCenterLogined = true;
        LoginManager.isLoginInProcess = false;

        successAction();
    }

    /// <summary>
    /// Saves Game Center as the login type and marks it linked before connecting with its id.
    /// </summary>
    private static void ConnectWithCG()
    {
        Debug.Log("Connecting with GameCenter");

        GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByGameCenter;
        GamePreferences.gamePreferences.isGameCenterLinked = true;
        GamePreferences.SavePreferences();

        LoginManager.Connect(ConnectionManager.LoginType.ByGameCenter, GameCenterComponent.user_data.socialId, string.Empty);
    }

    /// <summary>
    /// Acts only when Game Center is logged in but the session used another login type. A gcId from
    /// the server that matches the logged-in id continues at once; a missing or different one
    /// re-links first. All other cases continue at once.
    /// </summary>
    public static void CheckIdentity(Action callBack, IDictionary social_data)
    {
        if (LoginManager.isGameCenterLogined && GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByGameCenter) {
            if (social_data.Contains("gcId") && (string)social_data["gcId"] == LoginManager.loginedSocialIds["gc"]) {
                callBack();
            } else {
                LinkToServerAccount(callBack);
            }
        } else {
            callBack();
        }
    }

    /// <summary>
    /// Sends add_gamecenter_link with the current Game Center id as gc_id. callBack is optional and
    /// runs from ProcessLinkResult's completion.
    /// </summary>
    public static void LinkToServerAccount(Action callBack = null)
    {
        Debug.Log("Linking Account");
        ServerOperations.CallUniversallCommand("add_gamecenter_link", new string[] {"gc_id"},
            new string[] {GameCenterComponent.user_data.socialId}, (string serverResponce) => {

            LoginManager.ProcessLinkResult(serverResponce, ConnectionManager.LoginType.ByGameCenter, () => {
                if (callBack != null) {
                    callBack();
                }
            });
        });
    }
}
