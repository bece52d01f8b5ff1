/*
 * Runs a chest-picking screen: OpenWithParameters stores a parameter dictionary and shows the
 * layer, and OnShow parses it through SetParams, pre-builds hidden award widgets for every win
 * award set, loads a chest scene and replays chests already opened. Each chest click spends one
 * pick, opens the chest with a win award set and flies that set's widgets along a curve onto a
 * vertical scale, where repeats of one type merge into the first widget of that type, whose number
 * Update counts up. After the last pick the layer either shows a video banner or starts a
 * five-second close countdown, and closing sends "chest_award_get" with the opened chests and
 * whether a video was watched. The static fields parameters, isLastAdvertiseViewed and
 * isChestOpened keep their values between showings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChestLayer : BaseLayer
{
	/// <summary>
	/// Written by OpenWithParameters and read by OnShow, so it must be set before the layer is
	/// shown.
	/// </summary>
	public static IDictionary parameters;

	public Text chestCountText;
	public Text doublePrizeLabel;
	/// <summary>
	/// Holds the label's own text, captured the first time a video is watched.
	/// </summary>
	private string doublePrizeText;
	public Text guardianLabel;

	public RectTransform awardIconRectTransform;
	public RectTransform awardBottomBorderRectTransform;
	public RectTransform awardTopBorderRectTransform;
	/// <summary>
	/// Makes the award icon's pop-in run only on the first opened chest of a showing; OnShow resets
	/// it.
	/// </summary>
	private bool isAwardIconShowed = false;

	public ChestAwardComponent battleAwardComponent;
	public ChestAwardComponent goldAwardComponent;
	public ChestAwardComponent crystalAwardComponent;
	public ChestAwardComponent skillAwardComponent;


	private EmitterController particleEffect;
	/// <summary>
	/// Scale overshoots to 1.2 at 80% of the time, then settles at 1.
	/// </summary>
	public AnimationCurve awardIconShowCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.8f, 1.2f), new Keyframe(1f, 1f));
	public AnimationCurve awardScaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1.4f), new Keyframe(1f, 1f));

	/// <summary>
	/// Jagged array indexed as [win award set][award in set], built in OnShow to match winAwards.
	/// </summary>
	private ChestAwardComponent[][] awards;

	//заграния для определения положения в шкале распределения
	private float awardDistance = 0;
	/// <summary>
	/// Fraction along the bottom-to-top scale for each award type id; -1 means the type has no slot
	/// yet. The enum value is used directly as the index.
	/// </summary>
	private float[] awardsDistanceByType = new float[12]; //выделяем с запасом на сундуки
	
	/// <summary>
	/// Counts skill awards placed so far; each one shifts the next skill 1.2 units to the right.
	/// </summary>
	private float skillsCount = 0;
	/// <summary>
	/// Scale fraction shared by skill types that appear after the first skill.
	/// </summary>
	private float skillDistance = 0;

	/// <summary>
	/// First widget of each type; later widgets of that type add their numbers to it and then hide.
	/// </summary>
	private ChestAwardComponent[] awardsCashe = new ChestAwardComponent[12];
	/// <summary>
	/// Number shown now per type; it steps toward awardsCasheValues in UpdateCashedValues.
	/// </summary>
	private int[] awardsCurrentValues = new int[12];
	private int[] awardsCasheValues = new int[12];
	/// <summary>
	/// Amount added to the shown number on each 0.05 s tick.
	/// </summary>
	private int[] awardsShiftValues = new int[12];


	public GameObject escapeButton;
	private BannerComponent banner;
	ChestController controller;
	/// <summary>
	/// Selects the prefab ChestScene_&lt;count&gt; in CreateChests.
	/// </summary>
	private int chestCount = 3;
	/// <summary>
	/// Award sets handed out on picks, indexed by the remaining pick count modulo the array length.
	/// </summary>
	private ChestAward.Awards[] winAwards = new ChestAward.Awards[1];
	private ChestAward.Awards[] fakeAwards = new ChestAward.Awards[3];
	/// <summary>
	/// Picks left; OnLastChestOpened sets it to -1 once all are spent.
	/// </summary>
	private int giveAwardsCount = 1;
	private List<int> openedChests = new List<int>();
	//countdown
	private float continueTimer;
	private bool isCanCloseByTimer = true;


	//banner
	private bool isCanCloseByTap = false;
	private bool isNeedShowAdvertise = false;
	private bool isChestWithoutGuardian = false;
	private int advertiseBonusPercent = 10;

	/// <summary>
	/// Static, so it survives between showings; OnShow reads it to show the doubled-prize label,
	/// and ProcessAdvertising skips the banner when it is set.
	/// </summary>
	public static bool isLastAdvertiseViewed = false;
	/// <summary>
	/// Set when the banner is shown; OnShow checks it after replaying opened chests to decide
	/// whether the escape button appears.
	/// </summary>
	public static bool isChestOpened = false;

	/// <summary>
	/// Throttles digit count-ups to one step every 0.05 s.
	/// </summary>
	private float digitsUpdateTimer = 0f;

	public static void OpenWithParameters(IDictionary param)
	{
		parameters = param;
		Show<ChestLayer>();
	}

	/// <summary>
	/// Registered with BannerManager by SetBanner. When the video succeeds, the label gains the
	/// bonus, so with text T and a bonus of 10 it reads "T 10%". Whatever the status, tap-closing
	/// is turned off and a three-second countdown starts.
	/// </summary>
	private void OnVideoViewed(bool viewStatus)
	{
		isLastAdvertiseViewed = viewStatus;

		if (isLastAdvertiseViewed && doublePrizeLabel != null && doublePrizeLabel.gameObject != null)
		{
			doublePrizeLabel.gameObject.SetActive(true);
			// The label's own text is kept from the first video, so the percent is added once.
			doublePrizeText = doublePrizeText ?? doublePrizeLabel.text;
			doublePrizeLabel.text = doublePrizeText + " " + advertiseBonusPercent + "%";
		}

		isCanCloseByTap = false;
		//start Countdown
		continueTimer = 3f;
		isCanCloseByTimer = true;
	}

	/// <summary>
	/// Stops the close countdown so the layer cannot close while the video plays.
	/// </summary>
	private void OnStartWatchingVideo()
	{
		isCanCloseByTimer = false;
		GameActivity.SendMessageToGameActivity("start_watch_advertise", string.Empty);
	}

	/// <summary>
	/// Turns off the timer and tap paths first, so neither Update nor a later tap can send the
	/// result a second time.
	/// </summary>
	private void OnAllOperationsComplete()
	{
		if (banner != null && banner.gameObject.activeSelf)
		{
			banner.GetComponent<Button>().enabled = false; //для того,чтобы дать доиграть анимацию, но, при этом, чтобы баннер не закрылся
		}

		isCanCloseByTap = false;
		isCanCloseByTimer = false;

		Dictionary<string, string> chestResult = new Dictionary<string, string>();
		chestResult.Add("is_advertise_viewed", isLastAdvertiseViewed ? "1" : "0");
		// The opened chest indices go as a JSON array inside the string dictionary.
		chestResult.Add("opened", AdvancedBattle.ArrayToJson(openedChests.ToArray()));

		GameActivity.SendMessageToGameActivity("chest_award_get", MiniJSON_dortador.jsonEncode(chestResult));
		
		// Cleared only after the message is built, so the report carries the real value.
		isLastAdvertiseViewed = false;

		// Drops the banner callbacks so later videos no longer reach this layer.
		BannerManager.onStartWatchingVideo = null;
		BannerManager.onVideoViewedAction = null;
	}

	/// <summary>
	/// Progress report sent after each live pick; replayed picks skip it.
	/// </summary>
	private void SendOpenedChests()
	{
		Dictionary<string, string> chestResult = new Dictionary<string, string>();
		chestResult.Add("opened", AdvancedBattle.ArrayToJson(openedChests.ToArray()));

		GameActivity.SendMessageToGameActivity("chest_opened", MiniJSON_dortador.jsonEncode(chestResult));
	}

	/// <summary>
	/// Numbers in the dictionary arrive as doubles and are cast through double to int. Keys that
	/// are absent keep their previous value, except the chest count (default 9) and
	/// is_need_show_advertise (default false).
	/// </summary>
	public void SetParams(IDictionary param)
	{
		continueTimer = 0f;
		isCanCloseByTimer = false;
		isCanCloseByTap = false;

		chestCount = 9;
		if (param != null && param.Contains("chest_count"))
			chestCount = (int)(double)param["chest_count"];

		giveAwardsCount = Catalogs.GetIntField(param, "select_count", 1);
		if (giveAwardsCount > 0)
		{
			//Эта переменная - глобальная. Поэтому будет стоять false для первого применения, но для следующих - не сбросится, и будет true или false - то что пришло в предыдущий раз
			//при последующих применениях данного слоя, тогда оно будет корректно сбрасываться
			isLastAdvertiseViewed = false;
		}

		//сохранить уже открытые сундуки
		openedChests.Clear();
		// These indices are replayed as clicks in CreateChests.
		if (param.Contains("already_opened"))
		{
			IList opened = (IList)param["already_opened"];
			for (int i = 0; i < opened.Count; i ++)
			{
				openedChests.Add((int)(double)opened[i]);
			}
		}
		//выяснить возможные наборы наград
		if (param.Contains("win_awards"))
		{
			IList awardsData = (IList)param["win_awards"];
			// Without "win_awards" the array from an earlier call, or the one-element default,
			// stays in use.
			winAwards = new ChestAward.Awards[awardsData.Count];
			for (int i = 0; i < awardsData.Count; i ++)
			{
				winAwards[i] = ChestAward.ParseAwards((IDictionary)awardsData[i]);
			}
		}
		//выяснить возможные наборы наград
		if (param.Contains("other_awards"))
		{
			IList awardsData = (IList)param["other_awards"];
			fakeAwards = new ChestAward.Awards[awardsData.Count];
			for (int i = 0; i < awardsData.Count; i ++)
			{
				fakeAwards[i] = ChestAward.ParseAwards((IDictionary)awardsData[i]);
			}
		}

		//bannerSettings
		if (param.Contains("is_need_show_advertise"))
		{
			isNeedShowAdvertise = (bool)param["is_need_show_advertise"];
		}
		else
		{
			isNeedShowAdvertise = false;
		}

		if (param.Contains("bonus_value"))
		{
			// Shown in the banner digits and on the doubled-prize label.
			advertiseBonusPercent = (int)(double)param["bonus_value"];
		}

		//нужно или нет отображать надпись "Strongest guardian defend the chest!"
		if (param.Contains("is_chest_without_guard"))
		{
			isChestWithoutGuardian = (bool)param["is_chest_without_guard"];
		}

		SetChestCountText();
	}

	/// <summary>
	/// Loads the star emitter that SetEmit bursts at each award's landing point.
	/// </summary>
	protected override void Init()
	{
		HandleBackAction();
		GameObject star = Instantiate(Resources.Load("Prefabs/star_emitter")) as GameObject;
		particleEffect = star.GetComponent<EmitterController>();
	}

	/// <summary>
	/// A back press closes the layer only once tap-closing is enabled; otherwise it is ignored.
	/// </summary>
	public override bool OnBackActionApply()
	{
		if (isCanCloseByTap)
		{
			OnAllOperationsComplete();
		}
		return true;
	}

	/// <summary>
	/// Order matters: parameters are parsed before the state resets, and award widgets exist before
	/// CreateChests replays saved clicks that animate them.
	/// </summary>
	protected override void OnShow()
	{
		isChestOpened = false;
		
		SetParams(parameters);

		// Fresh placement and count-up state for each showing, so values from a previous showing
		// never leak into this one.
		awardDistance = 0;
		skillsCount = 0;
		skillDistance = 0;
		awardsCashe = new ChestAwardComponent[12];
		awardsCurrentValues = new int[12];
		awardsCasheValues = new int[12];
		awardsShiftValues = new int[12];
		awardsDistanceByType = new float[12];
		isAwardIconShowed = false;
		awardIconRectTransform.gameObject.SetActive(false);

		//сбрасываем места наград
		for (int i = 0; i < awardsDistanceByType.Length; ++i)
		{
			// -1 marks every type as unplaced for GetEndPosition.
			awardsDistanceByType[i] = -1;
		}

		//prize double?
		if (isLastAdvertiseViewed)
		{
			doublePrizeLabel.gameObject.SetActive(true);
		}
		else
		{
			doublePrizeLabel.gameObject.SetActive(false);
		}

		// One row per win award set, sized to that set's award count.
		awards = new ChestAwardComponent[winAwards.Length][];
		for (int i = 0; i < winAwards.Length; i ++)
		{
			awards[i] = new ChestAwardComponent[winAwards[i].awards.Length];
		}

		//создаем их заранее, начиная с последних(чтобы они были позади)
		for (int i = winAwards.Length - 1; i >= 0; i--)
		{
			for (int j = 0; j < winAwards[i].awards.Length; j ++)
			{
				switch (winAwards[i].awards[j].type)
				{
					case ChestAward.AwardType.Gold:
						awards[i][j] = CreateAward(goldAwardComponent, winAwards[i].awards[j].count);
						break;
					case ChestAward.AwardType.Crystals:
						awards[i][j] = CreateAward(crystalAwardComponent, winAwards[i].awards[j].count);
						break;
					case ChestAward.AwardType.Battles:
						awards[i][j] = CreateAward(battleAwardComponent, winAwards[i].awards[j].count);
						break;
					case ChestAward.AwardType.Skill13:
						// Skill types pass their skill id, 13 to 21, to the cloned widget.
						awards[i][j] = CreateAward(skillAwardComponent, winAwards[i].awards[j].count, 13);
						break;
					case ChestAward.AwardType.Skill14:
						awards[i][j] = CreateAward(skillAwardComponent, winAwards[i].awards[j].count, 14);
						break;
					case ChestAward.AwardType.Skill15:
						awards[i][j] = CreateAward(skillAwardComponent, winAwards[i].awards[j].count, 15);
						break;
					case ChestAward.AwardType.Skill16:
						awards[i][j] = CreateAward(skillAwardComponent, winAwards[i].awards[j].count, 16);
						break;
					case ChestAward.AwardType.Skill17:
						awards[i][j] = CreateAward(skillAwardComponent, winAwards[i].awards[j].count, 17);
						break;
					case ChestAward.AwardType.Skill18:
						awards[i][j] = CreateAward(skillAwardComponent, winAwards[i].awards[j].count, 18);
						break;
					case ChestAward.AwardType.Skill19:
						awards[i][j] = CreateAward(skillAwardComponent, winAwards[i].awards[j].count, 19);
						break;
					case ChestAward.AwardType.Skill20:
						awards[i][j] = CreateAward(skillAwardComponent, winAwards[i].awards[j].count, 20);
						break;
					case ChestAward.AwardType.Skill21:
						awards[i][j] = CreateAward(skillAwardComponent, winAwards[i].awards[j].count, 21);
						break;
					default:
						break;
				}
			}
		}

		//отключаем оригиналы для тиражирования
		battleAwardComponent.gameObject.SetActive(false);
		goldAwardComponent.gameObject.SetActive(false);
		crystalAwardComponent.gameObject.SetActive(false);
		skillAwardComponent.gameObject.SetActive(false);

		// May replay saved picks, which can reach ProcessAdvertising and set isChestOpened.
		CreateChests();
		SetChestCountText();

		// The guardian note appears only for an unguarded chest with at most one pick.
		if (isChestWithoutGuardian && giveAwardsCount <= 1)
		{
			guardianLabel.gameObject.SetActive(true);
		}
		else
		{
			guardianLabel.gameObject.SetActive(false);
		}

		// Checked after CreateChests, so a replay that already finished the picks shows the escape
		// button.
		if (isChestOpened)
		{
			escapeButton.SetActive(true);
		}
		else
		{
			escapeButton.SetActive(false);
		}

		// Fog stays off while the layer is shown and is restored in OnFinishHiding.
		RenderSettings.fog = false;
		GoogleAnalytics.SetScreen("chests");

		// Guide statistics fire only at guide steps 60 and 75.
		if (PlayerData.Guides["stat"] == 60)
			ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G60SkillBattleEnd);
		if (PlayerData.Guides["stat"] == 75)
			ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G75LordChest);
	}

	/// <summary>
	/// Clones a hidden prototype under the same parent at its centre, sets its number and skill id,
	/// and keeps it hidden until its flight starts.
	/// </summary>
	private ChestAwardComponent CreateAward(ChestAwardComponent prototype, int count, int skillId = 0)
	{
		ChestAwardComponent component = GameObject.Instantiate<ChestAwardComponent>(prototype);
		component.GetComponent<RectTransform>().SetParent(prototype.transform.parent, false);
		component.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
		component.SetNumber(count);
		component.SetSkill(skillId);
		component.gameObject.SetActive(false);
		return component;
	}

	protected override void OnFinishHiding()
	{
		// Undoes the fog change made in OnShow.
		RenderSettings.fog = true;

		if (controller != null)
		{
			// Destroyed immediately, so a new chest scene can be built on the next showing without
			// the old controller.
			DestroyImmediate(controller.gameObject);
		}
		if (banner != null)
		{
			Destroy(banner.gameObject);
		}
		for (int i = 0; i < awards.Length; i ++)
		{
			for (int j = 0; j < awards[i].Length; j ++)
			{
				Destroy(awards[i][j].gameObject);
			}
		}
		// Cleared so the next OnShow rebuilds the widgets.
		awards = null;
		isCanCloseByTimer = false;
		isCanCloseByTap = false;
	}

	/// <summary>
	/// Callbacks are registered before the banner loads, so a video started from it reaches
	/// OnStartWatchingVideo and OnVideoViewed.
	/// </summary>
	private void SetBanner()
	{
		BannerManager.onStartWatchingVideo = OnStartWatchingVideo;
		BannerManager.onVideoViewedAction = OnVideoViewed;
		banner = this.LoadComponent<BannerComponent>();
		banner.SetContentByType(BannerManager.BannerTypes.DoubleWinBanner); //twoTimesBanner

		RectTransform bannerTransform = banner.GetComponent<RectTransform>();
		bannerTransform.sizeDelta = new Vector2(900, 160);
		bannerTransform.anchoredPosition = new Vector2(0, 14);


		//специфичные процентные цвета для сундуков
		GoldDigitsComponent digits = banner.GetComponentInChildren<GoldDigitsComponent>();
		// The banner digits show the bonus percent.
		digits.number = advertiseBonusPercent;
		digits.Create();

		//ниже подправляем позицию теней. Не помогают тени, использующиеся в других местах
		Image[] images = banner.GetComponentsInChildren<Image>();
		for (int i = 0; i < images.Length; ++i)
		{
			if (images[i].name == "PlusIcon_shadow")
			{
				// Three-digit bonuses are wider, so the shadow moves further left: 10 puts it at
				// (-285, 7), while 100 puts it at (-338, 4).
				if (digits.number < 100)
				{
					images[i].rectTransform.anchoredPosition = new Vector2(-285, 7);
				}
				else
				{
					images[i].rectTransform.anchoredPosition = new Vector2(-338, 4);
				}
				break;
			}
		}

		ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ChestBannerShowed, 0);
	}

	/// <summary>
	/// Passed to the chest controller as its click callback; CreateChests also calls it with
	/// needSendToServer false to replay saved picks.
	/// </summary>
	public void OnChestClick(int chest, bool needSendToServer = true)
	{
		if (giveAwardsCount > 0)
		{
			ProcessChestOpening(chest, needSendToServer);
		}
		else
		{
			//если награды уже были выданы, но первыбор юзером ждёт завершения анимации, то по тапу ничего НЕ выбираем, а просто закрываем
			if (isCanCloseByTap)
			{
				OnAllOperationsComplete();
			}
		}
	}

	/// <summary>
	/// The close paths are turned off first, so no close can happen during the opening animation.
	/// </summary>
	private void ProcessChestOpening(int chest, bool needSendToServer)
	{
		isCanCloseByTimer = false;
		isCanCloseByTap = false;

		// The count is decremented before indexing. With 3 picks and 2 sets, the picks use sets 2
		// % 2 = 0, then 1, then 0.
		giveAwardsCount--;
		SetChestCountText();

		controller.OpenChest(chest, winAwards[giveAwardsCount % winAwards.Length]);
		AnimateAwardsMove(giveAwardsCount % winAwards.Length, winAwards[giveAwardsCount % winAwards.Length], controller.GetScreenAnimationStartPoint(chest));

		//сохраняем и отправляем выбранный сундук
		if (!openedChests.Contains(chest))
		{
			openedChests.Add(chest);
		}

		if (needSendToServer)
		{
			SendOpenedChests();
		}

		// Runs once the last pick is spent.
		if (giveAwardsCount == 0)
		{
			OnLastChestOpened(chest);
		}

		if (PlayerData.Guides["stat"] == 61)
			ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G61CollectChest);
		if (PlayerData.Guides["stat"] == 76)
			ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G76LordChestClick);
	}

	/// <summary>
	/// Анимирует полёт наград в точку
	/// </summary>
	/// <param name="awardNum">Порядковый номер набора наград в awards</param>
	/// <param name="awardsData">Сами данные наград</param>
	/// <param name="screenStartPoint">Координаты точки откуда начинается движение наград</param>
	private void AnimateAwardsMove(int awardNum, ChestAward.Awards awardsData, Vector2 screenStartPoint)
	{
		Vector2 startPosition;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(this.GetComponent<RectTransform>(), screenStartPoint, SpriteCreator.orthoCamera, out startPosition);
		startPosition = this.GetComponent<RectTransform>().TransformPoint(startPosition);

		//анимируем иконку, если она еще не появлялась
		if (!isAwardIconShowed)
		{
			isAwardIconShowed = true;
			awardIconRectTransform.gameObject.SetActive(true);
			awardIconRectTransform.localScale = Vector3.zero;
			// The award icon pops in over 0.5 s following awardIconShowCurve.
			Timer.Add(0.5f, delegate(float anim)
			{
				awardIconRectTransform.localScale = Vector3.one * awardIconShowCurve.Evaluate(anim);
			}, delegate()
			{
				awardIconRectTransform.localScale = Vector3.one;
			});
		}

		for (int index = 0; index < awards[awardNum].Length; index ++)
		{
			ChestAwardComponent award = awards[awardNum][index];
			ChestAward.AwardType currentCaption = awardsData.awards[index].type;
			Vector2 endPosition= GetEndPosition(awardsData.awards[index], award);

			// The Bézier control point is the midpoint raised by 4 units, so each flight arcs
			// upward.
			Vector2 middlePosition = (startPosition + endPosition) * 0.5f + new Vector2(0, 4);

			award.controlRect.position = startPosition;
			award.controlRect.localScale = Vector3.zero;
			award.gameObject.SetActive(true);
			award.ShowSkill(false);
			award.endPosition = endPosition;

			int catId = GetAwardTypeId(currentCaption);
			// A skill whose type already has a cached widget flies onto that widget and flips
			// during flight instead of after landing.
			if (catId >= 3)
			{
				award.isNeedShowOnFly = (awardsCashe[catId] != null);
				if (awardsCashe[catId] != null)
				{
					endPosition = awardsCashe[catId].endPosition;
				}
			}

			//первый удачный добавляется в каши
			if (awardsCashe[catId] == null)
			{
				awardsCashe[catId] = award;
				awardsCurrentValues[catId] = award.digit.number;
				awardsCasheValues[catId] = award.digit.number;
			}

			//the animation.
			Timer.Add(-0.5f * index, 1f,
					delegate(float anim)
			{
				award.controlRect.position = Besie(startPosition, endPosition, middlePosition, anim);
				if (award.isNeedShowOnFly)
				{
					float scale = awardScaleCurve.Evaluate(anim);
					// The x scale runs from -1 to 1 and is then eased, so x = 1-(1-x)². For
					// example, t = 0.75 gives 0.5, then 0.75. The scale crosses 0 at t = 0.5,
					// where the skill image switches on.
					float scaleX = 2f * anim - 1f;
					scaleX = 1f - (1f - scaleX) * (1f - scaleX);
					award.ShowSkill(anim > 0.5f);
					award.controlRect.localScale = new Vector3(scaleX * scale, scale, scale);
				}
				else 
					award.controlRect.localScale = Vector3.one * awardScaleCurve.Evaluate(anim);
			},
					delegate()
			{
				award.controlRect.position = endPosition;
				award.controlRect.localScale = Vector3.one;

				if (award.skillPicture != null)
				{
					//---анимация замены на скилл иконку
					//анимируем уменьшение силуэта вдоль его вторичной оси
					if (!award.isNeedShowOnFly)
						Timer.Add(0.25f, 
							          delegate(float anim)
						{
							award.controlRect.localScale = new Vector3(1f - anim * anim, 1f, 1f);
						},
							          delegate()
						{
							//после достижения нуля - меняем картинку на скиллварную и анимируем его появление
							award.ShowSkill(true);
							Timer.Add(0.25f, 
							         	delegate(float anim)
							{
								award.controlRect.localScale = new Vector3(1f - (1f- anim) * (1f- anim), 1f, 1f);
							},
							         	delegate()
							{
								award.controlRect.localScale = Vector3.one;
							});
						});
				}

				int typeId = GetAwardTypeId(currentCaption);

				//эмитатор капли-взрыва
				particleEffect.Emit((Vector3)endPosition + new Vector3(0, 0, 0.1f), 15, 2.4f, 1f, 0.5f);

				//включаем анимированное изменение значений числарумов для каждого типа призов
				if (awardsCashe[typeId] != award)
				{
					awardsShiftValues[typeId] = (int)(award.digit.number / 40f) + 1;
					awardsCasheValues[typeId] += award.digit.number;
					//после завершения полёта - приз отключается
					award.gameObject.SetActive(false);
				}
			});
		}
	}

	/// <summary>
	/// Each tick adds the step to every type whose shown number differs from its target, clamps at
	/// the target, and redraws the cached widget's digits.
	/// </summary>
	private void UpdateCashedValues()
	{
		for (int i = 0; i < awardsCashe.Length; ++i)
		{
			if (awardsCurrentValues[i] != awardsCasheValues[i])
			{
				awardsCurrentValues[i] += awardsShiftValues[i];
				if (awardsCurrentValues[i] > awardsCasheValues[i])
				{
					awardsCurrentValues[i] = awardsCasheValues[i];
				}

				if (awardsCashe[i] != null)
				{
					awardsCashe[i].digit.number = awardsCurrentValues[i];
					awardsCashe[i].digit.Create();
				}
			}
		}
	}


	/// <summary>
	/// The first time a type appears it gets a scale slot. Non-skill types (id below 3) and the
	/// first skill take awardDistance, which then advances by 0.2 for currencies and 0.5 otherwise.
	/// Later new skill types reuse skillDistance. For example, gold, crystals, Skill13 and Skill14
	/// in that order get 0, 0.2, 0.4 and 0.4, and the two skills are offset by 1.2 on x.
	/// </summary>
	private Vector3 GetEndPosition(ChestAward.Award awardData, ChestAwardComponent award)
	{
		//подбор места для позиции
		int catId = GetAwardTypeId(awardData.type);
		if (awardsDistanceByType[catId] < 0)
		{
			if (catId < 3 || skillsCount == 0)
			{
				awardsDistanceByType[catId] = awardDistance;
				skillDistance = awardDistance;
				awardDistance += GetAwardTypeShift(awardData.type, awardData.count);
			}
			else
			{
				awardsDistanceByType[catId] = skillDistance;
			}
		}

		//ставим завершающую позицию
		Vector3 endPosition;
		// LerpUnclamped lets fractions above 1 land beyond the top border.
		endPosition = Vector3.LerpUnclamped(awardBottomBorderRectTransform.position, awardTopBorderRectTransform.position, awardsDistanceByType[catId]);

		//для абилок особая плотность на шкале
		if (catId >= 3)
		{
			endPosition += new Vector3(skillsCount * 1.2f, 0);
			// Each skill award increments this, including repeats of a type.
			skillsCount ++;
		}

		return endPosition;
	}

	private int GetAwardTypeId(ChestAward.AwardType type)
	{
		// The enum value is the index into all the 12-slot per-type arrays.
		return (int)type;
	}

	private float GetAwardTypeShift(ChestAward.AwardType type, int count)
	{
		switch (type)
		{
		case ChestAward.AwardType.Battles: 
			return 0.2f;
		case ChestAward.AwardType.Gold: 
			return 0.2f;
		case ChestAward.AwardType.Crystals: 
			return 0.2f;
		default:
			// Every type other than the three currencies takes half the scale's length.
			return 0.5f;
		}
	}

	/// <summary>
	/// A quadratic Bézier built from nested lerps. At t = 0.5 it returns 0.25a + 0.5control +
	/// 0.25b.
	/// </summary>
	private Vector3 Besie(Vector3 a, Vector3 b, Vector3 control, float t)
	{
		return Vector3.Lerp(Vector3.Lerp(a, control, t), Vector3.Lerp(control, b, t), t);
	}

	// - вспомогательное

	/// <summary>
	/// Вызывается для последнего сундука, по клику по нему
	/// </summary>
	/// <param name="chest">Chest.</param>
	private void OnLastChestOpened(int chest)
	{
		// -1 sends further clicks to the close-by-tap branch of OnChestClick.
		giveAwardsCount = -1;
		ProcessAdvertising();
	}



	//проверяем нужно или нет запускать рекламу 
	//последующее закрытие - по тапу или отключению рекламы
	private void ProcessAdvertising()
	{
		// A video already watched in this session means no banner is shown, and the layer closes
		// after 5 s. The banner appears only if a video is both requested and ready; otherwise the
		// same 5 s close applies.
		if (isLastAdvertiseViewed)
		{
			//если поступила информация, что реклама в этот раз уже смотрелась (считаем по таймеру),
			//то закрываем слой с попапом
			CloseAfterSeconds(5f);
		}
		else
		{
			if (isNeedShowAdvertise)
			{
				if (BannerManager.IsVideoReady())
				{
					isCanCloseByTimer = false;
					SetBanner();
					isChestOpened = true;
					escapeButton.SetActive(true);
				}
				else
				{
					//в этом случае видео-рекламы нет или не успели подгрузить, поэтому просто закрываем окно
					CloseAfterSeconds(5f);
				}

			}
			else
			{
				//в этом случае видео-рекламы нет или ее нужно скрыть 
				//(в тестовом режиме, т.е. флаг USE_TEST_ADS == true в BannerManager)
				//поэтому просто закрываем окно
				CloseAfterSeconds(5f);
			}
		}

		// In every branch a tap can close the layer 3 s later.
		EnableTapAfterSeconds(3f);
	}

	//включить возможность по тапу закрывать объект
	//вызывается ТОЛЬКО после получения наград, и записи в лог
	private void EnableTapAfterSeconds(float secondsBeforeEnable)
	{
		Timer.Add(secondsBeforeEnable, delegate()
		{
			isCanCloseByTap = true;		
		});
	}

	private void CloseAfterSeconds(float seconds)
	{
		// Update counts this down and closes the layer at zero.
		continueTimer = seconds;
		isCanCloseByTimer = true;
	}

	private void CreateChests()
	{
		AssetBundle bundle = BundleManager.GetAssetBundle("Environment_WheelAndChest");
		// The prefab path is built from chestCount, so 9 loads ChestScene_9.prefab.
		GameObject scene = Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/WheelAndChest/Prefabs/ChestScene_" + chestCount + ".prefab")) as GameObject;
		scene.transform.parent = transform;
		scene.transform.localScale = Vector3.one * 70;
		if (Application.platform == RuntimePlatform.WebGLPlayer)
		{
			Renderer[] renderers = scene.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				// On WebGL each renderer's shared material is passed to WebGLShaderPreloader.
				WebGLShaderPreloader.ReassignShader(renderers[i].sharedMaterial);
			}
		}

		controller = scene.GetComponent<ChestController>();
		controller.Init(OnChestClick);

		//эмулируем клики для сохраненных сундуков
		if (openedChests != null && openedChests.Count > 0)
		{
			for (int i =0; i < openedChests.Count; i ++)
			{
				// Replays saved picks without reporting them again.
				OnChestClick(openedChests[i], false);
			}
		}
	}

	private void SetChestCountText()
	{
		if (chestCountText != null)
		{
			// With a single award set, no count text is shown.
			if (winAwards.Length == 1)
			{
				chestCountText.text = string.Empty;
				return;
			}


			// Localized texts exist for 1 to 5 remaining picks; any other value, including 0 and
			// -1, clears the text.
			switch (giveAwardsCount)
			{
			case 1:
				chestCountText.text = Localizations.GetString(LocalizationEnum.one_chest_remain);
				break;
			case 2:
				chestCountText.text = Localizations.GetString(LocalizationEnum.two_chest_remain);
				break;
			case 3:
				chestCountText.text = Localizations.GetString(LocalizationEnum.three_chest_remain);
				break;
			case 4:
				chestCountText.text = Localizations.GetString(LocalizationEnum.four_chest_remain);
				break;
			case 5:
				chestCountText.text = Localizations.GetString(LocalizationEnum.five_chest_remain);
				break;
			case 0: 
			default:
				chestCountText.text = string.Empty;
				break;
			}
		}
	}

	/// <summary>
	/// Sends the final result and hides the button that the banner flow showed.
	/// </summary>
	public void OnEscapeClick()
	{
		OnAllOperationsComplete();
		escapeButton.SetActive(false);
		isCanCloseByTimer = false;
	}

	private void Update()
	{
		digitsUpdateTimer -= Time.deltaTime;
		if (digitsUpdateTimer <= 0)
		{
			// The interval is added rather than assigned, which keeps a steady 0.05 s cadence; a
			// long frame still runs only one step.
			digitsUpdateTimer += 0.05f;
			UpdateCashedValues();
		}

		// Fires OnAllOperationsComplete once the countdown passes zero; that call clears
		// isCanCloseByTimer, so it is not repeated.
		if (isCanCloseByTimer)
		{
			if (continueTimer > 0)
			{
				continueTimer -= Time.deltaTime;
			}
			else
			{
				OnAllOperationsComplete();
			}
		}
	}
}
