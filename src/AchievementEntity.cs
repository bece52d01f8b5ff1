/// <summary>
/// One achievement of a player: its catalog shape, how many of its levels are reached and how
/// many of their rewards were taken.
/// </summary>
public class AchievementEntity
{
	public AchievementsCatalog.AchievementShape shape;
	/// <summary>
	/// Levels reached, 0 to AchievementsCatalog.ACHIEVEMENT_LEVELS_CNT.
	/// </summary>
	public int fulfillment;
	public int received_awards;

	public AchievementEntity(AchievementsCatalog.AchievementShape _shape)
	{
		shape = _shape;
	}

	/// <summary>
	/// The text for a reached level; _lvl is zero-based.
	/// </summary>
	public string CurrentCompleteTitle(int _lvl)
	{
		return shape.TitleComplete(_lvl);
	}

	/// <summary>
	/// A level is reached whose reward was not taken yet.
	/// </summary>
	public bool IsRewardAvailable()
	{
		return received_awards < fulfillment;
	}

	/// <summary>
	/// Takes the reward of the reached levels; the server answers with the new count of taken
	/// rewards, and the profile badge is refreshed.
	/// </summary>
	public void GetRevard()
	{
		ServerOperations.GetAchievementReward(shape.anum, shape.aid, fulfillment, (bool isSuccess, int receivedAwards) =>
		{
			if (isSuccess)
			{
				received_awards = receivedAwards;
			}
			NavigationLayer.UpdateUIContent();
		});
	}
}
