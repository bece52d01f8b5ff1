using System.Collections.Generic;

/// <summary>
/// The signed-in Xbox Live user and the friends list, as the Xbox Live plugin loads them.
/// </summary>
public class XboxLiveData
{
	public static SocialData user = new SocialData { net = SocialNet.XboxLive };
	public static List<SocialData> friends = new List<SocialData>();
}
