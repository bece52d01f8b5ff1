/*
 * Offers a guardian or knight tournament battle on a map point. SetMapPoint fills the caption,
 * icon, win and loss counts and description, and chooses the visible parts. It then refreshes the
 * skills panel, resets tracked renderers, shows the content and sets the difficulty text and
 * color. The fight button hands the point to MapInfo.ProcessMapPoint and switches to a processing
 * state with a progress bar until the result action closes the dialog. The close button and the
 * back action also close it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapGuardianDialogLayer : BaseLayer 
{
	public static MapGuardianDialogLayer instance;

	public DialogComponent 	contentScript;

	public Text winCount;
	public Text loseCount;
	public Text buttonFight;
	public Text buttonCancel;

	public Text caption;
	public Text description;

	public GameObject statisticObject;
	public GameObject fightButtonObject;
	public GameObject cancelButtonObject;
	public QuadProcessBar processBar;

	public FastSkillsPanel fastSkillPanel;

	public ImageLoader battleIcon;

	public Text difficultyLabel;
	public Text difficulty;

	private MapCatalog.MapPoint currentPoint;

	private BaseMapDialog.DialogState dialogState;

	override protected void Init()
	{
		depth_level = 30;
	}
	
	override protected void OnShow()
	{
		this.OnResize();
	}

	/// <summary>
	/// Does nothing until Awake has stored an instance.
	/// </summary>
	public static void SetMapPoint(MapCatalog.MapPoint point, BaseMapDialog.DialogState newState)
	{
		if(instance != null)
		{
			instance.currentPoint = point;
			instance.dialogState = newState;
			instance.SetContentValues();
			instance.SetContentVisibleState();

			instance.fastSkillPanel.SetSkillsData(true);
			instance.contentScript.ResetTrackedRenderers();
			instance.contentScript.ShowContent();

			instance.SetContentPositions();
			
			instance.difficulty.text = PlayerData.GetDifficultyLevelText(point); 
			instance.difficulty.color = PlayerData.GetDifficultyLevelColor(point); 
		}
	}

	public void SetContentValues()
	{
		// Any icon other than KnightTournament is treated as a guardian battle.
		if (currentPoint.icon == MapCatalog.IconType.KnightTournament)
		{
			battleIcon.assetName = "battle_icon_knight_tournament";
			caption.text = Localizations.GetString(LocalizationEnum.KnightTurnament);
		}
		else 
		{
			battleIcon.assetName = "battle_icon_guardian";
			caption.text = Localizations.GetString(LocalizationEnum.Guardian);
		}
		battleIcon.imageName = battleIcon.assetName;
		
		battleIcon.ShowImage(()=>
		{
			battleIcon.SetImageComponentNativeSize();
		});

		// Win and loss counts come from the player's saved progress for this point.
		winCount.text = PlayerData.preferences.MapPointProgress(currentPoint.id).winCount.ToString();
		loseCount.text = PlayerData.preferences.MapPointProgress(currentPoint.id).loseCount.ToString();

		if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
		{
			description.color = Color.red;
			
			if (currentPoint.icon == MapCatalog.IconType.KnightTournament)
			{
				description.text = Localizations.GetString(LocalizationEnum.TurnamentEarlierTitleNeeded, (currentPoint.titleNeeded - 2));
			}
			else
			{
				// The key is built from titleNeeded minus 2, so titleNeeded 5 asks for
				// "GuardianBattleTitleMismatch3", with the "8" key passed as the default.
				description.text = Localizations.GetStringOrDefault("GuardianBattleTitleMismatch" + (currentPoint.titleNeeded - 2), "GuardianBattleTitleMismatch8");
			}

		}
		else
		{
			description.color = Color.white;

			if (currentPoint.icon == MapCatalog.IconType.KnightTournament)
			{
				description.text = Localizations.GetString(LocalizationEnum.KnightTurnamentDescription);
			}
			else
			{
				description.text = Localizations.GetString(LocalizationEnum.GuardianBattleDescription);
			}
			
		}
	}
	
	/// <summary>
	/// The progress bar starts hidden so only the processing state shows it. Title mismatch hides
	/// the statistics and both buttons. Processing hides only the buttons and leaves the statistics
	/// as they were. Every other state shows the statistics and both buttons.
	/// </summary>
	public void SetContentVisibleState()
	{
		processBar.gameObject.SetActive(false);
		if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
		{
			statisticObject.SetActive(false);
			fightButtonObject.SetActive(false);
			cancelButtonObject.SetActive(false);
		}
		else if (dialogState == BaseMapDialog.DialogState.ProcessingServerAnswer)
		{
			cancelButtonObject.SetActive(false);
			fightButtonObject.SetActive(false);
			
			processBar.gameObject.SetActive(true);
			processBar.StartAnimation();
			
		}
		else
		{
			statisticObject.SetActive(true);
			fightButtonObject.SetActive(true);
			cancelButtonObject.SetActive(true);
		}
	}

	/// <summary>
	/// Empty, but SetMapPoint still calls it after showing the content.
	/// </summary>
	public void SetContentPositions()
	{
	}

	/// <summary>
	/// The result action closes the dialog. Until then the state becomes processing, which hides
	/// both buttons and starts the progress bar.
	/// </summary>
	public void OnFightButtonClick()
	{
		MapInfo.ProcessMapPoint(currentPoint.id, new ResultAction(() =>
		{
			CloseDialog();
		}));
		dialogState = BaseMapDialog.DialogState.ProcessingServerAnswer;
		SetContentVisibleState();
	}

	void Awake()
	{
		instance = this;
		contentScript.button_close.onClick.AddListener(() => 
		{
			CloseDialog();
		});
		HandleBackAction();
	}

	/// <summary>
	/// Closes only in title mismatch or cooldown; in other states the call does nothing.
	/// </summary>
	public void OnBackPressed()
	{
		if (dialogState == BaseMapDialog.DialogState.TitleMismatch || dialogState == BaseMapDialog.DialogState.AwardInCooldown)
		{
			CloseDialog();
		}
	}

	/// <summary>
	/// Unlike OnBackPressed, the back action closes in every state, including processing.
	/// </summary>
	public override bool OnBackActionApply()
	{
		CloseDialog();
		return true;
	}

	public void CloseDialog()
	{
		contentScript.HideContent(() =>
		{
			Hide();
		});
	}
	
	override protected void OnResize()
	{
		caption.fontSize = DynamicFont.GetFontSizeByAspect(55f, 65f);
		description.fontSize = DynamicFont.GetFontSizeByAspect(35f, 45f);
		buttonCancel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
		buttonFight.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
	}
}
