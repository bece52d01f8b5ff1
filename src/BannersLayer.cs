using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The offers shown beside the shop, one banner under the other: double value on the first
/// purchase while the player has bought nothing, Facebook connection while he is not connected,
/// and crystals for a video when one is ready.
/// </summary>
public class BannersLayer : BaseLayer
{
	private const float bannerSpacing = 170f;

	private static BannersLayer instance;

	/// <summary>
	/// The first-purchase banner promises 100% more instead of twice as much.
	/// </summary>
	public static bool is_double_purchase_with_percents_banner = false;

	public RectTransform bannersParent;

	private List<BannerComponent> banners = new List<BannerComponent>();

	protected override void Init()
	{
		instance = this;
	}

	protected override void OnShow()
	{
		UpdateContent();
	}

	/// <summary>
	/// Builds the banners again for the player's present state, while the layer is shown.
	/// </summary>
	public static void UpdateContent()
	{
		if (!IsDisplayed(instance))
		{
			return;
		}
		instance.ClearBanners();
		if (!PlayerData.preferences.isHaveAnyPurchase)
		{
			instance.AddBanner(BannerManager.BannerTypes.DoublePurchaseBanner, delegate { ShopSectionMoneyMenu.ShowCrystalsSection(); });
		}
		if (!LoginManager.isFacebookLogined)
		{
			instance.AddBanner(BannerManager.BannerTypes.ConnectToFacebookBanner, null);
		}
		if (BannerManager.IsVideoReady())
		{
			instance.AddBanner(BannerManager.BannerTypes.CrystalsVideoBanner, null);
		}
	}

	private void AddBanner(BannerManager.BannerTypes type, System.Action onClick)
	{
		BannerComponent banner = LoadComponent<BannerComponent>();
		banner.transform.SetParent(bannersParent, false);
		banner.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -bannerSpacing * banners.Count);
		banner.SetContentByType(type, onClick);
		banners.Add(banner);
	}

	private void ClearBanners()
	{
		for (int i = 0; i < banners.Count; i++)
		{
			if (banners[i] != null)
			{
				Destroy(banners[i].gameObject);
			}
		}
		banners.Clear();
	}
}
