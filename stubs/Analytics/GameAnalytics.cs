// Stand-in for the GameAnalytics SDK (its enums are in the game's source): events are accepted and
// go nowhere.
namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02)
		{
		}

		public static void NewDesignEvent(string eventName)
		{
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt)
		{
		}
	}
}
