/// <summary>
/// The social networks a player can be linked to. The number is what the server is sent.
/// </summary>
public enum SocialNet
{
	Facebook,
	Odnoklassniki,
	VK,
	MM,
	GooglePlus,
	GameCenter,
	XboxLive
}
