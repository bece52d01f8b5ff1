using System;
using System.Collections;

/// <summary>
/// The daily quest: three tasks with their progress, the award for doing all of them and the time
/// left (or, while the quest is locked, the time until the next one). The server's quest data comes
/// in through ParseQuestData.
/// </summary>
public class DailyQuestMenu : BaseMenu
{
	public class QuestData
	{
		public string localizationKey;

		public int currentProgress;

		public int targetProgress;

		public QuestData(QuestData source)
		{
			localizationKey = source.localizationKey;
			currentProgress = source.currentProgress;
			targetProgress = source.targetProgress;
		}

		public QuestData(IDictionary data)
		{
			localizationKey = Catalogs.GetStringField(data, "localization_key");
			currentProgress = Catalogs.GetIntField(data, "current_progress");
			targetProgress = Catalogs.GetIntField(data, "target_progress");
		}
	}

	/// <summary>
	/// Null until the server has sent a quest; the navigation bar hides its quest button until then.
	/// </summary>
	public static QuestData[] questInfo = null;

	/// <summary>
	/// The progress the layer last animated; see DailyQuestLayer.CopyToVisualizedQuestInfo.
	/// </summary>
	public static QuestData[] visualizedQuestInfo = null;

	/// <summary>
	/// gold_count, crystal_count and battles_count of the award, each when present.
	/// </summary>
	public static IDictionary awardData = null;

	/// <summary>
	/// elapsedSeconds counts from this moment.
	/// </summary>
	public static DateTime tempTimeStamp = DateTime.Now;

	public static int elapsedSeconds = 0;

	/// <summary>
	/// Locked: the quest is done and the next one is waited for.
	/// </summary>
	public static bool isLockedQuest = false;

	/// <summary>
	/// Shown on its own by the start awards, with a back button that goes on with them.
	/// </summary>
	public static bool isSimpleMode = false;

	/// <summary>
	/// Whether the current quest has been shown to the player; a new quest clears it.
	/// </summary>
	public static bool isFirstViewSuccess = false;

	protected override void OnShow()
	{
		BaseLayer.Show<DailyQuestLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}

	/// <summary>
	/// Only exact equality counts as done, as DailyQuestLayer marks the tasks.
	/// </summary>
	public static bool IsAllQuestsComplete(QuestData[] quests)
	{
		if (quests == null)
		{
			return false;
		}
		for (int i = 0; i < quests.Length; i++)
		{
			if (quests[i].currentProgress != quests[i].targetProgress)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Shows a daily reward due or a quest the player has not seen yet, through the start awards;
	/// false when there is neither.
	/// </summary>
	public static bool ShowNewDailyQuest()
	{
		if (!DailyRewardControl.is_reward_due && (questInfo == null || isFirstViewSuccess))
		{
			return false;
		}
		StartAwardsMenu.TryStartSequence(null);
		return true;
	}

	/// <summary>
	/// Takes the server's quest: "quests" (localization_key, current_progress and target_progress
	/// of each task), "award", "seconds_left" and "is_locked". Other tasks, or the end of the lock,
	/// make it a new quest. The countdowns start again and a shown quest window is redrawn.
	/// </summary>
	public static void ParseQuestData(IDictionary data)
	{
		IList quests = (IList)data["quests"];
		QuestData[] newQuestInfo = new QuestData[quests.Count];
		for (int i = 0; i < quests.Count; i++)
		{
			newQuestInfo[i] = new QuestData((IDictionary)quests[i]);
		}
		bool isLocked = Catalogs.GetBoolField(data, "is_locked");
		if (questInfo == null || (isLockedQuest && !isLocked) || !IsSameTasks(questInfo, newQuestInfo))
		{
			isFirstViewSuccess = false;
		}
		questInfo = newQuestInfo;
		isLockedQuest = isLocked;
		awardData = data.Contains("award") ? (IDictionary)data["award"] : null;
		elapsedSeconds = Catalogs.GetIntField(data, "seconds_left");
		tempTimeStamp = DateTime.Now;

		if (NavigationLayer.instance != null)
		{
			NavigationLayer.instance.isNeedUpdateTimer = true;
			NavigationLayer.UpdateUIContent();
		}
		if (DailyQuestLayer.instance != null)
		{
			DailyQuestLayer.instance.isNeedUpdateTimer = true;
			if (BaseLayer.IsDisplayed<DailyQuestLayer>())
			{
				BaseLayer.Show<DailyQuestLayer>();
			}
		}
	}

	private static bool IsSameTasks(QuestData[] oldQuests, QuestData[] newQuests)
	{
		if (oldQuests.Length != newQuests.Length)
		{
			return false;
		}
		for (int i = 0; i < oldQuests.Length; i++)
		{
			if (oldQuests[i].localizationKey != newQuests[i].localizationKey || oldQuests[i].targetProgress != newQuests[i].targetProgress)
			{
				return false;
			}
		}
		return true;
	}
}
