using System.Collections.Generic;

/// <summary>
/// The signed-in VK user and the friends list, as the VK plugin loads them.
/// </summary>
public class VKData
{
	public static SocialData userInfo = new SocialData { net = SocialNet.VK };
	public static List<SocialData> friendsInfo = new List<SocialData>();
}
