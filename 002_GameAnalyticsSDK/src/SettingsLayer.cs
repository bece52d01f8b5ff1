/*
 * Settings overlay that slides a panel up from below over a darkening fader. It shows music and
 * sound toggles, and a row for each login service with its login state and user name. ShowSettings
 * and HideSettings are the entry points; hiding only sets a flag, and Update plays the slide
 * animation in reverse before calling Hide. While the overlay is shown, UpdateUIContent re-reads
 * preferences and login state every half second and after each button action, places the visible
 * account rows and resizes the panel. Login buttons hide the overlay, show a wait layer and return
 * through OnConnectDelegate when the login or logout completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsLayer : BaseLayer {
	public GameObject test_mode;
	public SlideButton music_slide_button;
	public Text text_music;
	public SlideButton sound_slide_button;
	public Text text_sound;
	public Text text_titles;
	public Text text_user_id;
	
	public RectTransform panel;
	public Image image_fader;
	
	public RectTransform settings_icon;
	public ImageLoader image_settings_icon;
	public RectTransform fullscreen_icon;
	
	public GameObject obj_facebook;
	public WhiteButton button_facebook;
	public Text text_login_facebook;
	public Text text_facebook_name;
	
	public GameObject obj_vk;
	public WhiteButton button_vk;
	public Text text_login_vk;
	public Text text_vk_name;
	
	public GameObject obj_ok;
	public WhiteButton button_ok;
	public Text text_login_ok;
	public Text text_ok_name;

	public GameObject obj_googleplay;
	public WhiteButton button_googleplay;
	public Text text_login_googleplay;
	public Text text_googleplay_name;

	public GameObject obj_ms;
	public WhiteButton button_ms;
	public Text text_login_ms;
	public Text text_ms_name;

	public GameObject obj_gamecenter;
	public WhiteButton button_gamecenter;
	public Text text_login_gamecenter;
	public Text text_gamecenter_name;

	public GameObject obj_lansato;
	public WhiteButton button_lansato;
	public Text text_logout_lansato;
	public Text text_lansato_id;

	/// <summary>
	/// Seconds since the last UpdateUIContent. Update refreshes once this passes 0.5, and
	/// UpdateUIContent resets it to 0, so direct refreshes also restart the interval.
	/// </summary>
	float tm_update_ui = 0;	
	
	/// <summary>
	/// Counts sound-button presses since the overlay was last shown. Reaching the threshold in
	/// OnButtonSound opens the drop-player dialog, which resets the count.
	/// </summary>
	int cheatButtonClickCount;
	
	private const float tm0_appear = 0.4f;
	/// <summary>
	/// Animation clock between 0 and tm0_appear. It rises while showing and falls while hiding, and
	/// its ratio to tm0_appear drives the panel offset, the fader alpha and the icon alpha.
	/// </summary>
	float tm_appear = 0;
	bool is_showing = false;
	bool is_hiding = false;
	
	/// <summary>
	/// If the layer is already displayed, the instance comes from the registry, so repeated calls
	/// never stack a second copy.
	/// </summary>
	public static SettingsLayer ShowSettings() {
		if (!BaseLayer.IsDisplayed<SettingsLayer>())
			return BaseLayer.Show<SettingsLayer>();
		return BaseLayer.registered_layers[typeof(SettingsLayer)] as SettingsLayer;
	}
	
	public static void HideSettings() {
		if (BaseLayer.IsDisplayed<SettingsLayer>()) {
			SettingsLayer layer = BaseLayer.registered_layers[typeof(SettingsLayer)] as SettingsLayer;
			// Hide is deferred: Update counts tm_appear down and calls Hide once it reaches 0, so
			// the slide-out plays first. Nothing happens when the layer is not displayed.
			layer.is_hiding = true;
		}
	}
	
	protected override void Init() {
		depth_level = 30;
		HandleBackAction();
		// Each slide button sits 30 units to the right of its label's preferred width; for
		// example, a 120-wide label puts the button at x = 150. The dirty-layout callbacks repeat
		// this placement whenever the label text changes, such as after a language switch.
		music_slide_button.GetComponent<RectTransform>().anchoredPosition = new Vector3(text_music.preferredWidth + 30, 0, 0);
		text_music.RegisterDirtyLayoutCallback(delegate {
			music_slide_button.GetComponent<RectTransform>().anchoredPosition = new Vector3(text_music.preferredWidth + 30, 0, 0);
		});
		sound_slide_button.GetComponent<RectTransform>().anchoredPosition = new Vector3(text_sound.preferredWidth + 30, 0, 0);
		text_sound.RegisterDirtyLayoutCallback(delegate {
			sound_slide_button.GetComponent<RectTransform>().anchoredPosition = new Vector3(text_sound.preferredWidth + 30, 0, 0);
		});
		
		// The fullscreen icon appears only in a web player build, and the test-mode object only in
		// debug builds.
		fullscreen_icon.gameObject.SetActive(Application.isWebPlayer);
		test_mode.SetActive(PluginParameters.pluginParameters.isDebugBuild);
    }		
	
	protected override void OnShow() {
		// SetValue gives the toggles their starting state before UpdateUIContent calls
		// SlideToValue with the same values.
		music_slide_button.SetValue(GamePreferences.gamePreferences.isMusicEnable);
		sound_slide_button.SetValue(GamePreferences.gamePreferences.isSoundEnable);
		UpdateUIContent();
		cheatButtonClickCount = 0;
		// Copies the position and scale of the navigation bar's settings button, so the icon drawn
		// here sits over it.
		settings_icon.position = NavigationLayer.instance.button_Settings.transform.position;
		settings_icon.localScale = NavigationLayer.instance.button_Settings.transform.localScale;
		// When PlayerModelLayer is displayed, this layer's anchored z is set to -700 while x and y
		// are kept.
		if (IsDisplayed<PlayerModelLayer>()) {
			RectTransform rtr = gameObject.GetComponent<RectTransform>();
			rtr.anchoredPosition3D = new Vector3(rtr.anchoredPosition3D.x, rtr.anchoredPosition3D.y, -700);
		}
		// Restarting from 0 with is_hiding cleared lets a new show interrupt a pending hide.
		tm_appear = 0;
		is_showing = true;
		is_hiding = false;
		// Runs one animation step at once, so the panel, fader and icon take their near-zero state
		// on the showing frame instead of keeping values from an earlier display.
		Update();
	}
	
	/// <summary>
	/// The back action starts the slide-out and reports the action as handled.
	/// </summary>
	public override bool OnBackActionApply() {
		HideSettings();
		return true;
	}
	
	public void OnButtonFader() {
		HideSettings();
	}
	
	void Update() {
		tm_update_ui += Time.deltaTime;
		if (tm_update_ui > 0.5f) {
			UpdateUIContent();
		}
		
		bool is_update = false;
		// Hiding takes priority over showing. A hide started mid-appearance counts down from the
		// current tm_appear and reverses from that point.
		if (is_hiding) {
			tm_appear -= Time.deltaTime;
			if (tm_appear <= 0) {
				Hide();
			}
			is_update = true;
		} else if (is_showing) {
			tm_appear += Time.deltaTime;
			if (tm_appear >= tm0_appear) {
				tm_appear = tm0_appear;
				is_showing = false;
			}
			is_update = true;
		}
		
		if (is_update) {
			// Worked example: 0.2 s into showing, t = 0.5. The panel sits at y = -200 (it moves
			// from -400 at t = 0 to 0 at t = 1), the fader alpha is 0.225 and the icon is half
			// transparent.
			float t = tm_appear / tm0_appear;
			panel.anchoredPosition = new Vector2(0, -(1 - t) * 400);
			image_fader.color = new Color(0, 0, 0, 0.45f * t);
			image_settings_icon.SetSpriteAlpha(t);
		}
	}
	
	void UpdateUIContent() {
		tm_update_ui = 0;
		
		string string_unlogin = Localizations.GetString(LocalizationEnum.unlogin, 0);
		string string_logout = Localizations.GetString(LocalizationEnum.logout, 0);
		
		// Vertical offset for the next account row. Each visible Google Play, Game Center, Xbox
		// Live and Facebook row is placed at y = -95 - row_dy, and row_dy then grows by 100. VK,
		// OK and Lansato rows are not repositioned here.
		float row_dy = 0;
		
		music_slide_button.SlideToValue(GamePreferences.gamePreferences.isMusicEnable);
		sound_slide_button.SlideToValue(GamePreferences.gamePreferences.isSoundEnable);
		text_user_id.text = "USERID: " + ConnectionManager.ClientToken;
		
		// VK, OK and Facebook rows need their plugin enabled in PluginParameters and are hidden on
		// web. Lansato needs only its plugin flag.
		bool enabled_vk = PluginParameters.pluginParameters.enabledPlugins[(int)PluginParameters.PluginType.VK] && !BaseComponentClass.isWeb;
		obj_vk.SetActive(enabled_vk);
		if (enabled_vk) {
			bool logined = VKComponent.IsConnected();
			
			text_login_vk.text = logined ? string_logout : string_unlogin;
			text_vk_name.text = logined ? VKData.userInfo.userName : string.Empty;
		}
		
		bool enabled_ok = PluginParameters.pluginParameters.enabledPlugins[(int)PluginParameters.PluginType.OK] && !BaseComponentClass.isWeb;
		obj_ok.SetActive(enabled_ok);
		if (enabled_ok) {
			bool logined = OKComponent.IsLoggedIn;
			
			text_login_ok.text = logined ? string_logout : string_unlogin;
			text_ok_name.text = logined ? OKData.userOKBaseInfo.userName : string.Empty;
		}
		
		// Google Play, Game Center and Xbox Live rows are skipped when their object isn't
		// assigned. They also need the component instance to exist and to report its plugin
		// initialized.
		if (obj_googleplay != null) {
			bool is_gp_enabled = (GoogleAccountComponent.instance != null) && 
				GoogleAccountComponent.instance.isPluginInicialized && !BaseComponentClass.isWeb;
			obj_googleplay.SetActive(is_gp_enabled);
			if (is_gp_enabled) {
				obj_googleplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, -95 - row_dy);
				row_dy += 100;
				
				bool logined = LoginManager.isGPLogined;
				button_googleplay.SetColoredType(logined ? WhiteButton.ButtonTypes.Red : WhiteButton.ButtonTypes.Yellow);
				// The Google Play button is hidden once the player is logged in, so this row
				// offers no logout button.
				button_googleplay.gameObject.SetActive(!logined);
				text_login_googleplay.text = logined ? string_logout : string_unlogin;
				text_googleplay_name.text = logined ? GoogleAccountComponent.user_name : string.Empty;
			}
		}

		if (obj_gamecenter != null) {
			bool is_gc_enabled = (GameCenterComponent.instance != null) && 
				GameCenterComponent.instance.isPluginInicialized;
			obj_gamecenter.SetActive(is_gc_enabled);
			if (is_gc_enabled) {
				obj_gamecenter.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, -95 - row_dy);
				row_dy += 100;
				
				bool logined = LoginManager.isGameCenterLogined;
				button_gamecenter.SetColoredType(logined ? WhiteButton.ButtonTypes.Red : WhiteButton.ButtonTypes.Yellow);
				text_login_gamecenter.text = logined ? string_logout : string_unlogin;
				text_gamecenter_name.text = logined ? GameCenterComponent.user_data.userName : string.Empty;
			}
		}

		if (obj_ms != null) {
			bool is_wl_enabled = (XboxLiveComponent.instance != null) &&
				XboxLiveComponent.instance.isPluginInicialized && !BaseComponentClass.isWeb;
			obj_ms.SetActive(is_wl_enabled);
			if (is_wl_enabled) {
				obj_ms.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, -95 - row_dy);
				row_dy += 100;

				bool logined = LoginManager.isXboxLogined;
				// The row shows the red logout state only when LoginManager reports an Xbox login
				// and XboxLiveComponent also reports a connection.
				bool isLoggedIn = logined && XboxLiveComponent.isXboxConnected();
				button_ms.SetColoredType((logined && isLoggedIn) ? WhiteButton.ButtonTypes.Red : WhiteButton.ButtonTypes.Yellow);
				text_login_ms.text = (logined && isLoggedIn) ? string_logout : string_unlogin;
				text_ms_name.text = (logined && isLoggedIn)  ? XboxLiveData.user.userName : string.Empty;
			}
		}

		bool enabled_facebook = PluginParameters.pluginParameters.enabledPlugins[(int)PluginParameters.PluginType.Facebook] && !BaseComponentClass.isWeb;
		obj_facebook.SetActive(enabled_facebook);
		if (enabled_facebook) {
			bool logined = LoginManager.isFacebookLogined;
			button_facebook.SetColoredType(logined ? WhiteButton.ButtonTypes.Red : WhiteButton.ButtonTypes.Yellow);
			text_login_facebook.text = logined ? string_logout : string_unlogin;
			text_facebook_name.text = logined ? FacebookData.userFacebookBaseInfo.userName : string.Empty;
			obj_facebook.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, -95 - row_dy);
			row_dy += 100;
		}

		bool enabled_lansato = PluginParameters.pluginParameters.enabledPlugins[(int)PluginParameters.PluginType.Lansato];
		obj_lansato.SetActive(enabled_lansato);
		if (enabled_lansato) {
			bool logined = Tele2GCComponent.is_logged_in;

			text_logout_lansato.text = logined ? string_logout : string_unlogin;
			text_lansato_id.text = string.Empty;
		}

		// Panel height grows with the placed rows. With Google Play and Facebook visible, the rows
		// sit at -95 and -195 and the panel is 400 tall.
		panel.sizeDelta = new Vector2(panel.sizeDelta.x, 200 + row_dy);
	}
	
	public void OnTestModeButton() {
        TestMode.Show();
    }

	public void OnButtonMusic() {
		PlaySound.ToggleMusic();
		// The rows refresh right after the toggle instead of waiting for the half-second timer.
		UpdateUIContent();
	}
	
	public void OnButtonSound() {
		PlaySound.ToggleSounds();
		UpdateUIContent();
		// The count persists across toggles until the overlay is shown again or the dialog opens.
		cheatButtonClickCount++;
		if (cheatButtonClickCount >= 12) //12 нажатий
			ShowDropPlayerDialog();
	}
	
	/// <summary>
	/// The overlay starts hiding and a wait layer covers the screen while the bundle loads. The
	/// finish handler is assigned before the movie starts, so it can remove that wait layer.
	/// </summary>
	public void OnButtonMoovie() {
		HideSettings();
		
		BaseLayer.Show<WaitAsyncOperationLayer>();
		MoovieTabComponent.onMoovieFinished = () => {
			WaitAsyncOperationLayer.HideIfExist();
        };
		BundleObjects.LoadObjects("moovie_0", () => {
			MoovieTabComponent.StartMoovie();
		});
	}
	
	public void OnButtonTitles() {
		UpdateUIContent();
	}
	
	public void OnButtonFullscreen() {
		BaseComponentClass.instanceForCoroutine.ToggleWebPlayerFullScreen(string.Empty);
	}
	
	public void OnButtonDebug() {
		if (PluginParameters.pluginParameters.isDebugBuild) 
			BaseLayer.Show<DebugLayer>();
	}
	
	/// <summary>
	/// A Right dialog result triggers the server call "drop_me" with no parameters, and only a
	/// successful reply logs out and quits the application. Any other result, or a failed call,
	/// leaves the player unchanged.
	/// </summary>
	void ShowDropPlayerDialog() {
		Debug.Log("Show drop player dialog");
		cheatButtonClickCount = 0;
		BaseFunctions.ShowDialog(Localizations.GetString(LocalizationEnum.std_warning, 0), Localizations.GetString(LocalizationEnum.drop_user_question, 0), Localizations.GetString(LocalizationEnum.std_no, 0), Localizations.GetString(LocalizationEnum.std_yes, 0),
			(BaseFunctions.DialogResult result) => {
				if (result == BaseFunctions.DialogResult.Right) {
					ConnectionManager.CallServerApi("drop_me", new string[0], new string[0], (javaString, success) => {
						if (success) {
					        ConnectionManager.Logout(null);
					        Application.Quit();
					    }
					});
				}
		});
	}
	
	/// <summary>
	/// Each login handler follows the same order: start hiding, show the wait layer, register
	/// OnConnectDelegate as LoginManager's connect callback, then log out if already logged in or
	/// log in otherwise. The callback is set before the call, so it is in place whenever
	/// LoginManager invokes it.
	/// </summary>
	public void OnButtonLogin_Facebook() {
		HideSettings();
		BaseLayer.Show<WaitAsyncOperationLayer>();
		LoginManager.onConnectCallBack = OnConnectDelegate;
		if (LoginManager.isFacebookLogined) FacebookLogic.FacebookLogOut();
		else FacebookLogic.FacebookLogin(null);
	}
	
	public void OnButtonLogin_VK() {
		HideSettings();
		BaseLayer.Show<WaitAsyncOperationLayer>();
		LoginManager.onConnectCallBack = OnConnectDelegate;
		if (LoginManager.isVKLogined) VKLogic.VKLogOut();
		else VKLogic.VKLogin();
	}
	
	public void OnButtonLogin_OK() {
		HideSettings();
		BaseLayer.Show<WaitAsyncOperationLayer>();
		LoginManager.onConnectCallBack = OnConnectDelegate;
		if (LoginManager.isOKLogined) OKLogic.OKLogOut();
		else OKLogic.OKLogin();
	}
	
	/// <summary>
	/// Only refreshes the rows and removes any wait layer; no login call is made.
	/// </summary>
	public void OnButtonLogin_MailRu() {
		OnConnectDelegate();
	}
	public void OnButtonLogin_GooglePlay() {
		HideSettings();
		BaseLayer.Show<WaitAsyncOperationLayer>();
		LoginManager.onConnectCallBack = OnConnectDelegate;
		if (LoginManager.isGPLogined) GooglePlayLogic.GPLogOut();
		else GooglePlayLogic.GPLogin();
	}

	public void OnButtonLogin_MS() {
		HideSettings();
		BaseLayer.Show<WaitAsyncOperationLayer>();
		LoginManager.onConnectCallBack = OnConnectDelegate;
		// When the player is already logged in and connected, this switches accounts instead of
		// logging out.
		if (LoginManager.isXboxLogined && XboxLiveComponent.isXboxConnected()) XboxLiveLogic.SwitchAccount();
		else XboxLiveLogic.XboxLiveLogin();
	}

	public void OnButtonLogin_GameCenter() {
		HideSettings();
		BaseLayer.Show<WaitAsyncOperationLayer>();
		LoginManager.onConnectCallBack = OnConnectDelegate;
		if (LoginManager.isGameCenterLogined) GameCenterLogic.GCLogout();
		else GameCenterLogic.GCLogin();
	}
	
	public void OnButtonLansato() {
		HideSettings();
		BaseLayer.Show<WaitAsyncOperationLayer>();
		// Lansato does not use OnConnectDelegate. Its logout callback marks the server connection
		// as closed and passes the returned code and signature to LansatoLogic.
		Tele2GCComponent.Logout((string code, string sig) => {
            LoginManager.isConnectedToServer = false;
            LansatoLogic.ProcessLansatoAuthResponse(code, sig);
        });
	}

	/// <summary>
	/// Shared completion handler: refreshes the rows to the new login state and hides the wait
	/// layer if one exists.
	/// </summary>
	private void OnConnectDelegate() {
		UpdateUIContent();
		WaitAsyncOperationLayer.HideIfExist();
	}
}
