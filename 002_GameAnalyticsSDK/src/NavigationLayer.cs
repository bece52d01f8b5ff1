/*
 * Main navigation bar: its buttons open the battle map, equipment, multiplayer, chat, profile,
 * daily quest, clan, artefacts and settings screens, and it also shows count badges, a daily quest
 * countdown, a blinking battle icon and a super deal circle timer. Init stores the static
 * instance, which SetButtonsEnabled, SetButtonsHighlight, SetButtonNamesVisible and
 * AnimateManifestation dereference directly, so they need Init to have run first. OnShow cancels
 * the fade timers and refreshes the back button, deal timer and badges. Update advances the
 * countdown once per second, steps the sword blink frames, and counts down the deal timer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class NavigationLayer : BaseLayer
{
	/// <summary>
	/// Button ids 0–9 select buttons in OnButtonChangeHint and name slots in textByBtnId; for
	/// example id 2 (id_DuelsMenu) selects button_Multiplayer and id 8 selects button_Clans with
	/// name slot 7.
	/// </summary>
	public const int id_BackMenu = 0;

	public const int id_BattleMenu = 1;

	public const int id_DuelsMenu = 2;

	public const int id_ChatMenu = 3;

	public const int id_ArsenalMenu = 4;

	public const int id_ProfileMenu = 5;

	public const int id_SettingsMenu = 6;

	public const int id_DailyQuestMenu = 7;

	public const int id_ClanMenu = 8;

	public const int id_ArtefactsMenu = 9;

	public static NavigationLayer instance;

	public ImageLoader img_Back;

	public ImageLoader img_Battle;

	public Button button_Back;

	public RectTransform central_panel;

	public Button[] controlledButtons;

	public Button button_Battle;

	public Button button_Arsenal;

	public Button button_Chat;

	public Button button_Multiplayer;

	public Button button_Clans;

	public Button button_Profile;

	public Button button_DailyQuest;

	public Button button_Settings;

	public Button button_Artefacts;

	public BadgeLabel badge_Battle;

	public BadgeLabel badge_Multiplayer;

	public BadgeLabel badge_Chat;

	public BadgeLabel badge_Shop;

	public BadgeLabel badge_Profile;

	public BadgeLabel badgeClans;

	public BadgeLabel badgeArtefacts;

	public Text[] text_buttonNames;

	public ImageLoader[] img_icons;

	public Text dailyQuestTimeHours;

	public Text dailyQuestTimeComma;

	public Text dailyQuestTimeMinutes;

	public InfoPanelComponent infoPanelComponent;

	private TimerUnit animation_timer_1;

	private TimerUnit animation_timer_2;

	private bool is_part2_animation_started;

	private bool is_animation_in_process;

	private bool is_button_names_visible;

	private CircleTimerComponent circle_timer;

	private float secondTimer;

	/// <summary>
	/// Seconds until the next sword blink: it starts at 4 and is set to a random 3–5 seconds each
	/// time it drops below zero.
	/// </summary>
	private float tm_swords_blink = 4f;

	/// <summary>
	/// Holds the last blink frame shown; starting at -1 makes the first Update always load an
	/// image.
	/// </summary>
	private int swords_blink_cadr = -1;

	/// <summary>
	/// -1 means no name hint is being shown.
	/// </summary>
	private int current_hint_button_id = -1;

	/// <summary>
	/// color_low tints the back button image; color_halfwhite dims button names that aren't
	/// highlighted.
	/// </summary>
	private static Color color_low = new Color(1f, 1f, 1f, 0.5f);

	private static Color color_white = Color.white;

	private static Color color_halfwhite = new Color(1f, 1f, 1f, 0.5f);

	/// <summary>
	/// One flag per button id 0–9; SetButtonsHighlight also indexes it by img_icons position, so
	/// img_icons must have no more than 10 entries.
	/// </summary>
	private static bool[] btn_hlights = new bool[10];

	/// <summary>
	/// Update advances the quest countdown only while this is true; UpdateTimeString clears it
	/// after asking the server for a quest refresh.
	/// </summary>
	public bool isNeedUpdateTimer = true;

	/// <summary>
	/// Toggled on every countdown tick so the colon between hours and minutes blinks once a second.
	/// </summary>
	private bool isNeedShowComma = true;

	protected override void Init()
	{
		instance = this;
		depth_level = 20;
		// Registers UpdateBackButton with the base class's back handler delegate.
		back_handlers_changing_delegate = UpdateBackButton;
		for (int i = 0; i < text_buttonNames.Length; i++)
		{
			HotLocalize hotLocalize = text_buttonNames[i].gameObject.GetComponent<HotLocalize>();
			if (hotLocalize != null)
			{
				// Names with a HotLocalize component get their localized text here; the others
				// keep their current text.
				hotLocalize.SetText();
			}
		}
	}

	public void OnButtonBack()
	{
		infoPanelComponent.HideBottomPanel();
		BaseMenu.BackActionApply();
	}

	public void OnButtonBattle()
	{
		infoPanelComponent.HideBottomPanel();
		if (!IsDisplayed<BattleMapLayer>())
		{
			BaseMenu.ShowGround<BattleMapMenu>();
		}
	}

	public void OnButtonShop()
	{
		infoPanelComponent.HideBottomPanel();
		if (!IsDisplayed<EquipLayer>())
		{
			BaseMenu.ShowGround<EquipMenu>();
		}
	}

	public void OnButtonFriends()
	{
		// A multiplayer guide value below 2 means the feature is locked: the locked hint shows
		// next to the button for 3 seconds and no menu opens.
		if (PlayerData.preferences.guides["multiplayer"] < 2)
		{
			infoPanelComponent.ShowBottomPanel(button_Multiplayer.GetComponent<RectTransform>(), Localizations.GetString(LocalizationEnum.FeatureLockedHint, 0), 3f);
		}
		else
		{
			infoPanelComponent.HideBottomPanel();
			if (!IsDisplayed<MultiplayerLayer>())
			{
				BaseMenu.ShowGround<MultiplayerMenu>();
			}
		}
	}

	public void OnButtonProfile()
	{
		infoPanelComponent.HideBottomPanel();
		if (!IsDisplayed<ProfileButtonsLayer>())
		{
			BaseMenu.ShowGround<ProfileEntryMenu>();
		}
	}

	public void OnButtonChat()
	{
		if (PlayerData.preferences.guides["chat"] < 2)
		{
			infoPanelComponent.ShowBottomPanel(button_Chat.GetComponent<RectTransform>(), Localizations.GetString(LocalizationEnum.FeatureLockedHint, 0), 3f);
			return;
		}
		infoPanelComponent.HideBottomPanel();
		// Chat opens where there is unread traffic: private channels first, then the clan channel,
		// and otherwise the common chat unless it is already the current menu.
		if (ChatManager.InflowPrivateChannelsCount() > 0)
		{
			BaseMenu.ShowGround<ChatPrivateMenu>();
		}
		else if (ChatManager.InflowClanChannelCount() > 0)
		{
			BaseMenu.ShowGround<ChatClanMenu>();
		}
		else if (!(BaseMenu.current_menu is ChatCommonMenu))
		{
			BaseMenu.ShowGround<ChatCommonMenu>();
		}
	}

	public void OnButtonDailyQuestClick()
	{
		infoPanelComponent.HideBottomPanel();
		if (!IsDisplayed<DailyQuestLayer>())
		{
			DailyQuestMenu.isSimpleMode = false;
			BaseMenu.ShowGround<DailyQuestMenu>();
		}
	}

	public void OnButtonClansClick()
	{
		infoPanelComponent.HideBottomPanel();
		if (!IsDisplayed<ClanLayer>())
		{
			ClanMenu.ShowClan(PlayerData.preferences.clan, true);
		}
	}

	public void OnButtonArtefactsClick()
	{
		// With no artifacts, the hint is shown instead of opening the artefacts menu.
		if (PlayerData.preferences.artifacts.Count == 0)
		{
			infoPanelComponent.ShowBottomPanel(button_Artefacts.GetComponent<RectTransform>(), Localizations.GetString(LocalizationEnum.NoArtefactsHint, 0), 3f);
			return;
		}
		infoPanelComponent.HideBottomPanel();
		if (!IsDisplayed<ArtefactsLayer>())
		{
			BaseMenu.ShowGround<ArtefactsMenu>();
		}
	}

	public void OnButtonSuperDealClick()
	{
		infoPanelComponent.HideBottomPanel();
		SuperDealData.ShowUIDialog(false);
	}

	public void OnButtonSettings()
	{
		infoPanelComponent.HideBottomPanel();
		SettingsLayer.ShowSettings();
	}

	public void OnPointerEnter(int button_id)
	{
	}

	public void OnPointerExit(int button_id)
	{
	}

	/// <summary>
	/// With hint true, shows the name of button_id above that button unless it is already showing;
	/// an unknown id hides the hint. With hint false, hides only if this button owns the current
	/// hint, so leaving one button can't hide a hint another button has since shown.
	/// </summary>
	private void OnButtonChangeHint(int button_id, bool hint)
	{
		if (hint)
		{
			if (current_hint_button_id == button_id)
			{
				return;
			}
			Button button = null;
			switch (button_id)
			{
			case 0:
				button = button_Back;
				break;
			case 1:
				button = button_Battle;
				break;
			case 2:
				button = button_Multiplayer;
				break;
			case 3:
				button = button_Chat;
				break;
			case 4:
				button = button_Arsenal;
				break;
			case 5:
				button = button_Profile;
				break;
			case 6:
				button = button_Settings;
				break;
			case 7:
				button = button_DailyQuest;
				break;
			case 8:
				button = button_Clans;
				break;
			case 9:
				button = button_Artefacts;
				break;
			}
			if (button != null)
			{
				current_hint_button_id = button_id;
				// Name slots don't follow id order; for example the back button (id 0) uses slot
				// 8.
				Text text = instance.text_buttonNames[textByBtnId(button_id)];
				NavigationHintsLayer.ShowHint(button.transform.position, text.text, text.fontSize);
			}
			else
			{
				NavigationHintsLayer.HideHint();
			}
		}
		else if (current_hint_button_id == button_id)
		{
			current_hint_button_id = -1;
			NavigationHintsLayer.HideHint();
		}
	}

	protected override void OnShow()
	{
		// Cancels any fade timers still running from an earlier AnimateManifestation before the
		// bar is reset.
		Timer.Stop(ref animation_timer_1);
		Timer.Stop(ref animation_timer_2);
		SetButtonNamesVisible(false);
		SetButtonsEnabled(true);
		OnResize();
		UpdateBackButton();
		UpdateCircleTimer();
		UpdateUIContent();
	}

	protected override void OnResize()
	{
		// Every controlled button gets the same uniform scale, the aspect ratio factor.
		Vector3 scale = Vector3.one * MetaMenu.aspect_ratio_k;
		for (int i = 0; i < controlledButtons.Length; i++)
		{
			controlledButtons[i].transform.localScale = scale;
		}
	}

	public static void SetButtonsEnabled(bool _enabled)
	{
		for (int i = 0; i < instance.controlledButtons.Length; i++)
		{
			instance.controlledButtons[i].interactable = _enabled;
		}
	}

	public static void SetButtonsHighlight(int[] buttons)
	{
		// First all flags are cleared and all names dimmed, then the requested ids are lit, then
		// each icon gets alpha 1 if lit and 0.5 if not; for example {1, 4} whitens name slots 0
		// and 3 and fully shows icons 1 and 4. Ids outside 0–9 throw at btn_hlights.
		for (int i = 0; i < btn_hlights.Length; i++)
		{
			btn_hlights[i] = false;
			if (textByBtnId(i) >= 0)
			{
				instance.text_buttonNames[textByBtnId(i)].color = color_halfwhite;
			}
		}
		for (int j = 0; j < buttons.Length; j++)
		{
			btn_hlights[buttons[j]] = true;
			if (textByBtnId(buttons[j]) >= 0)
			{
				instance.text_buttonNames[textByBtnId(buttons[j])].color = color_white;
			}
		}
		for (int k = 0; k < instance.img_icons.Length; k++)
		{
			instance.img_icons[k].SetSpriteAlpha((!btn_hlights[k]) ? 0.5f : 1f);
		}
	}

	public static void SetButtonNamesVisible(bool _visible)
	{
		instance.is_button_names_visible = _visible;
		int backTextIndex = textByBtnId(0);
		for (int i = 0; i < instance.text_buttonNames.Length; i++)
		{
			// The back button's name (slot 8) stays hidden even when names are visible.
			instance.text_buttonNames[i].gameObject.SetActive(_visible && i != backTextIndex);
		}
	}

	/// <summary>
	/// Two-phase fade-in. It saves each icon's and name's current alpha and sets them, the badges
	/// and the timer text to zero. Once every icon has loaded, it fades icons, badges and timer
	/// over 0.7 s, then names over 0.8 s, then clears is_animation_in_process and calls on_finish.
	/// The sword blink in Update pauses until then.
	/// </summary>
	public static void AnimateManifestation(Action on_finish = null)
	{
		instance.is_animation_in_process = true;
		float[] image_highlights = new float[instance.img_icons.Length];
		for (int i = 0; i < instance.img_icons.Length; i++)
		{
			image_highlights[i] = instance.img_icons[i].spriteAlpha;
			instance.img_icons[i].SetSpriteAlpha(0f);
		}
		float[] text_highlights = new float[instance.text_buttonNames.Length];
		for (int j = 0; j < instance.text_buttonNames.Length; j++)
		{
			Color color = instance.text_buttonNames[j].color;
			text_highlights[j] = color.a;
			color.a = 0f;
			instance.text_buttonNames[j].color = color;
		}
		instance.badge_Battle.SetGraphicAlpha(0f);
		instance.badge_Multiplayer.SetGraphicAlpha(0f);
		instance.badge_Chat.SetGraphicAlpha(0f);
		instance.badge_Shop.SetGraphicAlpha(0f);
		instance.badge_Profile.SetGraphicAlpha(0f);
		instance.badgeClans.SetGraphicAlpha(0f);
		// The timer text is updated first so the fade reveals the current time rather than old
		// text.
		instance.UpdateTimeString();
		instance.dailyQuestTimeHours.canvasRenderer.SetAlpha(0f);
		instance.dailyQuestTimeComma.canvasRenderer.SetAlpha(0f);
		instance.dailyQuestTimeMinutes.canvasRenderer.SetAlpha(0f);
		instance.is_part2_animation_started = false;
		Action animation_p = delegate
		{
			instance.is_part2_animation_started = true;
			for (int k = 0; k < instance.img_icons.Length; k++)
			{
				// The saved sprite alpha is restored while the image colour alpha is zeroed, and
				// the colour alpha is what the first timer fades.
				instance.img_icons[k].SetSpriteAlpha(image_highlights[k]);
				instance.img_icons[k].SetImgeColorAlpha(0f);
			}
			instance.animation_timer_1 = Timer.Add(0.7f, delegate(float animate_k1)
			{
				for (int l = 0; l < instance.img_icons.Length; l++)
				{
					// Each icon fades toward its saved level: an icon saved at 0.5 is at 0.25 when
					// the factor is 0.5.
					instance.img_icons[l].SetImgeColorAlpha(image_highlights[l] * animate_k1);
				}
				instance.badge_Battle.SetGraphicAlpha(animate_k1);
				instance.badge_Multiplayer.SetGraphicAlpha(animate_k1);
				instance.badge_Chat.SetGraphicAlpha(animate_k1);
				instance.badge_Shop.SetGraphicAlpha(animate_k1);
				instance.badge_Profile.SetGraphicAlpha(animate_k1);
				instance.badgeClans.SetGraphicAlpha(animate_k1);
				instance.dailyQuestTimeHours.canvasRenderer.SetAlpha(animate_k1);
				instance.dailyQuestTimeComma.canvasRenderer.SetAlpha(animate_k1);
				instance.dailyQuestTimeMinutes.canvasRenderer.SetAlpha(animate_k1);
			}, delegate
			{
				instance.animation_timer_2 = Timer.Add(0.8f, delegate(float animate_k2)
				{
					for (int m = 0; m < instance.text_buttonNames.Length; m++)
					{
						Color nameColor = instance.text_buttonNames[m].color;
						nameColor.a = text_highlights[m] * animate_k2;
						instance.text_buttonNames[m].color = nameColor;
					}
				}, delegate
				{
					instance.is_animation_in_process = false;
					if (on_finish != null)
					{
						on_finish();
					}
				});
			});
		};
		Action tryStartPart2 = delegate
		{
			bool allIconsLoaded = true;
			for (int k = 0; k < instance.img_icons.Length; k++)
			{
				if (!instance.img_icons[k].isLoaded)
				{
					allIconsLoaded = false;
					break;
				}
			}
			// tryStartPart2 runs now and again on each icon's onFinishAppearing. The flag makes part two
			// start only once, after every icon has loaded.
			if (!instance.is_part2_animation_started && allIconsLoaded)
			{
				animation_p();
			}
		};
		tryStartPart2();
		for (int j = 0; j < instance.img_icons.Length; j++)
		{
			// Each icon that finishes appearing runs the load check again, which starts part two
			// once the last icon has loaded.
			instance.img_icons[j].onFinishAppearing += tryStartPart2;
		}
	}

	public void UpdateBackButton()
	{
		if (instance == null)
		{
			return;
		}
		// The back button shows when some layer handles back or the menu allows a back action; its
		// image is always tinted with color_low.
		BaseLayer baseLayer = BaseLayer.BackHandleLayer();
		if (baseLayer != null)
		{
			button_Back.gameObject.SetActive(true);
		}
		else
		{
			button_Back.gameObject.SetActive(BaseMenu.IsBackactionAvailable());
		}
		img_Back.SetImageColor(color_low);
	}

	public static void UpdateCircleTimer()
	{
		if (!IsDisplayed(instance))
		{
			return;
		}
		// The circle timer is made only once, sized to 0.28, anchored at the top centre 90 right
		// and 75 down next to the central panel, and clicks open the super deal. Every call resets
		// its duration and swing, and it is destroyed once no deal is available.
		if (SuperDealData.IsAvailable())
		{
			if (instance.circle_timer == null)
			{
				instance.circle_timer = instance.LoadComponent<CircleTimerComponent>();
				RectTransform timerRect = instance.circle_timer.GetComponent<RectTransform>();
				timerRect.SetParent(instance.central_panel.parent);
				timerRect.localScale = Vector3.one * 0.28f;
				timerRect.anchorMin = new Vector2(0.5f, 1f);
				timerRect.anchorMax = new Vector2(0.5f, 1f);
				timerRect.pivot = new Vector2(0.5f, 0.5f);
				timerRect.anchoredPosition = new Vector2(90f, -75f);
				instance.circle_timer.timer_button.onClick.AddListener(instance.OnButtonSuperDealClick);
			}
			instance.circle_timer.max_time = SuperDealData.offer_duration;
			instance.circle_timer.ResetSwingTimer();
		}
		else if (instance.circle_timer != null)
		{
			Object.Destroy(instance.circle_timer.gameObject);
			instance.circle_timer = null;
		}
	}

	public static void UpdateUIContent()
	{
		if (!IsDisplayed(instance))
		{
			return;
		}
		// The battle and clan badges are always cleared; the other badges show live counts.
		instance.badge_Battle.SetNumber(0);
		instance.badge_Multiplayer.SetNumber(FriendsManager.IncomingFriendsRequestCount());
		instance.badge_Chat.SetNumber(ChatManager.InflowPrivateChannelsCount() + ChatManager.InflowClanChannelCount());
		instance.badge_Shop.SetNumber(GamePreferences.NewContentCount());
		instance.badge_Profile.SetNumber(Achievements.GetAllRewards());
		instance.badgeClans.SetNumber(0);
		// Without quest info the eighth controlled button is hidden and the central panel drops by
		// 50 to close the gap.
		if (DailyQuestMenu.questInfo == null)
		{
			instance.central_panel.anchoredPosition = new Vector2(0f, -50f);
			instance.controlledButtons[7].gameObject.SetActive(false);
		}
		else
		{
			instance.central_panel.anchoredPosition = new Vector2(0f, 0f);
			instance.controlledButtons[7].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Ids 1–8 map to name slots 0–7, back (0) maps to 8, 9 maps to 9, and any other id returns -1.
	/// </summary>
	private static int textByBtnId(int btn_id)
	{
		switch (btn_id)
		{
		case 0:
			return 8;
		case 1:
			return 0;
		case 2:
			return 1;
		case 3:
			return 2;
		case 4:
			return 3;
		case 5:
			return 4;
		case 6:
			return 5;
		case 7:
			return 6;
		case 8:
			return 7;
		case 9:
			return 9;
		default:
			return -1;
		}
	}

	private void UpdateTimeString()
	{
		if (!(DailyQuestMenu.questInfo == null))
		{
			// Time left is elapsedSeconds minus the seconds since tempTimeStamp; for example 7500
			// − 300 = 7200 gives hours 2 and minutes 0, shown as "02" and "00".
			TimeSpan timeSpan = DateTime.Now - DailyQuestMenu.tempTimeStamp;
			int secondsPassed = (int)timeSpan.TotalSeconds;
			dailyQuestTimeHours.color = Color.green;
			dailyQuestTimeComma.color = Color.green;
			dailyQuestTimeMinutes.color = Color.green;
			// The countdown is green, or red while the quest is locked.
			if (DailyQuestMenu.isLockedQuest)
			{
				dailyQuestTimeHours.color = Color.red;
				dailyQuestTimeComma.color = Color.red;
				dailyQuestTimeMinutes.color = Color.red;
			}
			if (secondsPassed < DailyQuestMenu.elapsedSeconds)
			{
				int hours = (DailyQuestMenu.elapsedSeconds - secondsPassed) / 3600;
				int minutes = (DailyQuestMenu.elapsedSeconds - secondsPassed - 3600 * hours) / 60;
				int seconds = DailyQuestMenu.elapsedSeconds - secondsPassed - 3600 * hours - minutes * 60;
				// Adding 100 and dropping the first character pads to two digits: 5 becomes "105",
				// then "05".
				dailyQuestTimeHours.text = (hours + 100).ToString().Substring(1);
				if (isNeedShowComma)
				{
					isNeedShowComma = false;
					dailyQuestTimeComma.text = ":";
				}
				else
				{
					isNeedShowComma = true;
					dailyQuestTimeComma.text = string.Empty;
				}
				dailyQuestTimeMinutes.text = (minutes + 100).ToString().Substring(1);
				return;
			}
			// When the countdown ends, the text is cleared. If the quest layer isn't displayed, a
			// refresh is requested once and ticking stops; otherwise ticking goes on and this
			// check repeats every second.
			dailyQuestTimeHours.text = string.Empty;
			dailyQuestTimeComma.text = string.Empty;
			dailyQuestTimeMinutes.text = string.Empty;
			if (!IsDisplayed<DailyQuestLayer>())
			{
				isNeedUpdateTimer = false;
				ServerOperations.CallUniversallCommand("update_daily_quest", new string[0], new string[0], null);
			}
		}
	}

	private void Update()
	{
		if (isNeedUpdateTimer)
		{
			secondTimer += Time.deltaTime;
			if (secondTimer >= 1f)
			{
				// Setting the timer to 0 instead of subtracting 1 drops the leftover fraction, so
				// ticks are at least one second apart.
				secondTimer = 0f;
				UpdateTimeString();
			}
		}
		if (!is_animation_in_process)
		{
			tm_swords_blink -= Time.deltaTime;
			int frame = 0;
			int frameCount = 5;
			// The blink plays over a 0.5 s window in 5 frames: at 0.3 s left, frame = 0.2 / 0.5 ×
			// 5 = 2, which loads "button_fight_anim_3". Outside the window the frame is 0, and an
			// image loads only when the frame changes.
			float blinkWindow = 0.1f * frameCount;
			if (tm_swords_blink < 0f)
			{
				tm_swords_blink = Random.Range(3f, 5f);
			}
			else if (tm_swords_blink < blinkWindow)
			{
				frame = Mathf.Clamp((int)((blinkWindow - tm_swords_blink) / blinkWindow * frameCount), 0, frameCount);
			}
			if (swords_blink_cadr != frame)
			{
				swords_blink_cadr = frame;
				img_Battle.imageName = "button_fight_anim_" + (swords_blink_cadr + 1);
				img_Battle.assetName = img_Battle.imageName;
				img_Battle.ShowImage();
			}
		}
		if (circle_timer != null)
		{
			// A negative remaining time destroys the deal timer; otherwise it shows the whole
			// seconds left.
			int secondsLeft = (int)(SuperDealData.available_till - DateTime.Now).TotalSeconds;
			if (secondsLeft >= 0)
			{
				circle_timer.SetSeconds(secondsLeft);
				return;
			}
			Object.Destroy(circle_timer.gameObject);
			circle_timer = null;
		}
	}
}
