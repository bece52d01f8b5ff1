/*
 * Start, Complete and Fail are numbered 1 to 3, so the default value 0 names none of them.
 */
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus : int {
		Start = 1,
		Complete = 2,
		Fail = 3,			
	}
}
