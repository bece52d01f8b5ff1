using UnityEngine;

/// <summary>
/// The banner shown with a "no battles left" dialog: a battle for a video when one is ready, else
/// double value on the first purchase while the player has bought nothing.
/// </summary>
public class BannerOnNotEnoughLivesLayer : BaseLayer
{
	private static BannerOnNotEnoughLivesLayer instance;

	public RectTransform bannerParent;

	private BannerComponent banner;

	protected override void Init()
	{
		instance = this;
		// Above the dialogs it comes with.
		depth_level = 31;
	}

	public static void UpdateContent()
	{
		if (!IsDisplayed(instance))
		{
			return;
		}
		instance.ClearBanner();
		if (BannerManager.IsVideoReady())
		{
			instance.SetBanner(BannerManager.BannerTypes.BattleVideoBanner, null);
		}
		else if (!PlayerData.preferences.isHaveAnyPurchase)
		{
			instance.SetBanner(BannerManager.BannerTypes.DoublePurchaseBanner, delegate { ShopSectionMoneyMenu.ShowBattlesSection(); });
		}
		else
		{
			return;
		}
		ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowLifeBanner);
	}

	public static void HideIfExist()
	{
		if (IsDisplayed(instance))
		{
			instance.Hide();
		}
	}

	protected override void OnFinishHiding()
	{
		ClearBanner();
	}

	protected void SetBanner(BannerManager.BannerTypes type, System.Action onClick)
	{
		banner = LoadComponent<BannerComponent>();
		banner.transform.SetParent(bannerParent, false);
		banner.SetContentByType(type, onClick);
	}

	protected void ClearBanner()
	{
		if (banner != null)
		{
			Destroy(banner.gameObject);
			banner = null;
		}
	}
}
