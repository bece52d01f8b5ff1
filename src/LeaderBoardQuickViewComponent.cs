using UnityEngine.UI;

/// <summary>
/// The detailed view of one leaderboard row in the ranked battle dialog: the player's avatar,
/// crown, title, name, place and score.
/// </summary>
public class LeaderBoardQuickViewComponent : BaseComponent
{
	public AvatarComponent avatarComponent;
	public CrownComponent crownComponent;
	public Text nameText;
	public Text titleText;
	public Text positionText;
	public Text scoreText;

	public void ShowDetails(LeaderboardShortRowComponent row)
	{
		avatarComponent.avatarData = row.avatarData;
		avatarComponent.titleId = row.level;
		avatarComponent.UpdateImages();
		crownComponent.titleId = row.level;
		crownComponent.UpdateImages();
		nameText.text = row.playerName;
		// Title names are consecutive keys from TitleName0, which is title 1.
		titleText.text = Localizations.GetString((LocalizationEnum)((int)LocalizationEnum.TitleName0 + row.level - 1));
		positionText.text = row.position.ToString();
		scoreText.text = row.score.ToString();
	}

	/// <summary>
	/// Back to the dialog's standard view.
	/// </summary>
	public void OnBackClick()
	{
		MapRandomDialogLayer.instance.ShowStandardView();
	}

	public void OnResize()
	{
		nameText.fontSize = DynamicFont.GetFontSizeByAspect(45f, 55f);
		titleText.fontSize = DynamicFont.GetFontSizeByAspect(35f, 45f);
		positionText.fontSize = DynamicFont.GetFontSizeByAspect(35f, 45f);
		scoreText.fontSize = DynamicFont.GetFontSizeByAspect(35f, 45f);
	}
}
