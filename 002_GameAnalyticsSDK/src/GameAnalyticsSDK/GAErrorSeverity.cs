/*
 * Error severity levels numbered 1 to 5; no member is 0, so a default-initialized value matches
 * none of them.
 */
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity : int {
		Debug = 1,
		Info = 2,
		Warning = 3,
		Error = 4,
		Critical = 5,
	};
}
