/// <summary>
/// A player's profile on one social network.
/// </summary>
public class SocialData
{
	public SocialNet net;
	public string socialId;
	public string userName;
}
