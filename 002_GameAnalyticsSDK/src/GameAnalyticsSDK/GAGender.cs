/*
 * Two values starting at 1, so the default value 0 is neither Male nor Female.
 */
namespace GameAnalyticsSDK
{
    public enum GAGender : int {
		Male = 1,
		Female = 2,
	};
}
