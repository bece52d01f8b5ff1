/*
 * Fills a clickable banner with the localized content prefab for one banner type and binds the
 * button to that type's action. SetContentByType picks a Create method, which instantiates the
 * Russian or the English prefab into content and adds a click listener; afterwards the content is
 * placed under this object, behind its other children. Start and Update then make the content's
 * texts follow the alpha of its first image, so text fades together with that image.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerComponent : BaseComponent
{
    public Button button;

    public BannerManager.BannerTypes type;

    /// <summary>
    /// Set only by the Create methods, so it stays null for an unknown type or a video banner
    /// hidden because no video is ready.
    /// </summary>
    private GameObject content;

    public GameObject DoublePurchasePrefab_en_x2;
    public GameObject DoublePurchasePrefab_ru_x2;
    public GameObject DoublePurchasePrefab_en_100;
    public GameObject DoublePurchasePrefab_ru_100;

    public GameObject FbConnectPrefab_en;
    public GameObject FbConnectPrefab_ru;

    public GameObject CommunityPrefab_en;
    public GameObject CommunityPrefab_ru;

    public GameObject CrystalsVideoPrefab_en;
    public GameObject CrystalsVideoPrefab_ru;

    public GameObject LifeVideoPrefab_en;
    public GameObject LifeVideoPrefab_ru;

    public GameObject DoubleWinPrefab_en;
    public GameObject DoubleWinPrefab_ru;

    /// <summary>
    /// Its alpha is the reference the texts copy while it is below 1.
    /// </summary>
    private Image sampleImageForTransparent;
    private Text[] textComponents;
    private Color[] textColors;

    /// <summary>
    /// Start reads children of content, so SetContentByType must have run first, which is the case
    /// when it is called in the same frame as instantiation.
    /// </summary>
    void Start()
    {
        sampleImageForTransparent = content.GetComponentInChildren<Image>();
        textComponents = content.GetComponentsInChildren<Text>();
        textColors = new Color[textComponents.Length];
        for (int i = 0; i < textComponents.Length; i++)
        {
            textColors[i] = textComponents[i].color;
            // Every text starts fully transparent and keeps its RGB; only alpha is changed
            // afterwards.
            textColors[i].a = 0;
            textComponents[i].color = textColors[i];
        }
    }

    void Update()
    {
        if (sampleImageForTransparent != null)
        {
            // Texts are updated only while the image is not fully opaque. For example, an image at
            // alpha 0.4 sets every text to alpha 0.4.
            if (sampleImageForTransparent.color.a < 1)
            {
                for (int i = 0; i < textComponents.Length; i++)
                {

                    textColors[i].a = sampleImageForTransparent.color.a;
                    textComponents[i].color = textColors[i];
                }
            }
        }
    }

    public void SetContentByType(BannerManager.BannerTypes bannerType, System.Action onClick = null, string source = "")
    {
        type = bannerType;
        if (type == BannerManager.BannerTypes.DoublePurchaseBanner)
        {
            CreateDoublePurchaseBanner(onClick);
        }
        else if (type == BannerManager.BannerTypes.ConnectToFacebookBanner)
        {
            CreateFacebookConnectBanner();
        }
        else if (type == BannerManager.BannerTypes.ConnectToCommunityBanner)
        {
            CreateFacebookLikeBanner();
        }
        else if (type == BannerManager.BannerTypes.CrystalsVideoBanner)
        {
            // With no video ready, the whole banner is deactivated and no content is created.
            if (!BannerManager.IsVideoReady())
            {
                 gameObject.SetActive(false);
            }
            else
            {
                CreateCrystalVideoBanner();
            }
        }
        else if (type == BannerManager.BannerTypes.BattleVideoBanner)
        {
            if (!BannerManager.IsVideoReady())
            {
                gameObject.SetActive(false);
            }
            else
            {
                CreateBattleVideoBanner();
            }
        }
        else if (type == BannerManager.BannerTypes.DoubleWinBanner)
        {
            CreateDoubleWinBanner();
        }
        // Parenting with worldPositionStays false keeps the prefab's local layout, and as first
        // sibling the content renders beneath the banner's other children.
        if(content != null)
        {
            content.transform.SetParent(transform, false);
            content.transform.SetAsFirstSibling();
        }
    }

    public void CreateDoublePurchaseBanner(System.Action onClick)
    {
        if (BaseFunctions.GetSystemLanguage() == BaseFunctions.SystemLanguages.Russian)
        {
            // The is_double_purchase_with_percents_banner flag chooses the percent prefab over the
            // x2 one, in either language.
            content = Instantiate(BannersLayer.is_double_purchase_with_percents_banner ? DoublePurchasePrefab_ru_100 : DoublePurchasePrefab_ru_x2);
        }
        else
        {
            content = Instantiate(BannersLayer.is_double_purchase_with_percents_banner ? DoublePurchasePrefab_en_100 : DoublePurchasePrefab_en_x2);
        }

        button.onClick.AddListener(() =>
        {
            // With no onClick the listener does nothing: no layers are closed and no apply event
            // is sent.
            if(onClick != null)
            {
                BannerOnNotEnoughMoneyLayer.HideIfExist();

                if (BaseLayer.IsDisplayed<DialogLayer>())
                {
                    DialogLayer.Disappear();
                }

                // In the money shop menu the popups are still closed, but neither the apply event
                // nor onClick runs.
                if (BaseMenu.current_menu is ShopSectionMoneyMenu)
                {
                    return;
                }
                ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.Apply2XBanner);

                onClick();
            }
        });
        // The show event is sent when the banner is built, not when it is clicked.
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.Show2XBanner);
    }

    public void CreateFacebookConnectBanner()
    {
        if (BaseFunctions.GetSystemLanguage() == BaseFunctions.SystemLanguages.Russian)
        {
            content = Instantiate(FbConnectPrefab_ru);
        }
        else
        {
            content = Instantiate(FbConnectPrefab_en);
        }

        button.onClick.AddListener(() =>
        {
            // The callback is set before login starts, so after a connect it refreshes all banners
            // and closes the waiting layer and any open dialogs.
            LoginManager.onConnectCallBack = () =>
            {
                BannersLayer.UpdateContent();

                BannerOnNotEnoughMoneyLayer.HideIfExist();
                WaitAsyncOperationLayer.HideIfExist();

                if (BaseLayer.IsDisplayed<DialogLayer>())
                {
                    DialogLayer.Disappear();
                }

            };

            // The waiting layer stays up until the connect callback hides it.
            BaseLayer.Show<WaitAsyncOperationLayer>();
            FacebookLogic.FacebookLogin(null);

            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ApplyLinkFBBanner);
        });
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowLinkFBBanner);
    }

    public void CreateFacebookLikeBanner()
    {
        if (BaseFunctions.GetSystemLanguage() == BaseFunctions.SystemLanguages.Russian)
        {
            content = Instantiate(CommunityPrefab_ru);
        }
        else
        {
            content = Instantiate(CommunityPrefab_en);
        }

        button.onClick.AddListener(() =>
        {
            BaseFunctions.OpenPageOverFacebook("YOUR_FACEBOOK_PAGE_ID");
        });
    }
    public void CreateCrystalVideoBanner()
    {
        if (BaseFunctions.GetSystemLanguage() == BaseFunctions.SystemLanguages.Russian)
        {
            content = Instantiate(CrystalsVideoPrefab_ru);
        }
        else
        {
            content = Instantiate(CrystalsVideoPrefab_en);
        }

        button.onClick.AddListener(() =>
        {
            // The "crystals" key and this banner are passed to BannerManager, which plays the
            // video.
            BannerManager.ShowVideo("crystals", this);
        });
    }
    public void CreateBattleVideoBanner(float scale = 1f)
    {
        if (BaseFunctions.GetSystemLanguage() == BaseFunctions.SystemLanguages.Russian)
        {
            content = Instantiate(LifeVideoPrefab_ru);
        }
        else
        {
            content = Instantiate(LifeVideoPrefab_en);
        }

        button.onClick.AddListener(() =>
        {
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.LifeVideoStarted);
            BannerManager.ShowVideo("life", this);
        });
    }
    public void CreateDoubleWinBanner()
    {
        // Unlike the other banners, this one picks its language from Localizations.currentLanguage
        // rather than the system language.
        if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian)
        {
            content = Instantiate(DoubleWinPrefab_ru);
        }
        else
        {
            content = Instantiate(DoubleWinPrefab_en);
        }

        button.onClick.AddListener(() =>
        {
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ChestVideoStarted);
            BannerManager.ShowVideo("double_prize", this);
        });
    }
}
