/*
 * Signs the player in to Google Play and ties that account to the game server session. GPLogin
 * first checks the network and whether the server is under technical work. It then runs
 * StartGPLoginSequence, which logs in to the Google account if needed and fetches friends.
 * OnLoginSuccess then records the "gp" id in LoginManager. The success action either opens a
 * server connection or links the account to the one already connected. GPLogOut undoes this, and
 * closes the server session only when no other social login remains. All state is shared through
 * LoginManager's static flags and the saved GamePreferences.
 */
using System.Collections;
using UnityEngine;

public class GooglePlayLogic
{
	private static ConnectionManager.ConnectReceiver gettingKeyFriendsCallback;
	private static ResultAction successAction;
	private static ResultAction errorAction;
	private static ServerResponseDelegate linkProcessAction;
	
	/// <summary>
	/// Загружает данные об игроке и его друзьяx и отправляет результат в указанную функцию
	/// </summary>
	public static void StartGPLoginSequence(ResultAction successAction, ResultAction errorAction)
	{
		if(GoogleAccountComponent.is_logged_in)
		{
			// An existing Google session skips Login and goes straight to fetching friends.
			GoogleAccountComponent.GetFriends ((GoogleAccountComponent.TransactionResult getUserDataResult) =>
			{
				OnLoginSuccess(successAction);
			});
		}
		else
		{
			GoogleAccountComponent.Login((bool openingResult) =>
			{
				if(openingResult)
				{
					GoogleAccountComponent.GetFriends ((GoogleAccountComponent.TransactionResult getUserDataResult) =>
					{
						OnLoginSuccess(successAction);
					});
				}
				else
				{
					Debug.Log("GP LOGIN FAILED");
					errorAction();
				}
			});
		}
	}
	
	static void OnLoginSuccess(ResultAction successAction)
	{
		LoginManager.loginedSocialIds.Add("gp",GoogleAccountComponent.user_id);
		LoginManager.isGPLogined = true;
		
		// Clearing the in-process flag here lets a later GPLogin call start a new sequence.
		LoginManager.isLoginInProcess = false;
		
		GoogleAccountComponent.ClearRequests();
		
		successAction();
	}
	
	public static void GPLogOut()
	{
		string logMessage = "GP logout, isGPLogined:" + LoginManager.isGPLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer;
		Debug.Log(logMessage);

		GoogleAccountComponent.Logout ();
		
		LoginManager.isGPLogined = false;
		
		FriendsManager.ProcessSocialLogout("gp");
		
		LoginManager.loginedSocialIds.Remove("gp");
		
		// If Google Play was the last social login, the saved login type becomes Logout and the
		// server session is closed before auto login restarts. Otherwise the other login keeps the
		// session, and friends data is reloaded.
		if(LoginManager.loginedSocialIds.Count == 0)
		{
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
			GamePreferences.SavePreferences();
			
			ConnectionManager.Logout((string res) =>
			{
				
				LoginManager.isConnectedToServer = false;
				Debug.Log("Logout GP user on server:" + res);
				
				LoginManager.StartAutoLogin();
			});
		}
		else
		{
			FriendsManager.GetInitialFriendData(null);	
			LoginManager.onConnectCallBack();
		}
	}
	
	
	public static bool GPLogin()
	{
	
		string logMessage = "GP login, isGPLogined:" + LoginManager.isGPLogined + ", isConnectedToServer:" + LoginManager.isConnectedToServer;
		Debug.Log(logMessage);

		// Returns false only for these two pre-checks. Past them it returns true, even though the
		// login finishes later in callbacks.
		if(!BaseFunctions.IsNetworkAvailable())
		{
			LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
			return false;
		}
		
		if(LoginManager.isTechnicalWorkOnServer)
		{
			LoginManager.OnDisconnectDelegate(DisconnectReason.TechnicalWork);
			return false;
		}
		
		// A fresh sequence starts only when no login is running and Google Play is not marked as
		// logged in. Every other case, including a login already in process, connects directly
		// with the current user id.
		if (!LoginManager.isLoginInProcess && !LoginManager.isGPLogined)
		{
			LoginManager.isGPLogined = false;
			LoginManager.isLoginInProcess = true;
			
			StartGPLoginSequence (
				
				new ResultAction(() =>
			   
			{

				// A session that is already connected needs only linking. Without one, Google Play
				// becomes the login used to connect.
				if(LoginManager.isConnectedToServer)
				{
					if(GamePreferences.gamePreferences.isGPAccountLinked)
					{
						// The signed-in Google id differs from the one linked to this account, so
						// the player must resolve the conflict instead of being connected.
						if(GoogleAccountComponent.user_id != LoginManager.linkedSocialIds["gp"])
						{
							LoginManager.ShowConflictDialog(ConnectionManager.ClientToken.ToString(),GoogleAccountComponent.user_id,ConnectionManager.LoginType.ByGooglePlay);
						}
						else
						{
							FriendsManager.GetInitialFriendData(null);	
							LoginManager.onConnectCallBack();
						}
					}
					else
					{
						// The account is not linked yet, so the server is asked to add the link.
						// ProcessLinkResult handles the reply with no follow-up action.
						ServerOperations.CallUniversallCommand("add_gp_link",new string[]{"gp_id"},new string[]{GoogleAccountComponent.user_id},(string serverResponce)=>
													   {
														   LoginManager.ProcessLinkResult(serverResponce,ConnectionManager.LoginType.ByGooglePlay,null);
													   });
					}
					
				}
				else
				{
					ConnectWithGooglePlay();
				}
				
			}),
				
				new ResultAction(() =>
			{
				// On failure the login type is reset and the login menu is shown. The in-process
				// flag is cleared so the player can try again.
				GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
				BaseMenu.ShowGround<LoginMenuUI>();
				LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
				LoginManager.isLoginInProcess = false;
			}));
		}
		else
		{
			LoginManager.Connect(ConnectionManager.LoginType.ByGooglePlay, GoogleAccountComponent.user_id, string.Empty);
		}
		return true;
	}
	
