// Stand-in for the ad plugin (video and interstitial ads): ads never show here. No video is ever
// ready; a request to show one reports at once that it was not viewed, and interstitials are
// accepted and not shown.
using System;

public static class BannerManager
{
	public enum BannerTypes
	{
		DoublePurchaseBanner,
		ConnectToFacebookBanner,
		ConnectToCommunityBanner,
		CrystalsVideoBanner,
		BattleVideoBanner,
		DoubleWinBanner
	}

	public static Action onStartWatchingVideo;

	public static Action<bool> onVideoViewedAction;

	public static bool IsVideoReady()
	{
		return false;
	}

	/// <summary>
	/// No video starts: onVideoViewedAction, when set, gets false at once.
	/// </summary>
	public static void ShowVideo(string placement, BannerComponent banner)
	{
		if (onVideoViewedAction != null)
		{
			onVideoViewedAction(false);
		}
	}

	public static void ShowInterstitial()
	{
	}
}
