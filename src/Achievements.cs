using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's achievements, one for each shape of AchievementsCatalog.
/// </summary>
public class Achievements
{
	public static AchievementEntity[] achievement_list = new AchievementEntity[0];

	/// <summary>
	/// Builds the list from the catalog's shapes. An achievement already listed keeps its progress.
	/// </summary>
	public static void Initialize()
	{
		AchievementsCatalog.AchievementShape[] shapes = AchievementsCatalog.shapes;
		AchievementEntity[] list = new AchievementEntity[shapes.Length];
		for (int i = 0; i < shapes.Length; i++)
		{
			list[i] = new AchievementEntity(shapes[i]);
			for (int j = 0; j < achievement_list.Length; j++)
			{
				if (achievement_list[j].shape.aid == shapes[i].aid)
				{
					list[i].fulfillment = achievement_list[j].fulfillment;
					list[i].received_awards = achievement_list[j].received_awards;
					break;
				}
			}
		}
		achievement_list = list;
	}

	/// <summary>
	/// Another player's achievements, one for each shape, with the progress the server sends.
	/// </summary>
	public static AchievementEntity[] FromProgress(IList progressList)
	{
		AchievementEntity[] list = new AchievementEntity[AchievementsCatalog.shapes.Length];
		for (int i = 0; i < list.Length; i++)
		{
			list[i] = new AchievementEntity(AchievementsCatalog.shapes[i]);
		}
		ParseProgress(list, progressList, false);
		return list;
	}

	/// <summary>
	/// The server's count of each achievement by its "aid": "progress" and, when given, "rac" (the
	/// rewards taken). With isAnnounced, each achievement that reaches a new level is announced by a
	/// popup, one after another.
	/// </summary>
	public static void ParseProgress(AchievementEntity[] list, IList progressList, bool isAnnounced)
	{
		List<System.Action<System.Action>> popups = new List<System.Action<System.Action>>();
		foreach (IDictionary item in progressList)
		{
			for (int i = 0; i < list.Length; i++)
			{
				if (list[i].shape.aid == Catalogs.GetStringField(item, "aid"))
				{
					list[i].received_awards = Catalogs.GetIntField(item, "rac", list[i].received_awards);
					if (list[i].SetProgress(Catalogs.GetIntField(item, "progress", list[i].progress)) && isAnnounced)
					{
						AchievementEntity entity = list[i];
						popups.Add(done => NotificationPopupLayer.ShowWithAchievement(entity, entity.fulfillment, done));
					}
				}
			}
		}
		NotificationPopupLayer.ShowInTurn(popups);
		NavigationLayer.UpdateUIContent();
	}

	/// <summary>
	/// Rewards reached and not yet taken, over all achievements.
	/// </summary>
	public static int GetAllRewards()
	{
		int count = 0;
		for (int i = 0; i < achievement_list.Length; i++)
		{
			if (achievement_list[i].IsRewardAvailable())
			{
				count += achievement_list[i].fulfillment - achievement_list[i].received_awards;
			}
		}
		return count;
	}

	/// <summary>
	/// The achievements with a reward to take first, then by levels reached, most first; otherwise
	/// in catalog order.
	/// </summary>
	public static AchievementEntity[] GetSortedList()
	{
		return achievement_list.OrderByDescending(item => item.IsRewardAvailable()).ThenByDescending(item => item.fulfillment).ToArray();
	}
}