	static void ConnectWithGooglePlay()
	{
		Debug.Log("Connecting with Google Play");

		// The login type and linked flag are saved before connecting. GPLogin's linked-id check
		// later reads that flag.
		GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByGooglePlay;
		GamePreferences.gamePreferences.isGPAccountLinked = true;
		GamePreferences.SavePreferences();
		
		LoginManager.Connect(ConnectionManager.LoginType.ByGooglePlay, GoogleAccountComponent.user_id, string.Empty);
	}

	public static void CheckGooglePlayIdentity(System.Action callBack, IDictionary social_data)
	{
		
		
		// Acts only when Google Play is signed in but the session used another login type. The
		// link request is skipped when social_data's gpsId already matches the Google id. callBack
		// runs in every branch, after ProcessLinkResult whenever a request is sent.
		if(LoginManager.isGPLogined && GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByGooglePlay)
		{
			
			if(social_data.Contains("gpsId"))
			{
				if(LoginManager.loginedSocialIds["gp"] != social_data["gpsId"] as string)
				{

					Debug.Log("Linking Google Play from sicial");
					ServerOperations.CallUniversallCommand("add_gp_link",new string[]{"gp_id"},new string[]{GoogleAccountComponent.user_id},(string serverResponce)=>
					                                       {
															LoginManager.ProcessLinkResult(serverResponce,ConnectionManager.LoginType.ByGooglePlay,()=>
							                                                               {
								callBack();
							});
					});
				}
				else
					callBack();
			}
			else
			{
				Debug.Log("Linking Google Play");
				ServerOperations.CallUniversallCommand("add_gp_link",new string[]{"gp_id"},new string[]{GoogleAccountComponent.user_id},(string serverResponce)=>
				                                       {
														LoginManager.ProcessLinkResult(serverResponce,ConnectionManager.LoginType.ByGooglePlay,()=>
							{
							callBack();
						});
				});
			}
		}
		else
			callBack();
	}
}

/// <summary>
/// Game event hooks for battles and progress. Every method body is empty, so calls have no effect.
/// </summary>
public class GooglePlayServiceEvents
{
	public static void OnTitleIncrease()
	{
	}
	
	public static void OnGuideIncrease()
	{
	}
	
	public static void OnWinBattle()
	{
	}
	
	public static void OnLoseBattle()
	{
	}
	
	public static void OnStartBattle(MapCatalog.MapPoint processedPoint)
	{
		switch(processedPoint.icon)
		{
		case MapCatalog.IconType.Monster:
			
			break;
			
		case MapCatalog.IconType.Knight:
			break;
			
		case MapCatalog.IconType.KnightTournament:
			
			
			break;
			
		case MapCatalog.IconType.Tournament:
			
			break;
			
		case MapCatalog.IconType.Lord:
			break;
			
		case MapCatalog.IconType.RandomBattle:
			
			break;
			
		case MapCatalog.IconType.GuardianBattle:
			
			break;
			
		case MapCatalog.IconType.Chest:
			
			break;
		}
	}
}
