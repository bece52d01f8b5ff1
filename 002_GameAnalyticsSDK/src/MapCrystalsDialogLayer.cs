/*
 * Shows the crystals award of a map point. SetMapPoint works on the instance stored by Awake: it
 * stores the point and state, fills the texts, chooses the visible parts, shows the content and
 * lays out the icon, count and label row. It does nothing if no instance has awoken. In the
 * cooldown state, Update keeps a countdown from PlayerData's map timers and closes the dialog when
 * time runs out or the timer is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapCrystalsDialogLayer : BaseLayer 
{
	public static MapCrystalsDialogLayer instance;
	
	public DialogComponent 	contentScript;
	public Image smallCrystalsIcon;
	public Text crystalsCountText;
	public Text timeText;
	public Text titleMismatchText;
	public Text availableLabelText;
	
	private MapCatalog.MapPoint currentPoint;
	private BaseMapDialog.DialogState dialogState;
	
	private int updateSeconds;
	
	override protected void Init()
	{
		depth_level = 30;
	}
	
	/// <summary>
	/// SetContentPositions runs last so the preferred widths it reads reflect the texts just set.
	/// </summary>
	public static void SetMapPoint(MapCatalog.MapPoint point, BaseMapDialog.DialogState newState)
	{
		if(instance != null)
		{
			instance.currentPoint = point;
			instance.dialogState = newState;
			instance.SetContentValues();
			instance.SetContentVisibleState();
			instance.contentScript.ShowContent();
			instance.SetContentPositions();
		}
	}
	
	public void SetContentValues()
	{
		crystalsCountText.text = MapCatalog.GetPoint(currentPoint.id).awardCount.ToString();
		// titleNeeded minus 2 is passed to the localized string; titleNeeded 5 passes 3.
		titleMismatchText.text = Localizations.GetString(LocalizationEnum.MapAwardTitleNeeded, (currentPoint.titleNeeded - 2));
	}
	
	
	
	/// <summary>
	/// Timer text, mismatch text and background exit start off. Only the cooldown and
	/// title-mismatch states switch on their extra text and background exit. Other states leave the
	/// text colors as they were.
	/// </summary>
	public void SetContentVisibleState()
	{
		timeText.gameObject.SetActive(false);
		titleMismatchText.gameObject.SetActive(false);
		contentScript.is_bg_exit_enabled = false;
		
		if (dialogState == BaseMapDialog.DialogState.AwardInCooldown)
		{
			crystalsCountText.color = Color.white;
			availableLabelText.color = Color.white;
			timeText.gameObject.SetActive(true);
			contentScript.is_bg_exit_enabled = true;
		}
		else if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
		{
			crystalsCountText.color = Color.red;
			availableLabelText.color = Color.red;
			titleMismatchText.gameObject.SetActive(true);
			contentScript.is_bg_exit_enabled = true;
		}
	}
	
	/// <summary>
	/// Closes only in the two states that allow background exit; other states ignore the call.
	/// </summary>
	public void OnBackPressed()
	{
		if (dialogState == BaseMapDialog.DialogState.TitleMismatch || dialogState == BaseMapDialog.DialogState.AwardInCooldown)
		{
			CloseDialog();
		}
	}
	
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
	
	/// <summary>
	/// Centres the row around x = 0. With icon 60, count 40, label 100 and margin 20, the total is
	/// 240, so the icon sits at -120, the count at -40 and the label at 20. The icon is placed 10
	/// units higher than the texts.
	/// </summary>
	public void SetContentPositions()
	{
		float iconWidth = (smallCrystalsIcon.rectTransform.sizeDelta.x * smallCrystalsIcon.rectTransform.localScale.x);
		
		float crystalCountWidth = crystalsCountText.preferredWidth;
		float availableLabelWidth = availableLabelText.preferredWidth;
		
		float margin = 20.0f;
		
		float totalWidth = iconWidth + crystalCountWidth + availableLabelWidth + margin * 2;
		
		smallCrystalsIcon.rectTransform.anchoredPosition = new Vector2(-totalWidth / 2, -110.0f);
		
		crystalsCountText.rectTransform.anchoredPosition = new Vector2((-totalWidth / 2) + iconWidth + margin, -120.0f);
		
		availableLabelText.rectTransform.anchoredPosition = new Vector2((-totalWidth / 2) + iconWidth + margin + crystalCountWidth + margin, -120.0f);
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
	/// Seconds left are the stored timer minus now, truncated; the text is rebuilt only when that
	/// whole number changes. When it reaches zero or below, or the point has no timer,
	/// OnBackPressed closes the dialog, since the state is cooldown.
	/// </summary>
	void Update()
	{
		if (dialogState == BaseMapDialog.DialogState.AwardInCooldown)
		{
			if (PlayerData.preferences.mapTimers.ContainsKey(currentPoint.id))
			{
				int newSeconds = (int) (PlayerData.preferences.mapTimers[currentPoint.id].Subtract(System.DateTime.Now).TotalSeconds);
				
				if(updateSeconds != newSeconds)
				{
					updateSeconds = newSeconds;
					timeText.text = Localizations.GetString(LocalizationEnum.AvailableIn).Replace("#time", EquipmentMenu.ConvertSecondsToText(updateSeconds));
				}
				if (newSeconds <= 0)
					OnBackPressed();
			}
			else OnBackPressed();
		}
	}
}
