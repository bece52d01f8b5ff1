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
	/// <summary>
	/// The count the server keeps for the achievement, which the thresholds of its levels measure.
	/// </summary>
	public int progress;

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
	/// Takes the progress: a level is reached once the progress comes to its threshold (a level
	/// without one is never reached). True when it reaches a level it had not.
	/// </summary>
	public bool SetProgress(int _progress)
	{
		progress = _progress;
		int levels = 0;
		while (levels < AchievementsCatalog.ACHIEVEMENT_LEVELS_CNT && shape.thresholds[levels] > 0 && progress >= shape.thresholds[levels])
		{
			levels++;
		}
		bool isNewLevel = levels > fulfillment;
		fulfillment = levels;
		return isNewLevel;
	}

	/// <summary>
	/// A level is reached whose reward was not taken yet.
	/// </summary>
	public bool IsRewardAvailable()
	{
		return received_awards < fulfillment;
	}

	/// <summary>
	/// Takes the reward of the reached levels, once: the server answers with the new count of taken
	/// rewards, the profile badge and rows are refreshed and the award is offered to publish.
	/// </summary>
	public void GetRevard()
	{
		if (!IsRewardAvailable())
		{
			return;
		}
		ServerOperations.GetAchievementReward(shape.anum, shape.aid, fulfillment, (bool isSuccess, int receivedAwards) =>
		{
			if (isSuccess)
			{
				received_awards = receivedAwards;
			}
			NavigationLayer.UpdateUIContent();
			if (isSuccess)
			{
				ProfileStatsAchievementsLayer.UpdateRows();
				DialogLayer.ShowForAchievementPublish(this);
			}
		});
	}
}
