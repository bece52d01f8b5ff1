using System.Collections.Generic;

/// <summary>
/// The signed-in Odnoklassniki user and the friends list, as the OK plugin loads them.
/// </summary>
public class OKData
{
	public static SocialData userOKBaseInfo = new SocialData { net = SocialNet.Odnoklassniki };
	public static List<SocialData> userFriendsOKBaseInfo = new List<SocialData>();
}
