/// <summary>
/// Logs in through the Tele2GCComponent plugin. When the plugin is initialized,
/// AuthorisationAwailable starts LoginByLansato, or shows the logged-out state if there is no
/// network, and returns true. Without the plugin it clears a saved ByTele2GC login type and returns
/// false. The plugin's sign-in code and signature are then passed to LoginManager.Connect.
/// </summary>
public class LansatoLogic
{
	private static System.Action<string, string> AuthSuccessCallback;
	
	public static bool AuthorisationAwailable()
	{
		if (IsLansatoMode())
		{
			if (BaseFunctions.IsNetworkAvailable())
			{
				LoginLayer.ChangeState(ConnectionManager.LoginType.InProcess);
				LoginByLansato(false);
			}
			else
				LoginLayer.ChangeState(ConnectionManager.LoginType.Logout);
			return true;
		}
		else
			if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByTele2GC)
				GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.Logout;
		return false;
	}

	public static bool IsLansatoMode()

	{
		return Tele2GCComponent.instance != null && Tele2GCComponent.instance.isPluginInicialized;
	}
	
	/// <summary>
	/// Авторизация по серверу теле2
	/// </summary>
	
	public static void LoginByLansato(bool isRegisteredUserOnly)
	{
		Tele2GCComponent.Login(isRegisteredUserOnly,(string signInCode, string signature)=>
		                       {
			ProcessLansatoAuthResponse(signInCode,signature);
		});
	}
		
	public static void ProcessLansatoAuthResponse(string signInCode, string signature)
	{
		// The plugin reports failure with the sign-in code "fail". Any other code is saved as the
		// login type before connecting.
		if(signInCode != "fail")
		{
			GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByTele2GC;
			GamePreferences.SavePreferences();
			
			LoginManager.Connect(ConnectionManager.LoginType.ByTele2GC,signInCode,signature);
		}
		else
			LoginLayer.ChangeState(ConnectionManager.LoginType.Logout);
		}
}
