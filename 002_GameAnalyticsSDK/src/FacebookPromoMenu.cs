/*
 * Builds a single promo overlay, decides from persisted counters when it should appear, and
 * switches its content between a promo view, a technical-work notice and an empty view.
 * CreateFacebookPromoMenu builds the overlay once, keeps its togglable parts in static fields and
 * registers show, hide and back callbacks with MenuProcessor. ShowFacebookPromoMenu or
 * ShowTechnicalModeMenu set the static mode flags and then attach the menu. OnShowingMenu reads
 * those flags to pick which children are visible. Closing either detaches the menu or opens the
 * exit layer, and hiding runs fin_delegate once.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

public class FacebookPromoMenu : MonoBehaviour
{
    /// <summary>
    /// These five references are assigned only when CreateFacebookPromoMenu builds a new menu, and
    /// OnShowingMenu dereferences them, so the menu must be created before it is first shown.
    /// </summary>
    private static GameObject englishLabel = null;
    private static GameObject russianLabel = null;
    private static GameObject buttonClose = null;
    private static GameObject promoContextObject = null;
    private static GameObject workContextObject = null;
    /// <summary>
    /// Both flags are overwritten by each Show method just before attaching, so OnShowingMenu sees
    /// the mode of the most recent Show call.
    /// </summary>
    public static bool isTechnicalWorkMode = false;
    public static bool isNeedShowClearMenu = false;
    /// <summary>
    /// Each value picks one counter rule in IsNeedShowPromo; NoneBleat matches no branch there, so
    /// it always yields false.
    /// </summary>
    public enum CounterType
    {
        Wins,
        Market,
        Cards,
        Settings,
        NoneBleat
    }
    /// <summary>
    /// The check on friendMenuGuideState returns before any counter is read or written, so while it
    /// is 0 no counter advances. The Market, Cards and Settings counters advance on every call,
    /// whether or not the result is true.
    /// </summary>
    public static bool IsNeedShowPromo(CounterType  checkedCounterType)
    {
        if (GamePreferences.gamePreferences.friendMenuGuideState == 0)
            return false;
        bool result = false;
        if (checkedCounterType == CounterType.Wins)
        {
            // True only when the win count is exactly 5 or 11 and differs from the stored
            // LastWinCount; storing the count stops the same value from triggering twice, e.g. a
            // second check at 5 wins finds 5 stored and returns false.
            if ((PlayerData.preferences.countWins == 5) && (PlayerPrefs.GetInt("LastWinCount",0) != PlayerData.preferences.countWins))
            {
                PlayerPrefs.SetInt("LastWinCount",PlayerData.preferences.countWins);
                result = true;
            }
            else
            {
                if ((PlayerData.preferences.countWins == 11) && (PlayerPrefs.GetInt("LastWinCount",0) != PlayerData.preferences.countWins))
                {
                    PlayerPrefs.SetInt("LastWinCount",PlayerData.preferences.countWins);
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
        }

        if (checkedCounterType == CounterType.Market)
        {
            // The counter starts at 1 and is read before it is incremented, so the 1st and 5th
            // Market checks return true and every later one returns false.
            if ((PlayerPrefs.GetInt("LastMarketCount", 1) == 1) || (PlayerPrefs.GetInt("LastMarketCount", 1) == 5))
            {
                result = true;
            }
            PlayerPrefs.SetInt("LastMarketCount", PlayerPrefs.GetInt("LastMarketCount", 1) + 1);
        }

        if (checkedCounterType == CounterType.Cards)
        {
            // Same scheme as Market, so the 5th and 10th Cards checks return true.
            if ((PlayerPrefs.GetInt("LastCardsCount", 1) == 5) || (PlayerPrefs.GetInt("LastCardsCount", 1) == 10))
            {
                result = true;
            }
            PlayerPrefs.SetInt("LastCardsCount", PlayerPrefs.GetInt("LastCardsCount", 1) + 1);
        }

        if (checkedCounterType == CounterType.Settings)
        {
            // The counter starts at 1, so the 3rd, 6th, 9th and every later third Settings check
            // return true.
            if (PlayerPrefs.GetInt("LastSettingsCount", 1) % 3 == 0)
            {
                result = true;
            }
            PlayerPrefs.SetInt("LastSettingsCount", PlayerPrefs.GetInt("LastSettingsCount", 1) + 1);
        }

        return result;
    }

    /// <summary>
    /// Returns the registered interface if one already exists under menuName, without rebuilding it
    /// or refreshing the static references. Show and Close address the menu by the literal name
    /// "FacebookPromoMenu", so creating it under another name leaves them unable to reach it.
    /// </summary>
    public static GameObject CreateFacebookPromoMenu(string menuName)
    {
        var menuInterface = MenuProcessor.GetInterface(menuName);
        if (menuInterface == null)
        {
            menuInterface = new GameObject(menuName);
            // The sprite is one screen unit wide and two high, centred, at z 1. Its button handler
            // ignores every click.
            var colliderSprite = SpriteCreator.createTexturedSprite("FacebookPromoColllider", new Vector2(SpriteCreator.getRealSizeX(1f), SpriteCreator.getRealSizeY(1f) * 2f), Resources.Load("Interface/Materials/FacebookPromoBack") as Material, false, new Vector2(0.5f, 0.5f));
            colliderSprite.transform.parent = menuInterface.transform;
            colliderSprite.transform.localPosition = new Vector3(0, 0, 1);
            MouseInput.MakeButton(colliderSprite, 1.0f, 1.0f, delegate (GameObject clickedObject, MouseInput.MouseState currentMouseState)
            {
            });

            buttonClose = SkinButton.CreateSmall("ButtonClosePromo", "close.png", ClosePromoMenu);
            buttonClose.transform.parent = menuInterface.transform;

            // The close button's position is set inside a resize callback, so it is recomputed
            // whenever OnResize reports a change.
            OnResize.AddTrackedObject(buttonClose.transform, delegate(Transform objectTransform)
            {
                objectTransform.localPosition = new Vector3(ZeroLevelMenu.GetButtonPositionWithPresetSizes(5), 4.25f, -5);
            });

            var mainObject = SpriteCreator.CreateSpriteFromAtlas("Girl", "Atlases/Interface3", "girl.png", new Vector2(0, 0), 1, false);
            mainObject.transform.parent = menuInterface.transform;
            mainObject.transform.localPosition = new Vector3(-0.3f, -SpriteCreator.getRealSizeY(0.5f), -0.2f);

            var promoObject = new GameObject("PromoObject");
            promoObject.transform.parent = menuInterface.transform;
            promoObject.transform.localPosition = new Vector3(-3, -0.2f, -0.1f);

            var background = CreateAnnouncementBackground("Announcement");
            background.transform.parent = promoObject.transform;
            background.transform.localPosition = Vector3.zero;

            // The paper_edge size is scaled by the same factor CreateAnnouncementBackground
            // applies at its default multiplier. That places the captions relative to the
            // background's top edge: half the scaled edge height plus 0.4 or 0.45.
            float sizeMultiplier = 1.5771f;
            var paperEdgeSpriteSize = SpriteCreator.GetSpriteSize("Atlases/Interface2", "paper_edge.png");
            paperEdgeSpriteSize *= sizeMultiplier;

            // Both language captions are built, and OnShowingMenu enables just one of them
            // according to the current language.
            englishLabel = SpriteCreator.CreateSpriteFromAtlas("EnglishCaption", "Atlases/Interface2", "Play_with_friends.png");
            englishLabel.transform.parent = promoObject.transform;
            englishLabel.transform.localPosition = new Vector3(0, paperEdgeSpriteSize.y / 2 + 0.4f, -0.2f);

            russianLabel = SpriteCreator.CreateSpriteFromAtlas("RussianCaption", "Atlases/Interface2", "Play_with_friends_rus.png");
            russianLabel.transform.parent = promoObject.transform;
            russianLabel.transform.localPosition = new Vector3(0, paperEdgeSpriteSize.y / 2 + 0.45f, -0.2f);

            promoContextObject = new GameObject("PromoContextObject");
            promoContextObject.transform.parent = promoObject.transform;
            promoContextObject.transform.localPosition = Vector3.zero;


            var goldCoin = SpriteCreator.CreateSpriteFromAtlas("Gold", "Atlases/Interface2", "gold_2.png", 0.9f);
            goldCoin.transform.parent = promoContextObject.transform;
            goldCoin.transform.localPosition = new Vector3(0, -0.5f, -0.2f);

            var goldCoinLight = SpriteCreator.CreateSpriteFromAtlas("GoldLight", "Atlases/Interface2", "glow_50%.png", 2.0f);
            goldCoinLight.transform.parent = promoContextObject.transform;
            goldCoinLight.transform.localPosition = new Vector3(0, -0.5f, -0.1f);
            goldCoinLight.AddComponent<RotateScript>().rotateSpeedZ = 15f;
            goldCoinLight.AddComponent<ScaleScript>().Initialize(0.5f, 1.0f, 0.9f, ScaleScript.ScaleType.PinPong);

            // Each text is created twice, a dark copy at z -0.2 and a light copy 0.02 lower at z
            // -0.1, giving a two-layer label.
            var getLabel = SpriteCreator.createTextLabel("GetLabel", Localizations.GetString("LocalizationEnum.FacebookPromoGet", 0, true), 0.27f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(105.0f / 255f, 43.0f / 255f, 9.0f / 255f));
            getLabel.transform.parent = promoContextObject.transform;
            getLabel.transform.localPosition = new Vector3(0, 2.3f, -0.2f);
            var getBackLabel = SpriteCreator.createTextLabel("GetLabelBack", Localizations.GetString("LocalizationEnum.FacebookPromoGet", 0, true), 0.27f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(1.0f, 246f / 255f, 204f / 255f));
            getBackLabel.transform.parent = promoContextObject.transform;
            getBackLabel.transform.localPosition = new Vector3(0, 2.28f, -0.1f);
            // The amount is read from MainCatalog.goldForFbAuth when the menu is built, so a later
            // change to that value is not reflected in an existing menu.
            var goldCountLabel = SpriteCreator.createTextLabel("GoldCountLabelFront", MainCatalog.goldForFbAuth.ToString(), 0.33f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(105.0f / 255f, 43.0f / 255f, 9.0f / 255f));
            goldCountLabel.transform.parent = promoContextObject.transform;
            goldCountLabel.transform.localPosition = new Vector3(0, 1.2f, -0.2f);
            var goldCountBackLabel = SpriteCreator.createTextLabel("GoldCountLabelFront", MainCatalog.goldForFbAuth.ToString(), 0.33f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(1.0f, 246f / 255f, 204f / 255f));
            goldCountBackLabel.transform.parent = promoContextObject.transform;
            goldCountBackLabel.transform.localPosition = new Vector3(0, 1.18f, -0.1f);

            // Holds the technical-work texts; OnShowingMenu shows it instead of promoContextObject
            // when isTechnicalWorkMode is set.
            workContextObject = new GameObject("workContextObject");
            workContextObject.transform.parent = promoObject.transform;
            workContextObject.transform.localPosition = Vector3.zero;

            var titleLabel = SpriteCreator.createTextLabel("WorkTitle", Localizations.GetString(LocalizationEnum.UiMenuTechnicalCaption), 0.22f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.yellow);
            titleLabel.transform.parent = workContextObject.transform;
            titleLabel.transform.localPosition = new Vector3(0, 3.85f, -0.2f);

            var labelText = SpriteCreator.createTextLabel("WorkTitle", Localizations.GetString(LocalizationEnum.UiMenuTechnicalDescription), 0.135f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(105.0f / 255f, 43.0f / 255f, 9.0f / 255f));
            labelText.transform.parent = workContextObject.transform;
            labelText.transform.localPosition = new Vector3(0, 0.3f, -0.2f);
            labelText.GetComponent<TextMesh>().lineSpacing = 1.5f;

            // The menu is hidden right after registration, so it only appears through an attach
            // call that triggers OnShowingMenu.
            MenuProcessor.RegisterInterface(menuInterface, OnShowingMenu, OnHidingMenu, OnBackPressed);
            menuInterface.SetActive(false);
        }
        return menuInterface;
    }

    /// <summary>
    /// Edge and tile sprites are scaled by 1.5771 times sizeMultiplier, while paper_bottom and the
    /// blue parts use sizeMultiplier alone. The width of paper_bottom therefore fixes where the
    /// side edges sit.
    /// </summary>
    public static GameObject CreateAnnouncementBackground(string objectName, float sizeMultiplier = 1)
    {
        float sizeMult = 1.5771f * sizeMultiplier;

        var paperEdgeSpriteSize = SpriteCreator.GetSpriteSize("Atlases/Interface2", "paper_edge.png");
        paperEdgeSpriteSize *= sizeMult;
        var paperBottomSpriteSize = SpriteCreator.GetSpriteSize("Atlases/Interface2", "paper_bottom.png") * sizeMultiplier;
        var paperTextureSpriteSize = SpriteCreator.GetSpriteSize("Atlases/Interface2", "paper_texture.png");
        paperTextureSpriteSize *= sizeMult;

        var mainObject = new GameObject(objectName);
        // The pivot is at the sprite's top centre, so its top sits half the scaled edge height
        // below the centre, at the lower end of the edge strips.
        var paperTop = SpriteCreator.CreateSpriteFromAtlas("BottomPaper", "Atlases/Interface2", "paper_bottom.png", new Vector2(0.5f, 1f), sizeMultiplier, false);
        paperTop.transform.parent = mainObject.transform;
        paperTop.transform.localPosition = new Vector3(0f, -paperEdgeSpriteSize.y / 2, 0f);

        // The left edge uses a left-centre pivot at minus half the bottom width. The right edge
        // uses a right-centre pivot at plus half, so both lie inside the bottom piece's span.
        var paperLeft = SpriteCreator.CreateSpriteFromAtlas("LeftPaper", "Atlases/Interface2", "paper_edge.png", new Vector2(0f, 0.5f), sizeMult, false);
        paperLeft.transform.parent = mainObject.transform;
        paperLeft.transform.localPosition = new Vector3(-paperBottomSpriteSize.x / 2, 0f, 0f);

        var paperRight = SpriteCreator.CreateSpriteFromAtlas("RightPaper", "Atlases/Interface2", "paper_edge.png", new Vector2(1f, 0.5f), sizeMult, false, true);
        paperRight.transform.parent = mainObject.transform;
        paperRight.transform.localPosition = new Vector3(paperBottomSpriteSize.x / 2, 0f, 0f);

        // Tiles start where the left edge ends and step by one texture width. With bottom width
        // 10, edge width 1 and texture width 2.5, they start at x -4, -1.5 and 1.
        for (int i = 0; i < 3; i++)
        {
            var tile = SpriteCreator.CreateSpriteFromAtlas("Tile" + i.ToString(), "Atlases/Interface2", "paper_texture.png", new Vector2(0f, 0.5f), sizeMult, false);
            tile.transform.parent = mainObject.transform;
            tile.transform.localPosition = new Vector3(-paperBottomSpriteSize.x / 2 + paperEdgeSpriteSize.x + paperTextureSpriteSize.x * i, 0f, 0f);
        }

        // The two blue parts share x 0, but their pivots are bottom-right and bottom-left, so one
        // extends left of centre and the other right. Their bottoms sit 0.15 below the top of the
        // edge strips.
        var leftBluePart = SpriteCreator.CreateSpriteFromAtlas("LeftBluePart", "Atlases/Interface2", "back_skin_blue.png", new Vector2(1f, 0f), sizeMultiplier);
        leftBluePart.transform.parent = mainObject.transform;
        leftBluePart.transform.localPosition = new Vector3(0, paperEdgeSpriteSize.y / 2 - 0.15f, -0.1f);

        var rightBluePart = SpriteCreator.CreateSpriteFromAtlas("RightBluePart", "Atlases/Interface2", "back_skin_blue.png", new Vector2(0f, 0f), sizeMultiplier, false, true);
        rightBluePart.transform.parent = mainObject.transform;
        rightBluePart.transform.localPosition = new Vector3(0, paperEdgeSpriteSize.y / 2 - 0.15f, -0.1f);

        return mainObject;
    }

    /// <summary>
    /// Technical mode shows only the work notice and hides the close button. Normal mode shows the
    /// close button, the promo content and the caption for the current language. Clear mode hides
    /// all of these, leaving only the children that are never toggled.
    /// </summary>
    private static void OnShowingMenu()
    {
        if (isTechnicalWorkMode)
        {
            buttonClose.SetActive(false);
            russianLabel.SetActive(false);
            englishLabel.SetActive(false);
            promoContextObject.SetActive(false);
            workContextObject.SetActive(true);
        }
        else
        {
            if (!isNeedShowClearMenu)
            {
                buttonClose.SetActive(true);
                promoContextObject.SetActive(true);
                workContextObject.SetActive(false);

                if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian)
                {
                    russianLabel.SetActive(true);
                    englishLabel.SetActive(false);
                }
                else
                {
                    russianLabel.SetActive(false);
                    englishLabel.SetActive(true);
                }
            }
            else
            {
                buttonClose.SetActive(false);
                russianLabel.SetActive(false);
                englishLabel.SetActive(false);
                promoContextObject.SetActive(false);
                workContextObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The callback is cleared after it runs, so each assignment of fin_delegate fires on one hide
    /// only.
    /// </summary>
    private static void OnHidingMenu()
    {
        if (fin_delegate != null)
        {
            fin_delegate();
            fin_delegate = null;
        }
    }

    /// <summary>
    /// Back goes through the same path as a close-button release, so in technical mode it opens the
    /// exit layer instead of closing the menu.
    /// </summary>
    private static void OnBackPressed()
    {
        ClosePromoMenu(null, MouseInput.MouseState.ButtonUp);
    }

    /// <summary>
    /// Only a ButtonUp state acts; any other state is ignored. In technical mode the close button
    /// is hidden, so this is reached there only through back, and the menu then stays attached
    /// while the exit layer opens.
    /// </summary>
    public static void ClosePromoMenu(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            if (!isTechnicalWorkMode)
            {
                MenuProcessor.DetachInterface("FacebookPromoMenu");
            }
            else
            {
                ExitDialogLayer.ShowExitLayer();
            }
        }
    }

    /// <summary>
    /// Acts only on ButtonUp, so a press and release start the login once.
    /// </summary>
    public static void StartFBLogin(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {

        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            ProcessFbLogin();
        }
    }
    public static void ProcessFbLogin(string[] additionalPermissions = null)
    {
    

    }

    private static void ProcessLoginFailed()
    {
       
     
    }

    public static void StartVKLogin(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
       
    }

    public static void StartOKLogin(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
       
    }

    /// <summary>
    /// Attaching at index attachedInterfaces.Count places the menu after every interface already
    /// attached.
    /// </summary>
    public static void ShowFacebookPromoMenu(bool needShowClearMenu = false)
    {
        isTechnicalWorkMode = false;
        isNeedShowClearMenu = needShowClearMenu;
        MenuProcessor.AttachInterface(MenuProcessor.attachedInterfaces.Count, "FacebookPromoMenu");
    }

    /// <summary>
    /// Sets the flags that make OnShowingMenu show the technical notice without a close button.
    /// </summary>
    public static void ShowTechnicalModeMenu()
    {
        isTechnicalWorkMode = true;
        isNeedShowClearMenu = false;
        MenuProcessor.AttachInterface(MenuProcessor.attachedInterfaces.Count, "FacebookPromoMenu");
    }
    /// <summary>
    /// One-shot callback run by OnHidingMenu and then cleared. Assign it before showing the menu so
    /// that it fires when the menu hides.
    /// </summary>
    public static System.Action fin_delegate;
    
	// Use this for initialization
	void Start ()
    {
        
	}

    // Update is called once per frame
    void Update ()
    {
	}
}
