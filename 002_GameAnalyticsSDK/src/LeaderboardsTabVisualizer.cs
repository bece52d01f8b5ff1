/*
 * Draws a three-tab strip for a leaderboard screen from atlas sprites and places three click areas
 * over it. The constructor measures the border sprites and splits the remaining width into equal
 * tab bodies. InitComponent must run first, because it creates the root object that CreateTabs
 * parents everything under. SetActiveTab stores the selected index and rebuilds all tab graphics
 * from scratch, choosing for each border, body and divider the sprite variant and mirroring that
 * shows which tab is raised. All click areas report to the single delegate passed to the
 * constructor.
 */
using UnityEngine;

public class LeaderboardsTabVisualizer
{
    private GameObject mainGameObject;
    private GameObject tabGraphicsObject;

    private float allTabsWidth;
    private int tabCount;
    private MouseInput.ButtonClickDelegate onTabClickDelegate;

    /// <summary>
    /// -1 means no tab is selected; CreateTabs then draws every piece with its inactive sprite.
    /// </summary>
    private int activeTab = -1;

    /// <summary>
    /// These sizes are derived once in the constructor: tabHeight and smallBorderWidth come from
    /// tab_2.png, and bigBorderWidth from tab_4.png.
    /// </summary>
    private float tabHeight;
    private float smallBorderWidth;
    private float bigBorderWidth;
    private float widthWithoutBorders;
    private float tiledPartWidth;

    public LeaderboardsTabVisualizer(int newTabCount, float width, MouseInput.ButtonClickDelegate onClickDelegate)
    {
        allTabsWidth = width;
        tabCount = newTabCount;
        onTabClickDelegate = onClickDelegate;

        tabHeight = SpriteCreator.GetSpriteSize("Atlases/Interface2", "tab_2.png").y;
        smallBorderWidth = SpriteCreator.GetSpriteSize("Atlases/Interface2", "tab_2.png").x;
        bigBorderWidth = SpriteCreator.GetSpriteSize("Atlases/Interface2", "tab_4.png").x;
        // The strip is a left border, three bodies, two dividers and a right border. With tabCount
        // 3 the pieces add up to exactly allTabsWidth. For example, a width of 6 with small
        // borders of 0.2 and dividers of 0.3 leaves 6 − 0.4 − 0.6 = 5, so each body is 5/3 ≈
        // 1.667.
        widthWithoutBorders = allTabsWidth - smallBorderWidth * 2 - bigBorderWidth * 2;
        tiledPartWidth = widthWithoutBorders / tabCount;
    }

    public GameObject InitComponent()
    {
        mainGameObject = new GameObject("TabVisualizerObject");

        // The click areas split the full width into equal thirds and ignore the border and divider
        // widths, so their edges need not match the drawn tabs. A width of 6 puts their centres at
        // −2, 0 and 2, each tabHeight/2 above the root.
        float clickerWidth = allTabsWidth / 3f;
        GameObject clickable1 = new GameObject("ActivateFirstTab");
        ZeroLevelMenu.SetParentAndPosition(mainGameObject, clickable1, new Vector3(-allTabsWidth / 2 + clickerWidth / 2, tabHeight / 2, 0), false);
        // All three buttons share onTabClickDelegate, so the handler must tell them apart by the
        // GameObject it receives.
        MouseInput.MakeButton(clickable1, clickerWidth, tabHeight, onTabClickDelegate);

        GameObject clickable2 = new GameObject("ActivateSecondTab");
        ZeroLevelMenu.SetParentAndPosition(mainGameObject, clickable2, new Vector3(-allTabsWidth / 2 + clickerWidth / 2 + clickerWidth, tabHeight / 2, 0), false);
        MouseInput.MakeButton(clickable2, clickerWidth, tabHeight, onTabClickDelegate);

        GameObject clickable3 = new GameObject("ActivateThirdTab");
        ZeroLevelMenu.SetParentAndPosition(mainGameObject, clickable3, new Vector3(-allTabsWidth / 2 + clickerWidth / 2 + clickerWidth * 2, tabHeight / 2, 0), false);
        MouseInput.MakeButton(clickable3, clickerWidth, tabHeight, onTabClickDelegate);

        return mainGameObject;
    }

