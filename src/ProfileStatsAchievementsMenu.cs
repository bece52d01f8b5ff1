/// <summary>
/// A player's achievements: the local player's own, with their rewards to take, or another
/// player's, showing only what that player has reached.
/// </summary>
public class ProfileStatsAchievementsMenu : BaseMenu
{
	private static AchievementEntity[] next_list = null;

	private static bool next_is_other_player = false;

	private AchievementEntity[] achievement_list = next_list;

	public bool is_other_player = next_is_other_player;

	public static void ShowWithData(AchievementEntity[] achievementList, bool isOtherPlayer)
	{
		next_list = achievementList;
		next_is_other_player = isOtherPlayer;
		Show<ProfileStatsAchievementsMenu>();
	}

	protected override void OnShow()
	{
		BaseLayer.Show<ProfileStatsAchievementsLayer>().SetAchievements(achievement_list, is_other_player);
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		Timer.Add(0f, GuideManager.ShowGuidesAndDailyQuestAfterNotifications);
	}
}
