using UnityEngine.UI;

/// <summary>
/// Dialog content for a player out of battles: it counts down to the next restored battle.
/// </summary>
public class ContentLivesZero : DialogContent
{
	public Text timeLabel;

	private string timerText;

	void Awake()
	{
		timerText = Localizations.GetString(LocalizationEnum.BattleButton_Live, 0) + " ";
	}

	void Update()
	{
		timeLabel.text = timerText + PlayerData.preferences.GetTimeToRegenerateLive();
	}

	public override void Resize()
	{
		base.Resize();
		timeLabel.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_TEXTS[0], FONTSIZE_TEXTS[1]);
	}
}
