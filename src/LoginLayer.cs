using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The login screen's layer: the sign-in buttons (the device, and the social networks the build
/// carries) while nobody is signed in, the "connecting" text while signing in.
/// </summary>
public class LoginLayer : BaseLayer
{
	private static LoginLayer instance;
	private static ConnectionManager.LoginType state = ConnectionManager.LoginType.Logout;

	public Button button_login;
	public Button button_facebook;
	public Button button_vk;
	public Button button_ok;
	public Text text_login;
	public Text text_facebook;
	public Text text_vk;
	public Text text_ok;
	public Text text_connecting;

	protected override void Init()
	{
		instance = this;
	}

	protected override void OnShow()
	{
		text_login.text = Localizations.GetString(LocalizationEnum.login);
		text_facebook.text = Localizations.GetString(LocalizationEnum.LoginWithFacebook);
		text_vk.text = Localizations.GetString(LocalizationEnum.LoginWithVK);
		text_ok.text = Localizations.GetString(LocalizationEnum.LoginWithOK);
		text_connecting.text = Localizations.GetString(LocalizationEnum.connect);
		UpdateState();
	}

	/// <summary>
	/// Logout shows the buttons, InProcess the connecting text.
	/// </summary>
	public static void ChangeState(ConnectionManager.LoginType newState)
	{
		state = newState;
		if (IsDisplayed(instance))
		{
			instance.UpdateState();
		}
	}

	private void UpdateState()
	{
		bool isSignedOut = state == ConnectionManager.LoginType.Logout;
		bool[] plugins = PluginParameters.pluginParameters.enabledPlugins;
		ShowButton(button_login, text_login, isSignedOut);
		ShowButton(button_facebook, text_facebook, isSignedOut && plugins[(int)PluginParameters.PluginType.Facebook]);
		ShowButton(button_vk, text_vk, isSignedOut && plugins[(int)PluginParameters.PluginType.VK]);
		ShowButton(button_ok, text_ok, isSignedOut && plugins[(int)PluginParameters.PluginType.OK]);
		text_connecting.gameObject.SetActive(state == ConnectionManager.LoginType.InProcess);
	}

	private static void ShowButton(Button button, Text caption, bool isShown)
	{
		button.gameObject.SetActive(isShown);
		caption.gameObject.SetActive(isShown);
	}

	/// <summary>
	/// Signs in with this device.
	/// </summary>
	public void OnButtonLogin()
	{
		LoginManager.ConnectByDeviceId();
	}

	public void OnButtonLogin_Facebook()
	{
		FacebookLogic.FacebookLogin(null);
	}

	public void OnButtonLogin_VK()
	{
		VKLogic.VKLogin();
	}

	public void OnButtonLogin_OK()
	{
		OKLogic.OKLogin();
	}
}
