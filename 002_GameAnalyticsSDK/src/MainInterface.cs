/*
 * Acts as the game's root UI component and the store for process-wide static state. Awake sets the
 * shared instance and copies the camera links from the editor into static fields. Start hides
 * those cameras and opens the bundle loader menu. Update checks the screen size every frame; once
 * bundles are loaded, it also drives the technical-work reconnect timer, the post-pause timer, the
 * player timers and the Escape back action. InitGame is a static setup sequence in which
 * preferences are loaded, adjusted and saved again. The application pause, focus and quit
 * callbacks update the reconnect flags, clear badges and log out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class MainInterface : UIBase
{
    public Light mainLight;
    
    /// <summary>
    /// These are compile-time constants, so any branch that tests them is fixed when the code is
    /// compiled.
    /// </summary>
    public const bool isWebplayer = false;
    public const bool isWeb = false;
    public const bool isWebGL = false;
    public const bool isWebNotEditor = false;
    public const bool isWSA = false;
    public const bool isWP81 = false;
    public const bool isAndroid = true;
    public const bool isIOS = false;

    /// <summary>
    /// GetClientBuildVersion returns this on web platforms, and Awake logs it.
    /// </summary>
    public static string WEB_BUILD_VERSION = "2.4.3";
    public static int clientVersion = 243;

    public static string lastOpenedInterface = "MainMenu";
	public static int levelOfCurrentAttachedInterface = 0;
	public static List<AttachInterfaceDelegate> attachedInterfaces = new List<AttachInterfaceDelegate>();

	public static int countContinuouslyWins = 0;
	public static int stagesCount = 5;

    /// <summary>
    /// The value comes from LoginManager. Assigning to it changes nothing and only logs a warning.
    /// </summary>
    public static bool isConnectedToServer
    {
        get { return LoginManager.isConnectedToServer; }
        set { Debug.LogWarning("Cannot set MainInterface.isConnectedToServer = " + value); }
    }

    public static bool isTechnicalWorkOnServer = false;
    public static float reconnectTimerForTechnicalWork = 10.0f;

	public static bool isBundlesLoaded = false;

    public static bool isNeedApplyNewMechanic = false;

    /// <summary>
    /// Accumulates while isNeedReconnectAfterPause is set and the client is connected. It resets to
    /// zero once it passes 5 seconds.
    /// </summary>
    public static float timeAfterPause = 0.0f;

    public static string lastPushMessage = string.Empty;
    /// <summary>
    /// Both fields are set by PushNotificationReceiver, and the code that consumes them lives
    /// elsewhere.
    /// </summary>
    public static float pushDelayTimer = 0;
    public static bool isNotificationReceived = false;
    public static int notificationSrverId = 0;

    public static bool isNeedReconnectAfterPause = false;
    /// <summary>
    /// True for 2 seconds after the application regains focus. A Timer clears it.
    /// </summary>
    public static bool isFocused2SecondsBefore = false;

    // проигрывает ли что-то на плейере
    public static checkPhoneMediaPlaying isPhoneMediaPlaying;
    public static pausePhoneMediadelegate PausePhoneMedia;
    public static TurnOnSoundOnUnityThread turnOnSound;

    // font
    public static Font bigFont;
    public Camera late2DCamera_editor_link;
    public Camera playerModelCamera_editor_link;
    /// <summary>
    /// These static copies are filled in Awake from the inspector fields above, so they are null
    /// until Awake runs.
    /// </summary>
    public static Camera late2DCamera;
    public static Camera playerModelCamera;

	public static int[] currentStatuses = null;

    private int location_id = 3;

    void Update()
    {
        OnResize.CheckScreenSize();

        if (UnityEngine.Application.isEditor)
            TestMode.ShowOnShortCutPress();

        // Everything below this point waits until the asset bundles have been loaded.
        if (!isBundlesLoaded)
            return;

        BundleManager.UpdateBundlesLiveTime();

        if (isTechnicalWorkOnServer)
        {
            // Counts down from 10 s, then refills to 10 and reconnects. Pausing zeroes it, so the
            // next frame with technical work reconnects.
            if (reconnectTimerForTechnicalWork > 0.0f)
            {
                reconnectTimerForTechnicalWork -= Time.deltaTime;
            }
            else
            {
                reconnectTimerForTechnicalWork = 10.0f;
                LoginManager.ReconnectAfterTechnicalWork();
            }
        }

        // The post-pause window only advances while connected. After 5 seconds of connected time,
        // the reconnect flag is cleared.
        if (isNeedReconnectAfterPause && isConnectedToServer)
        {
            if (timeAfterPause < 5.0f)
            {
                timeAfterPause += Time.deltaTime;
            }
            else
            {
                isNeedReconnectAfterPause = false;
                timeAfterPause = 0.0f;
            }
        }

        PlayerData.preferences.UpdateTimers();

        // Escape also matches the Android back button. It is applied only when BaseMenu reports
        // that a back action is available.
        if (Input.GetKeyUp(KeyCode.Escape)) 
		{
            if (BaseMenu.IsBackactionAvailable())
                BaseMenu.BackActionApply();
		}
    }

    public delegate void AttachInterfaceDelegate();

    // 0 - OperationComplete
    // 1 - OperationFailed
    // 2 - OperationBreak
    public enum AsyncOperationResult : int { OperationComplete, OperationFailed, OperationBreak };
    public delegate void AsyncOperationDelegate(AsyncOperationResult result);

    public delegate void TurnOnSoundOnUnityThread();
    public delegate bool checkPhoneMediaPlaying();
    public delegate void pausePhoneMediadelegate();


    //---------------------------------------------
    // отправить на сервер текущее время и кол - ва жизней игрока
    //---------------------------------------------
    public static void UpdateTimeStampOnServer(ServerResponseDelegate newDelegate = null)
    {
        if (!isConnectedToServer)
            return;
        
        // The names and values travel as two parallel arrays that pair by index. The timestamp is
        // formatted with the invariant culture so that the text does not depend on the device
        // locale.
        ServerOperations.CallUniversallCommand("update_lives_time_stamp", new[] { "live_time_stamp", "lives_count" },
            new[] { PlayerData.preferences.timeStamp.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), PlayerData.preferences.availableLives.ToString() }, newDelegate);
    }

    //---------------------------------------------
	// принимает пуш - сообщения и выводит на экран
    //---------------------------------------------
    private static void PushNotificationReceiver(string pushMessage)
    {
        // Stores only the latest message, overwriting any earlier one. The 1.5-second value is a
        // delay for whatever displays the message.
        pushDelayTimer = 1.5f;
        lastPushMessage = "BattleInviteNotifiction;" + pushMessage;
    }

    //---------------------------------------------
    void Awake() // Awake is always called before any Start functions
    {
        UnityEngine.Debug.Log("start at " + Application.platform + 
			"; web_version: " + WEB_BUILD_VERSION + ", client: " + clientVersion + 
			"; bundles: " + BundleManager.clientAssetBundlesVersion);

        // одноэлементный паттерн - сильно сингелтон должен быть
        instance = this;

        // Start depends on these assignments, because it deactivates the cameras through the
        // static fields.
        late2DCamera = late2DCamera_editor_link;
        playerModelCamera = playerModelCamera_editor_link;

        if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            Application.targetFrameRate = 60;

        if (UnityEngine.Application.platform == RuntimePlatform.WebGLPlayer)
        {
            gameObject.AddComponent<WebGLShaderPreloader>();
        }		
    }

    //---------------------------------------------
    void Start()
    {
        late2DCamera.gameObject.SetActive(false);
        playerModelCamera.gameObject.SetActive(false);

        //удаление иконок на маленьких уведосления - на айфоне
        BaseFunctions.SetBadgeNumber(0);

        // Startup continues from the bundle loader menu. Update stays idle until isBundlesLoaded
        // is set.
        BaseMenu.Show<AssetBundleLoaderMenu>();
    }
    
    public static void InitGame()
    {
        RenderSettings.fog = false;

        //загрузка установленной будущей операции
        FacebookDelayedLogic.ParseDelayedLogic();

        // If the asset is missing or is not a Font, the cast leaves bigFont null.
        bigFont = Resources.Load("Fonts/LT_53664_big") as Font;

        MainMenu.isNeedStartAmbient = true;

        // Preferences are loaded before the Facebook flags override the login type.
        // SavePreferences at the end of this method persists the result.
        GamePreferences.LoadPreferences();

        if (FacebookDelayedLogic.isNeedLogin)
            GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByFacebook;

        // This check runs after the login check, so if both flags are set, ByDeviceId wins.
        if (FacebookDelayedLogic.isNeedLink)
            GamePreferences.gamePreferences.loginTypeUsed = ConnectionManager.LoginType.ByDeviceId;

        PlayerData.preferences = new PlayerData();

        InGameNotifications.Load();

		// This applies only on WP8 while the phone is already playing media. Music and sound start
		// off, and the dialog result decides whether media is paused and sound turned on.
		if (UnityEngine.Application.platform == RuntimePlatform.WP8Player &&
			isPhoneMediaPlaying() == true) 
		{
            //Игровые звуки выключены по умолчанию - если им нужно - они сами включат (мы ни разу не пытались поломать игровые фоновые эффекты)
            GamePreferences.gamePreferences.isMusicEnable = false;
            GamePreferences.gamePreferences.isSoundEnable = false;

            // показываем диалог - хотят ли они выключить игру или нет
            WinPlugin.BaseFunctions.dialog(Localizations.GetString(LocalizationEnum.SoundNotification, 0), "Sword vs Sword", "Yes", "No", PlaySoundDialogResult);		// turned off everything yet and nobody can not turn on
		}

        // This runs after the WP8 block, so it picks up the sound flags that block may have
        // cleared.
        PlaySound.SetPreferences();
        BaseFunctions.SetCallingDelegate(PlaySound.PhoneCallDelegate);

        // Every platform except Android gets a fixed player name.
        if (UnityEngine.Application.platform != RuntimePlatform.Android)
        {
            PlayerData.preferences.playerName = "DemoPlayer";
        }

        //установка персонажей диалога
        CharacterAnimation.HideCharacters();

        if (PluginParameters.pluginParameters.enabledPlugins[5])
        {
            FacebookComponent.SetIntentDataHandler(FacebookLogic.FacebookRequestHandler);
        }

        ServerOperations.invitationListener = Battle.BattleInvitationListener;

        // The login menu is shown from the callback, once the available social networks have been
        // initialised.
        LoginManager.InitAwailableSocialNetworks(() => BaseMenu.ShowGround<LoginMenuUI>());

        // The purchase system is initialised only when a network is available at startup.
        if (BaseFunctions.IsNetworkAvailable()) PurchaseHelper.InitPurchaseSystem();

        ParseComponent.SetPushReceiver(MainInterface.PushNotificationReceiver);

        GamePreferences.SavePreferences();

		BundleSprite.LoadAtlas("newui_titles", MapController.GetMapIconsArray(), delegate() {});
    }

    public static void PlaySoundDialogResult(WinPlugin.BaseFunctions.DialogResult clickResult) 
    {
        // OK leaves music and sound disabled.
        if (clickResult == WinPlugin.BaseFunctions.DialogResult.OK) 
        {
            // don't do anything, because turned everything yet
            return;
        };

        // suspend windows music	
        UnityEngine.Debug.Log("PAUSING MEDIA PLAYER");
        // Both delegates are static fields set elsewhere. They are called here without a null
        // check.
        PausePhoneMedia();
        turnOnSound();
    }   

    //отправить на сервер данные о клиенте
    public static void TrySendDeviceInfo()
    {
        // If plugin slot 29 is enabled and its component exists, the send waits for that component
        // to finish initialising. Otherwise it is sent straight away.
        if (PluginParameters.pluginParameters.enabledPlugins[29] && AppsFlyerComponent.instance != null)
        {
            // When the component is not yet initialised, the assignment replaces any callback
            // already stored in onFinishInitialize.
            if (AppsFlyerComponent.instance.isPluginInicialized)
            {
                SendDeviceInfo();
            }
            else
                AppsFlyerComponent.onFinishInitialize = SendDeviceInfo;
        }
        else
            SendDeviceInfo();
    }

    public static void SendDeviceInfo()
    {
        string res = AppsFlyerComponent.UID;
        // The "NotInitialized" marker, a null value and an empty value are all sent as an empty
        // string.
        if (res == "NotInitialized" || string.IsNullOrEmpty(res))
        {
            res = string.Empty;
        }

        string refLink = AppsFlyerComponent.INSTALL_REFERRER;
        // Only the "NotInitialized" marker is replaced for the referrer. A null value is passed
        // through unchanged.
        if (refLink == "NotInitialized")
            refLink = string.Empty;

        ConnectionManager.Parameter[] communicationArray =
		{
			new ConnectionManager.Parameter("device_model", SystemInfo.deviceModel),
			new ConnectionManager.Parameter("os_version", SystemInfo.operatingSystem),
            new ConnectionManager.Parameter("gpu_model", SystemInfo.graphicsDeviceName),
            new ConnectionManager.Parameter("language", Application.systemLanguage.ToString()),
            new ConnectionManager.Parameter("appsflyer_id", res),
            new ConnectionManager.Parameter("referrer_link", refLink)
		};

        // The server response is ignored.
        ConnectionManager.SendRequest("update_device_info", communicationArray, delegate(string message, bool success) { });
    }

    //получить номер сборки клиента - для разных платформ разные источники информации
    public static string GetClientBuildVersion()
    {
        // Mobile and Windows Store builds ask the platform for their build number, and web players
        // report WEB_BUILD_VERSION.
        if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer ||
            UnityEngine.Application.platform == RuntimePlatform.Android ||
            UnityEngine.Application.platform == RuntimePlatform.WP8Player ||
            UnityEngine.Application.platform == RuntimePlatform.WSAPlayerX86 ||
            UnityEngine.Application.platform == RuntimePlatform.WSAPlayerX64 ||
            UnityEngine.Application.platform == RuntimePlatform.WSAPlayerARM)
        {
            return BaseFunctions.GetBuildVersion();
        }
        else if (UnityEngine.Application.platform == RuntimePlatform.OSXWebPlayer ||
                 UnityEngine.Application.platform == RuntimePlatform.WindowsWebPlayer ||
                 UnityEngine.Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return WEB_BUILD_VERSION;
        }

        // The editor, desktop players and any other platform get "0.0".
        return "0.0";
    }

    /*
    Для Unity 5.2 (не актуально для Unity 5.3+)
    1. OnApplicationFocus вызывается при блокировке экрана.
    2. OnApplicationPause вызывается при выходе в меню запущенных приложений. 

    Для Unity 5.3
    1. OnApplicationFocus вызывается при блокировке экрана, при выходе в меню запущенных приложений и при выходе в меню приложений(кнопочка rounded square).
    2. OnApplicationPause не вызывается нигде.

    Для Unity 5.4
    1. OnApplicationFocus вызывается при блокировке экрана, при выходе в меню запущенных приложений и при выходе в меню приложений(кнопочка rounded square).
    2. OnApplicationPause вызывается при нажатии на кнопку home. При блокировке экрана OnApplicationPause не вызывается.
    */

    void OnApplicationQuit()
    {
        // The logout call is made only while connected, and the preferences are saved whether or
        // not it happens.
        if (isConnectedToServer)
            ConnectionManager.Logout(null);

        GamePreferences.SavePreferences();
    }

    void OnApplicationPause(bool pauseState)
    {
        // On iOS with plugin slot 2 enabled, the badge is cleared on both pause and resume.
        if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer && PluginParameters.pluginParameters.enabledPlugins[2] == true)
        {
            BaseFunctions.SetBadgeNumber(0);
        }

        if (pauseState)
        {
            // Sets the flag that the post-pause timer in Update counts down from.
            reconnectTimerForTechnicalWork = 0;
            isNeedReconnectAfterPause = true;
        }
        else
        {
            // On resume, the badge and the local notifications are cleared only when at least one
            // notification exists.
            if (BaseFunctions.GetLocalNotificationCount() > 0)
            {
                BaseFunctions.SetBadgeNumber(0);
                BaseFunctions.ClearLocalNotifications();
            }
        }
    }

    void OnApplicationFocus(bool isFocusing)
    {
        if (!isFocusing)
            return;

        // Each time focus is gained, the flag is set again and a fresh 2-second timer is scheduled
        // to clear it.
        isFocused2SecondsBefore = true;
        Timer.Add(2.0f, () => { isFocused2SecondsBefore = false; });

        // A client token above -1 means a token has been assigned, so the iOS ping is sent only
        // then. The response is only logged.
        if (ConnectionManager.ClientToken > -1 && UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ServerOperations.CallUniversallCommand("Ping", new string[] { }, new string[] { },
                                                   delegate(string response)
                                                   {
                                                       BaseFunctions.NSlog("response: " + response);
                                                   });
        }
    }
}