    /// <summary>
    /// Rebuilds every graphic even when the index is unchanged.
    /// </summary>
    public void SetActiveTab(int newActiveTabIndex)
    {
        activeTab = newActiveTabIndex;
        CreateTabs();
    }

    public void CreateTabs()
    {
        // The previous graphics are discarded as a whole. Unity's Destroy takes effect at the end
        // of the frame, so the old and new objects coexist until then.
        if (tabGraphicsObject != null)
        {
            GameObject.Destroy(tabGraphicsObject);
        }

        tabGraphicsObject = new GameObject("TabGraphics");
        ZeroLevelMenu.SetParentAndPosition(mainGameObject, tabGraphicsObject, Vector3.zero, false);

        GameObject label;

        // Each label is centred over its body: tab k sits at −W/2 + small + k·(big + tiled) +
        // tiled/2. With the numbers above, tab 1 is at −3 + 0.2 + 1.967 + 0.833 = 0. Labels use z
        // −0.4 against −0.3 for the sprites.
        label = SpriteCreator.createTextLabel("TabName_0", Localizations.GetString("LocalizationEnum.LeaderBoardTabLabel1", 0, true),
            0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1.0f), null);
        ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, label, 
            new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth / 2, 0.2f, -0.4f), false);

        label = SpriteCreator.createTextLabel("TabName_1", Localizations.GetString("LocalizationEnum.LeaderBoardTabLabel2", 0, true),
            0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1.0f), null);
        ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, label, 
            new Vector3(-allTabsWidth / 2 + smallBorderWidth + bigBorderWidth + tiledPartWidth + tiledPartWidth / 2, 0.2f, -0.4f), false);

        label = SpriteCreator.createTextLabel("TabName_2", Localizations.GetString("LocalizationEnum.LeaderBoardTabLabel3", 0, true),
            0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1.0f), null);
        ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, label,
            new Vector3(-allTabsWidth / 2 + smallBorderWidth + bigBorderWidth * 2 + tiledPartWidth * 2 + tiledPartWidth / 2, 0.2f, -0.4f), false);


        // Sprites use pivot (0,0), so each position below is a piece's lower-left corner and the
        // pieces sit edge to edge from −W/2. The variants with _1 (and tab_3 for dividers) are the
        // ones chosen for pieces next to the active tab.
        string spriteName = "tab_2.png";
        if (activeTab == 0)
        {
            spriteName = "tab_1.png";
        }
        var leftBorder = SpriteCreator.CreateSpriteFromAtlas("LeftNotActive", "Atlases/Interface2", spriteName,
            new Vector2(0f, 0f), 1.0f, false, false, -1f, -1f);
        ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, leftBorder, new Vector3(-allTabsWidth / 2, 0, -0.3f), false);

        bool isMirrored = true;
        spriteName = "tab_tail_2.png";
        // Tab 0 active gives a first body of tab_tail_1, unmirrored. Tab 1 active gives a
        // full-width mirrored tab_tail_2. Otherwise (tab 2 active or none) the body is two
        // half-width tab_tail_2 pieces, the left mirrored and the right not.
        if (activeTab == 0 || activeTab == 1)
        {
            if (activeTab == 0)
            {
                spriteName = "tab_tail_1.png";
                isMirrored = false;
            }
            var tiledPart = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive", "Atlases/Interface2", spriteName,
                new Vector2(0f, 0f), 1.0f, false, isMirrored, tiledPartWidth, -1f);
            ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledPart, 
                new Vector3(-allTabsWidth / 2 + smallBorderWidth, 0, -0.3f), false);
        }
        else
        {
            var tiledPart = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive", "Atlases/Interface2", spriteName,
                new Vector2(0f, 0f), 1.0f, false, true, tiledPartWidth / 2, -1f);
            ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledPart, 
                new Vector3(-allTabsWidth / 2 + smallBorderWidth, 0, -0.3f), false);

            tiledPart = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive_part2", "Atlases/Interface2", spriteName,
                new Vector2(0f, 0f), 1.0f, false, false, tiledPartWidth / 2, -1f);
            ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledPart, 
                new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth / 2, 0, -0.3f), false);
        }

        // The first divider switches to tab_3 when either neighbour (tab 0 or 1) is active, and is
        // mirrored when the active tab is the one on its right. The second divider does the same
        // for tabs 1 and 2.
        spriteName = "tab_4.png";
        isMirrored = false;
        if (activeTab == 0 || activeTab == 1)
        {
            spriteName = "tab_3.png";
            if (activeTab == 1)
            {
                isMirrored = true;
            }
        }
        var firstDivider = SpriteCreator.CreateSpriteFromAtlas("RightNotActive", "Atlases/Interface2", spriteName,
            new Vector2(0f, 0f), 1.0f, false, isMirrored, -1f, -1f);
        ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, firstDivider, 
            new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth, 0, -0.3f), false);

        spriteName = "tab_tail_2.png";
        // The middle body is split into a mirrored and an unmirrored half of tab_tail_1 only when
        // tab 1 is active. Otherwise it is a single full-width tab_tail_2.
        if (activeTab == 1)
        {
            spriteName = "tab_tail_1.png";
            var tiledPart2 = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive2", "Atlases/Interface2", spriteName,
                new Vector2(0f, 0f), 1.0f, false, true, tiledPartWidth / 2, -1f);
            ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledPart2, 
                new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth + bigBorderWidth, 0, -0.3f), false);

            tiledPart2 = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive2_part2", "Atlases/Interface2", spriteName,
                new Vector2(0f, 0f), 1.0f, false, false, tiledPartWidth / 2, -1f);
            ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledPart2, 
                new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth + bigBorderWidth + tiledPartWidth / 2, 0, -0.3f), false);
        }
        else
        {
            var tiledPart2 = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive2", "Atlases/Interface2", spriteName,
                new Vector2(0f, 0f), 1.0f, false, false, tiledPartWidth, -1f);
            ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledPart2, 
                new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth + bigBorderWidth, 0, -0.3f), false);
        }

        spriteName = "tab_4.png";
        isMirrored = false;
        if (activeTab == 1 || activeTab == 2)
        {
            spriteName = "tab_3.png";
            if (activeTab == 2)
            {
                isMirrored = true;
            }
        }
        var secondDivider = SpriteCreator.CreateSpriteFromAtlas("RightNotActive", "Atlases/Interface2", spriteName,
            new Vector2(0f, 0f), 1.0f, false, isMirrored, -1f, -1f);
        // Its x lies past the first body, the first divider and the second body.
        ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, secondDivider, 
            new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth * 2 + bigBorderWidth, 0, -0.3f), false);

        spriteName = "tab_tail_2.png";
        isMirrored = false;
        // The third body is a mirrored tab_tail_1 when tab 2 is active.
        if (activeTab == 2)
        {
            spriteName = "tab_tail_1.png";
            isMirrored = true;
        }
        var tiledPart3 = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive3", "Atlases/Interface2", spriteName,
            new Vector2(0f, 0f), 1.0f, false, isMirrored, tiledPartWidth, -1f);
        ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledPart3, 
            new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth * 2 + bigBorderWidth * 2, 0, -0.3f), false);

        spriteName = "tab_2.png";
        if (activeTab == 2)
        {
            spriteName = "tab_1.png";
        }
        // The right border is always mirrored, matching the left border. Its x of small + 3·tiled
        // + 2·big leaves exactly smallBorderWidth to the right edge when tabCount is 3.
        var rightBorder = SpriteCreator.CreateSpriteFromAtlas("RightNotActive3", "Atlases/Interface2", spriteName,
            new Vector2(0f, 0f), 1.0f, false, true, -1f, -1f);
        ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, rightBorder, 
            new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth * 3 + bigBorderWidth * 2, 0, -0.3f), false);

        // This call comes after every label and sprite has been parented under tabGraphicsObject.
        SpriteCreator.MakeInterfaceLayer(tabGraphicsObject, "Interface");
    }


    private enum TabPart
    {
        Left,
        Middle,
        Right
    }

}
