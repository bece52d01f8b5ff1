/// <summary>
/// Multiplayer menu layer: showing it refreshes the friends badge with the incoming friend request
/// count, recalculates its raw image sizes and reports the screen to analytics, and hiding releases
/// the "MultiplayerEntry" bundle asset. Its buttons open the random map dialog, the friends menu or
/// the leaderboard. The static UpdateUIContent does nothing unless this layer is displayed.
/// </summary>
public class MultiplayerLayer : BaseLayer
{
	public BadgeLabel badge_friends;

	public RawImageUV[] imageForResize;

	protected override void OnResize()
	{
		if (imageForResize != null)
		{
			for (int i = 0; i < imageForResize.Length; i++)
			{
				imageForResize[i].GetImageSize();
			}
		}
	}

	protected override void OnShow()
	{
		UpdateUIContent();
		OnResize();
		GoogleAnalytics.SetScreen("multiplayer_menu");
	}

	protected override void OnFinishHiding()
	{
		BundleSprite.RemoveAsset("MultiplayerEntry");
	}

	public void OnButtonRandom()
	{
		MapRandomDialogLayer.OpenWithCurrentPoint();
	}

	public void OnButtonFriends()
	{
		BaseMenu.Show<FriendsMenu>();
	}

	public void OnButtonLeaderboards()
	{
		LeaderboardMenu.ShowForPlayer(-1);
	}

	public static void UpdateUIContent()
	{
		if (IsDisplayed<MultiplayerLayer>())
		{
			MultiplayerLayer multiplayerLayer = registered_layers[typeof(MultiplayerLayer)] as MultiplayerLayer;
			multiplayerLayer.badge_friends.SetNumber(FriendsManager.IncomingFriendsRequestCount());
		}
	}
}
