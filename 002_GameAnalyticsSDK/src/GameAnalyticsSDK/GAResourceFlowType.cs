/*
 * Flow direction is either Source = 1 or Sink = 2, so zero is not a named value.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType : int
    {
		Source = 1,
		Sink = 2
	}
}
