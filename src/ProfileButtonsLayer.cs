/// <summary>
/// The buttons of the local player's profile, each over its picture: battles, tournament battles,
/// settings and achievements, in that order in resizedRawImages.
/// </summary>
public class ProfileButtonsLayer : BaseLayer
{
	public RawImageUV[] resizedRawImages;

	protected override void OnShow()
	{
		OnResize();
	}

	protected override void OnResize()
	{
		for (int i = 0; i < resizedRawImages.Length; i++)
		{
			resizedRawImages[i].GetImageSize();
		}
	}

	public void OnBattlesDetailClick()
	{
		BattlesDetailMenu.ShowWithAdvance(null);
	}

	public void OnTournamentBattleDetailClick()
	{
		TournamentBattleDetailMenu.ShowWithAdvance(null);
	}

	public void OnConfigButtonClick()
	{
		BaseMenu.Show<ProfileConfigurationMenu>();
	}

	public void OnAchievementsClick()
	{
		ProfileStatsAchievementsMenu.ShowWithData(Achievements.GetSortedList(), false);
	}
}
