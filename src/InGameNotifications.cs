using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Notices the game shows between screens (the rate prompt, the advice to equip, the double
/// purchase), one after another. The queue is saved, so a notice the player has not seen yet is
/// shown after the next start. Actions waiting for the notices (CallWhenNotificationsFinished) run
/// once the queue is empty.
/// </summary>
public class InGameNotifications
{
	public enum Type
	{
		RateItPrompt,
		NeedEquipToWin,
		DoublePurchase
	}

	/// <summary>
	/// What the notices wait for before they are shown.
	/// </summary>
	public enum WaitFor
	{
		BattleFinish
	}

	[Serializable]
	public class Notification
	{
		[XmlAttribute("t")] public Type type;
		[XmlAttribute("a")] public int firstParameter;
		[XmlAttribute("b")] public int secondParameter;
	}

	[Serializable]
	[XmlRoot("notifications")]
	public class SavedQueue
	{
		[XmlElement("n")] public List<Notification> notifications = new List<Notification>();
	}

	private const string SAVE_FILE = "notifications.xml";

	private static List<Notification> queue = new List<Notification>();
	private static List<Action> onFinished = new List<Action>();
	private static List<WaitFor> waitingFor = new List<WaitFor>();
	private static bool isShowing = false;

	public static void Load()
	{
		SavedQueue saved = DataProduce.IsCacheEnabled() ? DataProduce.LoadDataFromXMLFile<SavedQueue>(SAVE_FILE) : null;
		queue = saved != null ? saved.notifications : new List<Notification>();
	}

	public static void AddToQueue(Type type, int firstParameter = 0, int secondParameter = 0)
	{
		Notification notification = new Notification();
		notification.type = type;
		notification.firstParameter = firstParameter;
		notification.secondParameter = secondParameter;
		queue.Add(notification);
		Save();
	}

	/// <summary>
	/// Shows the queued notices one after another; during a battle they wait for its end.
	/// </summary>
	public static void CallNotificationLoop()
	{
		if (isShowing)
		{
			return;
		}
		if (BaseLayer.IsDisplayed<BattleLayer>())
		{
			if (!waitingFor.Contains(WaitFor.BattleFinish))
			{
				waitingFor.Add(WaitFor.BattleFinish);
			}
			return;
		}
		ShowNext();
	}

	public static void FinishWaiting(WaitFor reason)
	{
		if (waitingFor.Remove(reason) && waitingFor.Count == 0)
		{
			CallNotificationLoop();
		}
	}

	/// <summary>
	/// Runs the action when no notice is queued or shown, else after the last one.
	/// </summary>
	public static void CallWhenNotificationsFinished(Action action)
	{
		if (!isShowing && queue.Count == 0)
		{
			action();
		}
		else
		{
			onFinished.Add(action);
		}
	}

	private static void ShowNext()
	{
		if (queue.Count == 0)
		{
			isShowing = false;
			List<Action> actions = onFinished;
			onFinished = new List<Action>();
			foreach (Action action in actions)
			{
				action();
			}
			return;
		}
		isShowing = true;
		Notification notification = queue[0];
		queue.RemoveAt(0);
		Save();
		switch (notification.type)
		{
		case Type.RateItPrompt:
			ShowRatePrompt();
			break;
		case Type.NeedEquipToWin:
			GuideNeedPurchaseEquipLayer.Show(ShowNext);
			break;
		case Type.DoublePurchase:
			DialogLayer.ShowForDoublePurchase((PurchaseHelper.GamePurchases)notification.firstParameter, notification.secondParameter.ToString(), ShowNextAfterDialog);
			break;
		}
	}

	/// <summary>
	/// DialogLayer clears every callback right after it runs action_on_hided, so the next notice
	/// opens a frame later, once the dialog is cleared.
	/// </summary>
	private static void ShowNextAfterDialog()
	{
		Timer.Add(0f, ShowNext);
	}

	/// <summary>
	/// Asks once whether the player likes the game; either answer is counted and the question is
	/// not asked again.
	/// </summary>
	private static void ShowRatePrompt()
	{
		if (PlayerData.Guides[Guides.isGameRated] == 1)
		{
			ShowNext();
			return;
		}
		DialogLayer.action_on_hided = ShowNextAfterDialog;
		DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.RateDoYouLike), () =>
		{
			PlayerData.Guides[Guides.isGameRated] = 1;
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.RateLikeGame, 1);
		}, () =>
		{
			PlayerData.Guides[Guides.isGameRated] = 1;
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.RateLikeGame, 0);
		});
	}

	private static void Save()
	{
		if (DataProduce.IsCacheEnabled())
		{
			SavedQueue saved = new SavedQueue();
			saved.notifications = queue;
			DataProduce.SaveDataToXMLFile<SavedQueue>(saved, SAVE_FILE);
		}
	}
}
