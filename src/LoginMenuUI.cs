/// <summary>
/// The login screen. Opening it signs in again the way the player signed in last time.
/// </summary>
public class LoginMenuUI : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<LoginLayer>();
		// Run once the menu is open: a failed sign-in opens the login screen again.
		Timer.Add(0f, LoginManager.StartAutoLogin);
	}
}
