using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyQuestLayer : BaseLayer {

	public RectTransform content;

	/// <summary>
	/// Этот статический экземпляр для удобного доступа, чтобы при обновлении форм апдейтить данные квеста
	/// </summary>
	public static DailyQuestLayer instance;

	public GameObject progressBarMainObject;

	public GameObject getAwardButton;

	public GameObject awardBlockObject;

	public GameObject activeQuestIcon;

	public ProgressBar[] questProgressBars;

	public Text[] questDescriptions;

	/// <summary>
	/// Галочки показываются только если пользователь набрал необходимое указанному в задания
	/// </summary>
	public GameObject[] questCompleteImages;
	public GameObject[] questNotCompleteImages;

	// Описательная строка для награды
	public Text descriptionLabel;

	// Строка обозначающая окончание квеста, как выполенного
	public Text questCompleteLabel;

	// Строка, отображающая время или как долго ещё продолжится квест или сколько времени нужно подождать, прежде чем квест стартанет
	public Text timeLabel;

	// Строка-заголовок окна
	public Text titleLabel;

	// Строка-заголовок кнопки
	public Text getAwardLabelOnButton;

	// Иконки получаемых наград в конце квеста
	public ImageLoader[] awardIcons;

	// Описательные строки для получаемых наград в конце квеста
	public Text[] awardCountText;

	public RectTransform reaches;

	public GameObject questActiveMainObject;

	public GameObject questNotActiveMainObject;

	public Text questNotActiveTimeLabel;

	public Text questNotActiveTitleLabel;

	public GameObject backButton;

	float secondTimer;

	protected override void OnShow() {
		HandleBackAction();

        if (DailyQuestMenu.isSimpleMode)
            backButton.SetActive(true);
        else
            backButton.SetActive(false);
		
		DailyQuestMenu.isFirstViewSuccess = true;
		// This hides the claim button first, so it stays hidden until a bar animation has
		// finished.
		SetQuestCompleteState(false);
		SetAwardIconsAndCount();
		UpdateProgressBars();
		UpdateTimeString();
		// This runs after UpdateProgressBars. On the first show the snapshot is still null, so
		// only the bar text is set. Later updates redraw from this snapshot.
		CopyToVisualizedQuestInfo();

		for (int index = 0; index < DailyQuestMenu.questInfo.Length; index++) {
			// Each bar's completion callback calls SetQuestCompleteState(true), so the claim
			// button appears only after an animation ends. questProgressBars must be at least as
			// long as questInfo.
			questProgressBars[index].SetProgressValueWithAnimation(
				(float)DailyQuestMenu.questInfo[index].currentProgress/(float)DailyQuestMenu.questInfo[index].targetProgress,
				1.5f,
				DailyQuestMenu.questInfo[index].currentProgress.ToString()+" / "+DailyQuestMenu.questInfo[index].targetProgress.ToString(),
				() => {SetQuestCompleteState(true);}
			);
		}
		OnResize ();
    }

	protected override void OnFinishHiding()
	{
		// Simple mode is cleared on hide, so the next show has no back button unless the mode is
		// set again.
		DailyQuestMenu.isSimpleMode = false;
	}

	public void OnButtonTake() {
		DailyRewardControl.TakeReward (() => { HideIfExist (); });
	}

	public static void HideIfExist() {
		if (IsDisplayed<DailyQuestLayer>()) {
			registered_layers [typeof(DailyQuestLayer)].Hide ();
		}
	}

	/// <summary>
	/// Эта функция просто прокидывает, в этом статическом экземпляре, данные её реальных обновляемых компонент
	/// </summary>
	private void Awake() {
		// If several instances wake, the last one to run Awake is the one kept.
		instance = this;
	}

	/// <summary>
	/// Данный метод, чисто визуализирует информацию об текущем квесте, т.к. частично заполнение квеста в данный момент происходит
	/// лишь после доделывания данного окна завершения квеста, а оно известно, что проигрывает анимацию на прогрессбаре
	/// чтобы заранее не перезатереть данные об уже готовом квесте, мы записываем его в отдельную копию структуры
	/// и именно её используем при дальнейшей отрисовке
	/// </summary>
	public void CopyToVisualizedQuestInfo() {
		// The size is fixed at three, so questInfo must hold at least three entries.
		DailyQuestMenu.visualizedQuestInfo = new DailyQuestMenu.QuestData[3];

		for (int index = 0; index < 3; index++) {
			DailyQuestMenu.visualizedQuestInfo[index] = new DailyQuestMenu.QuestData(DailyQuestMenu.questInfo[index]);
		}
	}

	/// <summary>
	/// Данный метод сбрасывает прогресс-бары, например, после того, как пользователь пользователь получает опыт от одного из квеста
	/// без этого метода не будет возможности запустить заново анимацию
	/// </summary>
	private void ResetProgressBars() {
		for (int index = 0; index < questProgressBars.Length; index++) {
			questProgressBars[index].SetProgressValue(0.0f, string.Empty, 0.0f, 0.0f);
		}
	}

    /// <summary>
    /// Метод проставлял ли прогрессбаров, как были сделаны, так и неактивированных. Метод, обновляет информацию о полных данных квеста, но не ля визуализированных
    /// что особенно удобно при обновлении информации об полностью выполненным задание или другим, которое не затрагивает чисто визуализированных данных
    /// </summary>
	public void UpdateProgressBars() {
		for (int index = 0; index < DailyQuestMenu.questInfo.Length; index++) {
			questDescriptions[index].text = Localizations.GetString(DailyQuestMenu.questInfo[index].localizationKey, 0, true);
			if (DailyQuestMenu.visualizedQuestInfo == null) {
				questProgressBars[index].SetBarText(DailyQuestMenu.questInfo[index].currentProgress.ToString()+" / "+DailyQuestMenu.questInfo[index].targetProgress.ToString());
			} else {
				// The snapshot is drawn at once without animation, and the same fraction is passed
				// to every value argument. Example: a current progress of 3 and a target of 4
				// draws 0.75 with the text "3 / 4".
				float progress = (float)DailyQuestMenu.visualizedQuestInfo[index].currentProgress/(float)DailyQuestMenu.visualizedQuestInfo[index].targetProgress;
				questProgressBars[index].SetProgressValue(progress, DailyQuestMenu.visualizedQuestInfo[index].currentProgress.ToString()+" / "+DailyQuestMenu.visualizedQuestInfo[index].targetProgress.ToString(), progress, progress);
			}
		}
	}

	/// <summary>
	/// Метод согласно переданными значениям (не активированный квест или нет) и пользователь достиг цели для всех заданий, или нет
	/// меняет пропорции окошка и кнопки для получения награды
	/// </summary>
	/// <param name="isProgressAnimationShowed">If set to <c>true</c> is progress animation showed.</param>
	public void SetQuestCompleteState(bool isProgressAnimationShowed) {
		// The snapshot is preferred, so the complete state matches what was animated and not newer
		// server data.
		DailyQuestMenu.QuestData[] localQuestInfo = DailyQuestMenu.questInfo;
		if (DailyQuestMenu.visualizedQuestInfo != null) {
			localQuestInfo = DailyQuestMenu.visualizedQuestInfo;
		}
		if (DailyQuestMenu.isLockedQuest) {
			questNotActiveMainObject.SetActive(true);
			questActiveMainObject.SetActive(false);
			getAwardButton.SetActive(false);
		} else {
			questActiveMainObject.SetActive(true);
			questNotActiveMainObject.SetActive(false);
			for (int index = 0; index < localQuestInfo.Length; index++) {
				// Only exact equality counts as done. A current progress above the target shows as
				// not done.
				if (localQuestInfo[index].currentProgress == localQuestInfo[index].targetProgress) {
					questDescriptions[index].color = Color.green;
					questCompleteImages[index].SetActive(true);
					questNotCompleteImages[index].SetActive(false);
				} else {
					questDescriptions[index].color = Color.red;
					questCompleteImages[index].SetActive(false);
					questNotCompleteImages[index].SetActive(true);
				}
			}
			// Both conditions are required. While the bars still animate, the progress block stays
			// and the claim button stays hidden.
			if (DailyQuestMenu.IsAllQuestsComplete(localQuestInfo) && isProgressAnimationShowed) {
				descriptionLabel.gameObject.SetActive(false);
				questCompleteLabel.gameObject.SetActive(true);
				progressBarMainObject.SetActive(false);
				getAwardButton.SetActive(true);
				awardBlockObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-50, 0);
				awardBlockObject.transform.localScale = Vector3.one * 1.3f;
			} else {
				descriptionLabel.gameObject.SetActive(true);
				awardBlockObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-50, 35);
				awardBlockObject.transform.localScale = Vector3.one * 1.3f;
				questCompleteLabel.gameObject.SetActive(false);
				progressBarMainObject.SetActive(true);
				getAwardButton.SetActive(false);
			}
		}
	}

    /// <summary>
    /// Метод корректно отображает типы и этих награждений, типов может быть от 1 до 3 и сопровождается другими данными
    /// анимации которых запускаются тоже здесь
    /// </summary>
	public void SetAwardIconsAndCount() {
		if (DailyQuestMenu.awardData != null) {
			int countIterations = 0;
			// Slots fill in a fixed order: gold, crystals, then battles. Missing keys shift the
			// later rewards forward, so awardIcons and awardCountText need as many entries as
			// there are present keys.
			if (DailyQuestMenu.awardData.Contains("gold_count")) {
				awardIcons[countIterations].bundleName = "newui_icons";
				awardIcons[countIterations].assetName = "coins";
				awardIcons[countIterations].imageName = "coins";
				awardIcons[countIterations].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				// The value is read as a double and truncated, so 12.9 shows as "12".
				awardCountText[countIterations].text = ((int)(double)DailyQuestMenu.awardData["gold_count"]).ToString();
				countIterations++;
			}
			if (DailyQuestMenu.awardData.Contains("crystal_count")) {
				awardIcons[countIterations].bundleName = "newui_icons";
				awardIcons[countIterations].assetName = "crystals_icon";
				awardIcons[countIterations].imageName = "crystals_icon";
				awardIcons[countIterations].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				awardCountText[countIterations].text = ((int)(double)DailyQuestMenu.awardData["crystal_count"]).ToString();
				countIterations++;
			}
			if (DailyQuestMenu.awardData.Contains("battles_count")) {
				awardIcons[countIterations].bundleName = "newui_gold_digits";
				awardIcons[countIterations].assetName = "battles_icon";
				awardIcons[countIterations].imageName = "battles_icon";
				awardIcons[countIterations].transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
				awardCountText[countIterations].text = ((int)(double)DailyQuestMenu.awardData["battles_count"]).ToString();
				countIterations++;
			}

			for (int index = 0; index < awardIcons.Length; index++) {
				if (index < countIterations) {
					awardIcons[index].gameObject.SetActive(true);
					// A for-loop variable is shared by all iterations. Without this copy, every
					// callback would see the final index.
					int localIndex = index;
					// Native size is applied only after the image has loaded.
					awardIcons[index].ShowImage(() => {awardIcons[localIndex].SetImageComponentNativeSize();});
					awardCountText[index].gameObject.SetActive(true);
				} else {
					awardIcons[index].gameObject.SetActive(false);
					awardCountText[index].gameObject.SetActive(false);
				}
			}
		}
	}

	public bool isNeedUpdateTimer = true;

	public void UpdateTimeString() {
		// elapsedSeconds counts from tempTimeStamp. The remaining time is elapsedSeconds minus the
		// seconds passed since then.
		TimeSpan timeSpan = DateTime.Now - DailyQuestMenu.tempTimeStamp;
		int deltaTimeStamp = (int)timeSpan.TotalSeconds;

		string localizedLabel = Localizations.GetString("TimeLeftLabel", 0, true);
		timeLabel.color = Color.green;
		if (DailyQuestMenu.isLockedQuest) {
			localizedLabel = Localizations.GetString("WillBeAvailableLabel", 0, true);
			timeLabel.color = Color.red;
		}
		if (deltaTimeStamp < DailyQuestMenu.elapsedSeconds) {
			// Example: 7265 remaining seconds gives 2 h, 1 m, 5 s. Adding 100 and dropping the
			// first character pads each part, giving "02:01:05". This padding holds for values
			// 0..99.
			int hours = (DailyQuestMenu.elapsedSeconds-deltaTimeStamp)/3600;
			int minutes = (DailyQuestMenu.elapsedSeconds-deltaTimeStamp-(3600*hours))/60;
			int seconds = DailyQuestMenu.elapsedSeconds-deltaTimeStamp-(3600*hours)-(minutes*60);
			timeLabel.text = localizedLabel+
				" "+
				((hours+100).ToString().Substring(1))+
				":"+
				((minutes+100).ToString().Substring(1))+
				":"+
				((seconds+100).ToString().Substring(1));
			questNotActiveTimeLabel.text = timeLabel.text;
		} else {
			// Once time runs out, the per-second refresh stops and the server is asked only once.
			// Nothing in this class turns the timer back on.
			isNeedUpdateTimer = false;
			ServerOperations.CallUniversallCommand("update_daily_quest", new string[]{}, new string[]{}, null);
			timeLabel.text = string.Empty;
		}
	}
	public void OnGetAwardButtonClick() {
		// The button is hidden before the request, so it cannot be pressed again while waiting.
		getAwardButton.SetActive(false);
		Show<WaitAsyncOperationLayer>();
		ServerOperations.CallUniversallCommand("get_daily_award", new string[]{}, new string[]{}, (string response) => {
			// The response text is not read. The panels are re-enabled and the wait layer is
			// hidden whatever the server returns.
			NavigationLayer.SetButtonsEnabled(true);
			MoneyPanelLayer.SetButtonsEnabled(true);
			WaitAsyncOperationLayer.HideIfExist();
		});
	}

	private void Update() {
		if (isNeedUpdateTimer) {
			secondTimer += Time.deltaTime;
			if (secondTimer >= 1.0f) {
				// Setting the timer to zero drops the leftover fraction, so refreshes come at
				// least one second apart.
				secondTimer = 0.0f;
				UpdateTimeString();
			}
		}
	}

	protected override void OnResize() {
		descriptionLabel.fontSize = DynamicFont.GetFontSizeByAspect(40f, 45f);
		titleLabel.fontSize = DynamicFont.GetFontSizeByAspect(80f, 85f); 
		questDescriptions[0].fontSize = DynamicFont.GetFontSizeByAspect(33f, 35f);
		questDescriptions[1].fontSize = DynamicFont.GetFontSizeByAspect(33f, 35f);
		questDescriptions[2].fontSize = DynamicFont.GetFontSizeByAspect(33f, 35f);
		timeLabel.fontSize = DynamicFont.GetFontSizeByAspect(40f, 45f);
		reaches.anchoredPosition = new Vector2(BaseLayer.GetValByAspect(160f, 420f), -120f);
		reaches.localScale = Vector3.one*BaseLayer.GetValByAspect (0.8f, 1f);
		questNotActiveTitleLabel.fontSize = DynamicFont.GetFontSizeByAspect(90f, 110f);
		questNotActiveTimeLabel.fontSize = DynamicFont.GetFontSizeByAspect(60f, 70f);
	}

	/// <summary>
	/// This relies on Awake having set instance. The snapshot is cleared first, so the calls below
	/// read the live questInfo.
	/// </summary>
	public static void OnGetReward() {
		DailyQuestMenu.visualizedQuestInfo = null;
		instance.SetQuestCompleteState(false);
		instance.ResetProgressBars();
		instance.UpdateProgressBars();
	}

	public override bool OnBackActionApply()
	{
		// When every quest is done and the quest is unlocked, the back action is reported as
		// handled without navigating.
		if (DailyQuestMenu.IsAllQuestsComplete(DailyQuestMenu.questInfo) && DailyQuestMenu.isLockedQuest == false) {
			return true;
		} else if (DailyQuestMenu.isSimpleMode) {
			OnButtonBackClick ();
			return true;
		}
		return false;
	}

	public void OnButtonBackClick() {
		StartAwardsMenu.TryStartSequence (null);
	}
}
