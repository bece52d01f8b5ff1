using System.Collections.Generic;

/// <summary>
/// The signed-in Facebook user and the friends list, as the Facebook plugin loads them.
/// </summary>
public class FacebookData
{
	public static SocialData userFacebookBaseInfo = new SocialData { net = SocialNet.Facebook };
	public static List<SocialData> userFriendsFacebookBaseInfo = new List<SocialData>();
}
