/*
 * Builds and drives the clickable markers placed on the rotating map, one marker per catalog map
 * point. PreloadTemplates fills the static template prefabs and the paired colour and alpha
 * sprites that Create and the icon builders read, so it has to run first, and ReleaseTemplates
 * drops them again. Create copies a template, places and tilts it from the point's planar
 * position, builds its 2D icon or keeps its 3D model, and registers the click handler under the
 * object name. Each frame Update reads the player's map timers and pushes progress into the UV
 * slice, the icon swap or the 3D fullness model, while IsLocked and ShowMarkerButtonEffect switch
 * sepia shading and the coloured shield effects that load from the "buttons_effects" bundle.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One instance sits on the root of every template copy, and Create reaches it with GetComponent,
/// so fields wired in the prefab (renderers, models, icon objects) arrive already set.
/// </summary>
public class MapMarker : MonoBehaviour
{
    /// <summary>
    /// True on the bundle 3D resource templates; it switches Create, Update, IsLocked and
    /// SetModelFullness from sprite icons to the model_fullness objects, and CreateIcon is skipped.
    /// </summary>
    public bool is3dMarker;
    /// <summary>
    /// Indexed by the fullness code from CalculateFullness: SetModelFullness activates only the
    /// entry whose index equals the code, so codes 0, 1 and 2 need one object each, while a chest
    /// is clamped to entry 0.
    /// </summary>
    public GameObject[] model_fullness;
    /// <summary>
    /// Set by Create before anything else reads it; Update does nothing while it is null.
    /// </summary>
    public MapCatalog.MapPoint linkToMapPoint;
    public GameObject scaleObject;
    /// <summary>
    /// Its controlCamera is set on each template prefab in PreloadTemplates, so every copy made
    /// from a template already carries the map camera.
    /// </summary>
    [HideInInspector]
    public LookOnCamera lookOnCamerScript;
    /// <summary>
    /// Cached in Awake.
    /// </summary>
    [HideInInspector]
    public Transform markerTransform;
    /// <summary>
    /// Rebuilt by SetModelFullness each time the visible model changes, just before
    /// MapController.SetCutomLightForMarker is called with this marker.
    /// </summary>
    public List<MeshRenderer> _3d_marker_renderers = new List<MeshRenderer>();
    public List<GameObject> _3d_marker_shadows = new List<GameObject>();

#region Icon creation stuff
    // Additional markers objects
    public GameObject mainIconObject;
    /// <summary>
    /// Wired in the prefab; the icon builders address these by index 0 to 3, so the order in the
    /// prefab decides which sprite lands on which layer.
    /// </summary>
    [HideInInspector]
    public SpriteRenderer[] additionalRenderers;
    /// <summary>
    /// Holds what CreateIconObject returns, which for every listed icon type is mainIconObject
    /// itself; it stays null on 3D markers, and IsLocked needs it to apply sepia.
    /// </summary>
    private GameObject icon;
    /// <summary>
    /// Backing field of IsLocked; while it is true, ShowMarkerButtonEffect does nothing and Update
    /// keeps a 3D model hidden with code -1.
    /// </summary>
    private bool       isLocked;
    /// <summary>
    /// Filled the first time IsLocked changes on a 2D marker and reused afterwards, so renderers
    /// added to the icon after that are not shaded.
    /// </summary>
    private SpriteRenderer[] renderers;

    /// <summary>
    /// Null until ButtonEffectConstructor builds the effect prefab, which waits for the bundle
    /// callback when "buttons_effects" is not loaded yet.
    /// </summary>
    public ButtonEffects buttonEffect;                   // Component, that creates button's effect on Marker
    /// <summary>
    /// Marks a timed 2D marker: CreateIcon and UpdateMarkersFullness set its slice to the elapsed
    /// share of the point's delay, and Update only works on markers that have it or are 3D.
    /// </summary>
    public UVSlice       linkToUVScript;
    /// <summary>
    /// Swapped with usedMarkerIcon by UpdateMarkersFullness; no swap happens unless both are set.
    /// </summary>
    public GameObject    notUsedMarkerIcon;
    /// <summary>
    /// Shown once more than one award has built up or the timer has run out, with notUsedMarkerIcon
    /// shown otherwise.
    /// </summary>
    public GameObject    usedMarkerIcon;
    /// <summary>
    /// When set, IsLocked shows it only while the marker is unlocked.
    /// </summary>
    private GameObject   blinkObject;
    private SpriteRenderer blink_render;
    private float blink_scale;

    private float blink_timer;
    /// <summary>
    /// Added to the point's planar z before PlanarPointToWheelPoint; Create picks it per icon type.
    /// </summary>
    private float z_indent;

	/// <summary>
	/// This function must be called before using any Marker. It loads prefabs.
	/// </summary>
	public static void PreloadTemplates()
    {
        // Resources.Load returns the prefab asset itself, so setting controlCamera on it makes
        // every later Instantiate copy carry the camera; MapController.instance must exist before
        // this runs.
        MapMarker.templateFilled = Resources.Load<GameObject>("Prefabs/MapTemplates/FilledIconTemplate");
        MapMarker marker = templateFilled.GetComponent<MapMarker>();
        marker.lookOnCamerScript.controlCamera = MapController.instance.mapCamera;

        MapMarker.templateMonster = Resources.Load<GameObject>("Prefabs/MapTemplates/MonsterIconTemplate");
        templateMonster.GetComponent<MapMarker>().lookOnCamerScript.controlCamera = MapController.instance.mapCamera;

        MapMarker.templateKnight = Resources.Load<GameObject>("Prefabs/MapTemplates/KnightTemplate");
        templateKnight.GetComponent<MapMarker>().lookOnCamerScript.controlCamera = MapController.instance.mapCamera;

        MapMarker.templateTournament = Resources.Load<GameObject>("Prefabs/MapTemplates/TournamentIconTemplate");
        templateTournament.GetComponent<MapMarker>().lookOnCamerScript.controlCamera = MapController.instance.mapCamera;

        MapMarker.templateLord = Resources.Load<GameObject>("Prefabs/MapTemplates/MasterIconTemplate");
        templateLord.GetComponent<MapMarker>().lookOnCamerScript.controlCamera = MapController.instance.mapCamera;

        MapMarker.templateGuardian = Resources.Load<GameObject>("Prefabs/MapTemplates/GuardianTemplate");
        templateGuardian.GetComponent<MapMarker>().lookOnCamerScript.controlCamera = MapController.instance.mapCamera;
        // The 3D templates come from the "markers_objects" bundle only when this flag is set, so
        // its value has to be decided before this call and kept while Create reads it.
        if (is_need_use_3d_markers)
        {
            MapMarker.template_crystals3d = BundleObjects.GetObject("markers_objects",
                "marker_crystals");
            MapMarker.template_gold3d = BundleObjects.GetObject("markers_objects",
                    "marker_gold_low");
            MapMarker.template_chest3d = BundleObjects.GetObject("markers_objects",
                "marker_chest");
        }

        // Every sprite array here holds two entries: index 0 is the colour sprite and index 1 its
        // _alpha8 partner, which SetSeparateMaterial takes as the alpha texture.
        MapMarker.resBackground = new Sprite[2];
        resBackground[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "resources", "newui_mapatlas");
        resBackground[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_alpha8", "newui_mapatlas");

        MapMarker.resGreen = new Sprite[2];
        resGreen[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_green", "newui_mapatlas");
        resGreen[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_green_alpha8", "newui_mapatlas");

        MapMarker.resOrange = new Sprite[2];
        resOrange[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_orange", "newui_mapatlas");
        resOrange[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_orange_alpha8", "newui_mapatlas");

        MapMarker.resViolet = new Sprite[2];
        resViolet[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_violet", "newui_mapatlas");
        resViolet[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_violet_alpha8", "newui_mapatlas");

        MapMarker.resBlack = new Sprite[2];
        resBlack[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_black", "newui_mapatlas");
        resBlack[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_black_alpha8", "newui_mapatlas");

        MapMarker.resIconGold = new Sprite[2];
        resIconGold[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "gold", "newui_mapatlas");
        resIconGold[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "gold_alpha8", "newui_mapatlas");

        MapMarker.resIconCrystals = new Sprite[2];
        resIconCrystals[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "crystals", "newui_mapatlas");
        resIconCrystals[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "crystals_alpha8", "newui_mapatlas");

        MapMarker.resIconChest = new Sprite[2];
        resIconChest[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "chest", "newui_mapatlas");
        resIconChest[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "chest_alpha8", "newui_mapatlas");

        MapMarker.resIconWheel = new Sprite[2];
        resIconWheel[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "wheel", "newui_mapatlas");
        resIconWheel[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "wheel_alpha8", "newui_mapatlas");

        MapMarker.resIconGoldNotActive = new Sprite[2];
        resIconGoldNotActive[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "gold_2", "newui_mapatlas");
        resIconGoldNotActive[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "gold_2_alpha8", "newui_mapatlas");

        MapMarker.resIconCrystalsNotActive = new Sprite[2];
        resIconCrystalsNotActive[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "crystals_2", "newui_mapatlas");
        resIconCrystalsNotActive[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "crystals_2_alpha8", "newui_mapatlas");

        MapMarker.resIconChestNotActive = new Sprite[2];
        resIconChestNotActive[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "chest_2", "newui_mapatlas");
        resIconChestNotActive[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "chest_2_alpha8", "newui_mapatlas");

        MapMarker.resIconWheelNotActive = new Sprite[2];
        resIconWheelNotActive[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "wheel_2", "newui_mapatlas");
        resIconWheelNotActive[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "wheel_2_alpha8", "newui_mapatlas");

        MapMarker.knightIcon = new Sprite[2];
        knightIcon[0] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon", "newui_navigation_panel_atlas");
        knightIcon[1] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_alpha8", "newui_navigation_panel_atlas");

        MapMarker.knightIconBack = new Sprite[2];
        knightIconBack[0] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_color_50", "newui_navigation_panel_atlas");
        knightIconBack[1] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_color_50_alpha8", "newui_navigation_panel_atlas");

        MapMarker.guardianIcon = new Sprite[2];
        guardianIcon[0] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_guardian", "newui_navigation_panel_atlas");
        guardianIcon[1] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_guardian_alpha8", "newui_navigation_panel_atlas");

        MapMarker.randomIcon = new Sprite[2];
        randomIcon[0] = BundleSprite.GetSpriteFromAsset("MapAtlas", "multiplayer_battle", "newui_mapatlas");
        randomIcon[1] = BundleSprite.GetSpriteFromAsset("MapAtlas", "multiplayer_battle_alpha8", "newui_mapatlas");

        MapMarker.knightTournamentIcon = new Sprite[2];
        knightTournamentIcon[0] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_knight_tournament", "newui_navigation_panel_atlas");
        knightTournamentIcon[1] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_knight_tournament_alpha8", "newui_navigation_panel_atlas");

        MapMarker.tournamentIcon = new Sprite[2];
        tournamentIcon[0] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "tournament", "newui_navigation_panel_atlas");
        tournamentIcon[1] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "tournament_alpha8", "newui_navigation_panel_atlas");

        MapMarker.tournamentIconBack = new Sprite[2];
        tournamentIconBack[0] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "tournament_back_50", "newui_navigation_panel_atlas");
        tournamentIconBack[1] = BundleSprite.GetSpriteFromAsset("NavigationPanel", "tournament_back_50_alpha8", "newui_navigation_panel_atlas");

        // Left as an empty array rather than null; no sprites are loaded into it.
        MapMarker.highlightsIcon = new Sprite[0];
    }

	/// <summary>
	/// This function must be called before uloading resources level.
	/// </summary>
	public static void ReleaseTemplates()
    {
        // Clearing the static references lets the UnloadUnusedAssets call below free these prefabs
        // and sprites once no live marker still uses them; any Create or icon build after this
        // needs PreloadTemplates again.
        templateFilled = null;
        templateMonster = null;
        templateKnight = null;
        templateTournament = null;
        templateLord = null;
        templateGuardian = null;

        resBackground = null;
        resGreen = null;
        resOrange = null;
        resViolet = null;
        resBlack = null;
        resIconGold = null;
        resIconCrystals = null;
        resIconChest = null;
        resIconWheel = null;
        resIconGoldNotActive = null;
        resIconCrystalsNotActive = null;
        resIconChestNotActive = null;
        resIconWheelNotActive = null;
        knightIcon = null;
        knightIconBack = null;
        guardianIcon = null;
        randomIcon = null;
        knightTournamentIcon = null;
        tournamentIcon = null;
        tournamentIconBack = null;

        Resources.UnloadUnusedAssets();
    }

	/// <summary>
	/// Static method for creation Marker instance
	/// </summary>
	public static MapMarker Create(GameObject parent, MapCatalog.MapPoint point, MouseInput.ButtonClickDelegate action)
	{
		// Chest, Crystals and Gold use the bundle 3D models only when is_need_use_3d_markers is
		// set and otherwise share templateFilled with Wheel; GuardianBattle, RandomBattle and
		// KnightTournament share templateGuardian. An icon type outside these branches leaves
		// template null, and the naming below throws.
		GameObject template = null;
        if (point.icon == MapCatalog.IconType.Wheel)  template = GameObject.Instantiate<GameObject>(templateFilled);
        else if (point.icon == MapCatalog.IconType.Chest)
        {
            if (is_need_use_3d_markers)
            {
                template = Object.Instantiate<GameObject>(template_chest3d);
            }
            else
            {
                template = GameObject.Instantiate<GameObject>(templateFilled);
            }
        }
        else if (point.icon == MapCatalog.IconType.Crystals)
        {
            if (is_need_use_3d_markers)
            {
                template = Object.Instantiate<GameObject>(template_crystals3d);
            }
            else
            {
                template = GameObject.Instantiate<GameObject>(templateFilled);
            }
        }
        else if (point.icon == MapCatalog.IconType.Gold)
        {
            if (is_need_use_3d_markers)
            {
                template = Object.Instantiate<GameObject>(template_gold3d);
            }
            else
            {
                template = GameObject.Instantiate<GameObject>(templateFilled);
            }
        }
        else if (point.icon == MapCatalog.IconType.Monster)    template = GameObject.Instantiate<GameObject>(templateMonster);
        else if (point.icon == MapCatalog.IconType.Knight)     template = GameObject.Instantiate<GameObject>(templateKnight);
        else if (point.icon == MapCatalog.IconType.Tournament) template = GameObject.Instantiate<GameObject>(templateTournament);
        else if (point.icon == MapCatalog.IconType.Lord)       template = GameObject.Instantiate<GameObject>(templateLord);
       	else if (point.icon == MapCatalog.IconType.GuardianBattle || point.icon == MapCatalog.IconType.RandomBattle || point.icon == MapCatalog.IconType.KnightTournament) 
       	{
       		template = GameObject.Instantiate<GameObject>(templateGuardian);
       	}
        // RegisterDelegate keys the click handler by this name, so two points with the same id
        // share one entry and the later marker replaces the earlier handler.
        template.name = "MapPoint_" + point.id;
        // The marker is attached to the parent's own parent, which makes it a sibling of the
        // object passed in.
        template.transform.parent = parent.transform.parent;
		
		MapMarker marker = template.GetComponent<MapMarker>();
		
        marker.linkToMapPoint = point;

        // 3D markers keep their model and get no icon; for 2D markers only the icon child is
        // tilted and then filled by CreateIcon.
        if (!marker.is3dMarker)
        {
            // The tilt follows the point's planar y: y = 2 gives -15 * 2 - 90 = -120 degrees about
            // the left axis.
            marker.mainIconObject.transform.localRotation = Quaternion.AngleAxis(-15.0f * point.position.y - 90.0f, Vector3.left);
            marker.CreateIcon(point);
        }
		
		// Depth offsets: Crystals and Gold get 0.05, the seven battle types 0.03, Chest, Wheel and
		// any other type -0.01; a 3D Gold or Crystals marker then drops by 0.03 to 0.02.
		marker.z_indent = -0.01f;
		if (point.icon == MapCatalog.IconType.Crystals || point.icon == MapCatalog.IconType.Gold)
        {
            marker.z_indent = 0.05f;
        }
        else if (point.icon == MapCatalog.IconType.Lord || point.icon == MapCatalog.IconType.Monster || point.icon == MapCatalog.IconType.Tournament || point.icon == MapCatalog.IconType.Knight || point.icon == MapCatalog.IconType.RandomBattle || point.icon == MapCatalog.IconType.GuardianBattle || point.icon == MapCatalog.IconType.KnightTournament)
        {
            marker.z_indent = 0.03f;
        }
        if (marker.is3dMarker)
        {
            if (point.icon == MapCatalog.IconType.Gold || point.icon == MapCatalog.IconType.Crystals)
            {
                marker.z_indent -= 0.03f;
            }
        }
        // Set position
        template.transform.localPosition = MapController.PlanarPointToWheelPoint(point.position + new Vector3(0.0f, 0.0f, marker.z_indent));

        // Init banners rotation if need
        if (!marker.is3dMarker)
        {
            // For y = 1 the whole marker turns by -15 * (1 + 0.1) + 15 = -1.5 degrees about the
            // left axis.
            template.transform.localRotation = Quaternion.AngleAxis(-15.0f * (point.position.y+0.1f) + 15.0f, Vector3.left);
        }
        else
        {
            // Random.Range on ints excludes its upper bound, so Gold yaws 165 to 194 degrees,
            // Crystals 75 to 104 and Chest -15 to 14; other types keep 0 and get no rotation here.
            int random_range = 0;
            if (point.icon == MapCatalog.IconType.Gold)
            {
                random_range = Random.Range(165, 195);
                template.transform.localRotation = Quaternion.AngleAxis(-15.0f * point.position.y + 270.0f, Vector3.left) * Quaternion.AngleAxis(random_range, Vector3.up);
            }
            if (point.icon == MapCatalog.IconType.Crystals)
            {
                random_range = Random.Range(75, 105);
                template.transform.localRotation = Quaternion.AngleAxis(-15.0f * point.position.y + 270.0f, Vector3.left) * Quaternion.AngleAxis(random_range, Vector3.up);
            }
            if (point.icon == MapCatalog.IconType.Chest)
            {
                random_range = Random.Range(-15, 15);
                template.transform.localRotation = Quaternion.AngleAxis(-15.0f * point.position.y + 270.0f, Vector3.left) * Quaternion.AngleAxis(random_range, Vector3.up);
            }

            // Sprites named "shadow" get the inverse of the same random yaw multiplied into their
            // local rotation, counteracting the turn applied to the model above.
            SpriteRenderer[] renderers_in_marker = template.GetComponentsInChildren<SpriteRenderer>();
            for (int marker_renderer_index = 0; marker_renderer_index < renderers_in_marker.Length; marker_renderer_index++)
            {
                if (renderers_in_marker[marker_renderer_index].name == "shadow")
                {
                    renderers_in_marker[marker_renderer_index].transform.localRotation
                        = renderers_in_marker[marker_renderer_index].transform.localRotation
                        * Quaternion.Inverse(Quaternion.AngleAxis(random_range, Vector3.up));
                }
            }
        }
        
		// Register for touches
		marker.RegisterDelegate(action);
		// Registration comes last so the dictionary key is the final "MapPoint_" name set above.
		return marker;
	}
	
	// Called from the 'Create' method of MapMarker
	// Here need to create icon with icon's texture building
    private void CreateIcon(MapCatalog.MapPoint point)
    {
        // CreateIconObject fills the template's prefab renderers and returns mainIconObject for
        // every listed type, so icon and mainIconObject refer to the same object.
        icon = CreateIconObject(point, this);
        if (linkToUVScript != null)
        {
            if (PlayerData.preferences.mapTimers.ContainsKey(point.id))
            {
                // Passes the elapsed share of the point's delay, as UpdateMarkersFullness does:
                // 150 s left of 600 gives 0.75.
                linkToUVScript.SetUVSlice(1.0f - (float)PlayerData.preferences.mapTimers[point.id].Subtract(System.DateTime.Now).TotalSeconds / point.delay);
            }
            else
            {
                // Without a timer entry the point is ready, so the slice is shown full.
                linkToUVScript.SetUVSlice(1.0f);
            }
        }
    }

    /// <summary>
    /// Lord points always pass. Otherwise the first catalog point whose conditions contain pointId
    /// decides: the result is true while the player's wins on pointId are below needWinCount, for
    /// example 3 needed and 1 won gives true; when no point holds such a condition the result is
    /// false.
    /// </summary>
    private bool SearchConditionInPoints(string pointId, MapCatalog.IconType iconType)
    {
        if (iconType == MapCatalog.IconType.Lord)
        {
            return true;
        }
        for (int point_index = 0; point_index < MapCatalog.points.Length; point_index++)
        {
            if (MapCatalog.points[point_index].conditions != null)
            {
                foreach (string condition_key in MapCatalog.points[point_index].conditions.Keys)
                {
                    if (condition_key == pointId)
                    {
                        MapCatalog.Condition condition = MapCatalog.points[point_index].conditions[pointId];
                        int needWinCount = condition.needWinCount;
                        MapInfo.Progress progress = PlayerData.preferences.MapPointProgress(pointId);
                        return needWinCount > progress.winCount;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Shows button effect on marker, creates it when it is not loaded yet
    /// </summary>
    public void ShowMarkerButtonEffect()
    {
        // Locked markers never show an effect.
        if (isLocked)
        {
            return;
        }
        // With the effect already built, battle types pick a shield colour by comparing difficulty
        // with player power, Gold and Crystals show the resource effect, and Chest and Wheel match
        // no case and show nothing.
        if (buttonEffect != null)
        {
            switch (linkToMapPoint.icon)
            {
                case MapCatalog.IconType.RandomBattle:
                    buttonEffect.ShowButtonEffect(ButtonEffects.EffectType.GrayShield, true);
                    break;
                case MapCatalog.IconType.Knight:
                case MapCatalog.IconType.Monster:
                case MapCatalog.IconType.Tournament:
                case MapCatalog.IconType.Lord:
                case MapCatalog.IconType.GuardianBattle:
                case MapCatalog.IconType.KnightTournament:
                    ButtonEffects.EffectType effect_type = ButtonEffects.EffectType.YellowShield;
                    // Difficulty 50 against power 80 gives green, 80 against 50 gives red, and
                    // equal values keep yellow; a difficulty of -1 is checked last and turns any
                    // of these gray.
                    if (linkToMapPoint.difficulty < PlayerData.GetPlayerPower())
                    {
                        effect_type = ButtonEffects.EffectType.GreenShield;
                    }
                    if (linkToMapPoint.difficulty > PlayerData.GetPlayerPower())
                    {
                        effect_type = ButtonEffects.EffectType.RedShield;
                    }
                    if (linkToMapPoint.difficulty == -1)
                    {
                        effect_type = ButtonEffects.EffectType.GrayShield;
                    }
                    buttonEffect.ShowButtonEffect(effect_type, true);
                    break;
                case MapCatalog.IconType.Gold:
                case MapCatalog.IconType.Crystals:
                    buttonEffect.ShowButtonEffect(ButtonEffects.EffectType.Resources, true);
                    break;
            }
        }
        else
        {
            // Without an effect the prefab is built first. Battle types pass this method as the
            // completion callback, so once buttonEffect is set the call repeats and takes the
            // branch above; Gold and Crystals pass null and are shown later by Update.
            switch (linkToMapPoint.icon)
            {
                case MapCatalog.IconType.Lord:
                    // The prefab name uses titleNeeded - 1, while the background sprite uses
                    // titleNeeded itself.
                    CreateButtonEffect(MapCatalog.IconType.Lord, "lord_" + (linkToMapPoint.titleNeeded - 1), "Titles", new string[] { "title_shield_" + linkToMapPoint.titleNeeded + "_background_alpha8" }, "newui_titles", ShowMarkerButtonEffect);
                    break;
                case MapCatalog.IconType.Monster:
                    CreateButtonEffect(MapCatalog.IconType.Monster, "monster_" + linkToMapPoint.level, "Titles", new string[] { "title_monster_shield_" + linkToMapPoint.level + "_background_alpha8" }, "newui_titles", ShowMarkerButtonEffect);
                    break;
                case MapCatalog.IconType.Tournament:
                    CreateButtonEffect(MapCatalog.IconType.Tournament, "tournament", "NavigationPanel", new string[] { "tournament_alpha8" }, "newui_navigation_panel_atlas", ShowMarkerButtonEffect);
                    break;
                case MapCatalog.IconType.Knight:
                    CreateButtonEffect(MapCatalog.IconType.Knight, "battle_icon", "NavigationPanel", new string[] { "battle_icon_color_50_alpha8" }, "newui_navigation_panel_atlas", ShowMarkerButtonEffect);
                    break;
                case MapCatalog.IconType.GuardianBattle:
                    CreateButtonEffect(MapCatalog.IconType.GuardianBattle, "battle_icon", "NavigationPanel", new string[] { "battle_icon_color_50_alpha8" }, "newui_navigation_panel_atlas", ShowMarkerButtonEffect);
                    break;
                case MapCatalog.IconType.KnightTournament:
                    CreateButtonEffect(MapCatalog.IconType.KnightTournament, "battle_icon_knight_tournament", "NavigationPanel", new string[] { "battle_icon_knight_tournament_alpha8" }, "newui_navigation_panel_atlas", ShowMarkerButtonEffect);
                    break;
                case MapCatalog.IconType.RandomBattle:
                    CreateButtonEffect(MapCatalog.IconType.RandomBattle, "battle_icon", "MapAtlas", new string[] { "multiplayer_battle_alpha8" }, "newui_mapatlas", ShowMarkerButtonEffect);
                    break;
                case MapCatalog.IconType.Gold:
                    // Resource effects need two sprite names: ButtonEffectConstructor puts the
                    // first on the circle and the second on the flare.
                    CreateButtonEffect(MapCatalog.IconType.Gold, "resources_gold", "Titles", new string[] { "gold_shape_alpha8", "flare_shape_alpha8" }, "newui_titles", null);
                    break;
                case MapCatalog.IconType.Crystals:
                    CreateButtonEffect(MapCatalog.IconType.Crystals, "resources_crystals", "Titles", new string[] { "crystal_shape_alpha8", "flare_shape_alpha8" }, "newui_titles", null);
                    break;
            }
        }
    }

    #region Marker's icons constructors

    /// <summary>
    /// This function constructs grafic object, that can be added to map point icon
    /// </summary>
    /// <param name="bundle_buttons_effects">This is loaded bundle (use name: "buttons_effects") with prefabs for markers</param>
    /// <param name="icon_type">Type of MapPoint (for example: MapMarker.MapPointsTypes.Monster).</param>
    /// <param name="bundle_name">It is a prefab name in asset bundle (for each icon will be required one construction (one prefab)</param>
    /// <param name="asset_sprite_name">Atlas name</param>
    /// <param name="texture_sprite_name">Sprite name</param>
    /// <param name="bundle_sprite_name">Bundle name</param>
    public void ButtonEffectConstructor(AssetBundle bundle_buttons_effects,
        MapCatalog.IconType icon_type,
        string bundle_name,
        string asset_sprite_name,
        string[] texture_sprite_name,
        string bundle_sprite_name,
        System.Action onEndLoading = null)
        {
            // The prefab is copied out of the loaded bundle, and every material change below
            // applies to that copy.
            GameObject sliced_prefab = Object.Instantiate<GameObject>(bundle_buttons_effects.LoadAsset<GameObject>(bundle_name));
            if (sliced_prefab != null)
            {
                buttonEffect = sliced_prefab.GetComponent<ButtonEffects>();
                // Looked up by name on each construction; the same shader is put on every effect
                // material below.
                Shader compress_texture_shader = Shader.Find("MaxNickFX/Alpha Blended");

                // Each sprite rectangle becomes a UV offset and scale within its atlas texture: a
                // 128 by 128 sprite at (256, 0) in a 1024 by 512 texture gives offset (0.25, 0)
                // and scale (0.125, 0.25), so the whole atlas is bound but only that region shows.
                Sprite[] sprites = new Sprite[texture_sprite_name.Length];
                Vector2[] offsets = new Vector2[texture_sprite_name.Length];
                Vector2[] scales = new Vector2[texture_sprite_name.Length];
                for (int iterator = 0; iterator < texture_sprite_name.Length; iterator++)
                {
                    sprites[iterator] = BundleSprite.GetSpriteFromAsset(asset_sprite_name, texture_sprite_name[iterator], bundle_sprite_name);
                    offsets[iterator] = new Vector2(sprites[iterator].textureRect.x / sprites[iterator].texture.width,
                                                            sprites[iterator].textureRect.y / sprites[iterator].texture.height);
                    scales[iterator] = new Vector2(sprites[iterator].textureRect.width / sprites[iterator].texture.width,
                                                        sprites[iterator].textureRect.height / sprites[iterator].texture.height);
                }

                // Battle types feed the first sprite to all four coloured shield objects, each of
                // them optional; reading Renderer.material gives each renderer its own material
                // instance, so these changes stay on this marker.
                if (icon_type == MapCatalog.IconType.Knight ||
                       icon_type == MapCatalog.IconType.Lord ||
                       icon_type == MapCatalog.IconType.Monster ||
                       icon_type == MapCatalog.IconType.Tournament ||
                       icon_type == MapCatalog.IconType.GuardianBattle ||
                       icon_type == MapCatalog.IconType.RandomBattle ||
                       icon_type == MapCatalog.IconType.KnightTournament)
                {
                    if (buttonEffect.green_effect_object != null)
                    {
                        Material green_effect_material = buttonEffect.green_effect_object.material;
                        green_effect_material.shader = compress_texture_shader;
                        green_effect_material.SetTexture("_MainTex", sprites[0].texture);
                        green_effect_material.mainTextureOffset = offsets[0];
                        green_effect_material.mainTextureScale = scales[0];
                    }

                    if (buttonEffect.red_effect_object != null)
                    {
                        Material red_effect_material = buttonEffect.red_effect_object.material;
                        red_effect_material.shader = compress_texture_shader;
                        red_effect_material.SetTexture("_MainTex", sprites[0].texture);
                        red_effect_material.mainTextureOffset = offsets[0];
                        red_effect_material.mainTextureScale = scales[0];
                    }

                    if (buttonEffect.yellow_effect_object != null)
                    {
                        Material yellow_effect_material = buttonEffect.yellow_effect_object.material;
                        yellow_effect_material.shader = compress_texture_shader;
                        yellow_effect_material.SetTexture("_MainTex", sprites[0].texture);
                        yellow_effect_material.mainTextureOffset = offsets[0];
                        yellow_effect_material.mainTextureScale = scales[0];
                    }

                    if (buttonEffect.gray_effect_object != null)
                    {
                        Material gray_effect_material = buttonEffect.gray_effect_object.material;
                        gray_effect_material.shader = compress_texture_shader;
                        gray_effect_material.SetTexture("_MainTex", sprites[0].texture);
                        gray_effect_material.mainTextureOffset = offsets[0];
                        gray_effect_material.mainTextureScale = scales[0];
                    }
                }
				else if (icon_type == MapCatalog.IconType.Gold || 
                    icon_type == MapCatalog.IconType.Crystals)
                {
                    // Gold and Crystals require both resources_circle and resources_flire on the
                    // prefab and at least two sprite names.
                    Material resources_circle_material = buttonEffect.resources_circle.material;
                    Material resources_flire_material = buttonEffect.resources_flire.material;

                    resources_circle_material.shader = compress_texture_shader;
                    resources_flire_material.shader = compress_texture_shader;

                    resources_circle_material.SetTexture("_MainTex", sprites[0].texture);
                    resources_flire_material.SetTexture("_MainTex", sprites[1].texture);

                    resources_circle_material.mainTextureOffset = offsets[0];
                    resources_circle_material.mainTextureScale = scales[0];

                    resources_flire_material.mainTextureOffset = offsets[1];
                    resources_flire_material.mainTextureScale = scales[1];
                }
                
                // The effect is mounted under the icon object at a fixed local offset, turned 180
                // degrees about y and at unit scale, so it follows the icon's tilt.
                sliced_prefab.transform.SetParent(mainIconObject.transform);
                sliced_prefab.transform.localPosition = new Vector3(0, 0.107f, 0.01f);
                sliced_prefab.transform.localEulerAngles = new Vector3(0, 180, 0);
                sliced_prefab.transform.localScale = new Vector3(1, 1, 1);

			    // Runs only after buttonEffect has been assigned, which is what lets
			    // ShowMarkerButtonEffect pass itself here and succeed on its second call.
			    if (onEndLoading != null)
			    {
				    onEndLoading();
			    }
            }
        }

    /// <summary>
    /// This function loads "buttons_effects" bundle and calls construct function
    /// </summary>
    /// <param name="icon_type">Type of MapPoint (for example: MapMarker.MapPointsTypes.Monster).</param>
    /// <param name="bundle_name">It is a prefab name in asset bundle (for each icon will be required one construction (one prefab)</param>
    /// <param name="asset_sprite_name">Atlas name</param>
    /// <param name="texture_sprite_name">Sprite name</param>
    /// <param name="bundle_sprite_name">Bundle name</param>
    public void CreateButtonEffect(MapCatalog.IconType icon_type,
        string bundle_name,
        string asset_sprite_name,
        string[] texture_sprite_name,
        string bundle_sprite_name,
        System.Action onEndLoading = null)
        {
            // When the bundle is not loaded yet, construction waits for the load callback, with
            // the arguments captured by the lambda; until then buttonEffect stays null and
            // ShowMarkerButtonEffect keeps taking its building branch.
            if (BundleManager.IsBundleAlreadyLoaded("buttons_effects") == false)
            {
                BundleManager.GetAssetBundleAsync("buttons_effects", () =>
                    {
                        ButtonEffectConstructor(BundleManager.GetAssetBundle("buttons_effects"), icon_type, bundle_name, asset_sprite_name, texture_sprite_name, bundle_sprite_name, onEndLoading);
                    });
            }
            else
            {
                // With the bundle already loaded, construction is synchronous, so the callback
                // runs before this method returns.
                ButtonEffectConstructor(BundleManager.GetAssetBundle("buttons_effects"), icon_type, bundle_name, asset_sprite_name, texture_sprite_name, bundle_sprite_name, onEndLoading);
            }
        }

	/// <summary>
	/// Создает иконку опрделенного типа MapPoint.
	/// </summary>
	public static GameObject CreateIconObject(MapCatalog.MapPoint point, MapMarker marker = null)
    {
        // Every listed type calls an instance builder on marker, so the default null only works
        // for unlisted types, which get a fresh empty GameObject instead of the template's icon.
        // Lord receives titleNeeded + 1, and Monster uses sublevel as its colour index.
        switch (point.icon)
        {
            case MapCatalog.IconType.Knight:            return marker.CreateKnightBattleIcon("knight_battle_marker", point.iconColor);
            case MapCatalog.IconType.GuardianBattle:    return marker.CreateGuardianBattleIcon("guardian_battle_marker");
            case MapCatalog.IconType.Monster:           return marker.CreateMonsterIcon("Marker_" + point.type, point.level, point.sublevel);
            case MapCatalog.IconType.Lord:              return marker.CreateLordIcon("Marker_" + point.type, point.titleNeeded + 1);
            case MapCatalog.IconType.Tournament:        return marker.CreateTournamentBattleIcon("tournament_marker", point.iconColor);
            case MapCatalog.IconType.Gold:              return marker.CreateFilledIcon("gold_marker", resGreen, resIconGoldNotActive, resIconGold);
            case MapCatalog.IconType.Crystals:          return marker.CreateFilledIcon("crystal_marker", resOrange, resIconCrystalsNotActive, resIconCrystals);
            case MapCatalog.IconType.Chest:             return marker.CreateFilledIcon("chest_marker", resViolet, resIconChestNotActive, resIconChest);
            case MapCatalog.IconType.Wheel:             return marker.CreateFilledIcon("wheel_marker", resBlack, resIconWheelNotActive, resIconWheel);
            case MapCatalog.IconType.RandomBattle:      return marker.CreateRandomBattleIcon("random_battle_marker");
            case MapCatalog.IconType.KnightTournament:  return marker.CreateKnightTournamentBattleIcon("knight_tournament_marker");
        }

        return new GameObject("Marker_" + point.type);
    }

	/// <summary>
	/// Creates lord icon with title level 'titleId'.
	///  Title level: 1(blue)-7(red)
	/// </summary>
	public GameObject CreateLordIcon(string objName, int titleId)
    {
        // With titleId = titleNeeded + 1 from CreateIconObject, the avatar uses title index
        // titleNeeded - 1 and the hat sprite is "hat_" + titleNeeded; renderer 0 holds the avatar,
        // 1 the shield and 2 the hat.
        mainIconObject.name = objName;

        string hatSpriteName = new AvatarData(AvatarData.Type.Title, (int)(titleId - 2), 0).GetAvatarSpriteName();
        SetSeparateMaterial(0, BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName + "_alpha8", "newui_titles"));

        hatSpriteName = AvatarComponent.GetShieldSpriteName(titleId, false);
        SetSeparateMaterial(1, BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName + "_alpha8", "newui_titles"));

        // Sprite heights are scaled into local units, by 0.0006 for the shield and 0.0004 for the
        // hat: a shield 200 high and a hat 100 high give 0.12 + 0.04 + 0.1 = 0.26 as the hat's
        // local y.
        float shieldSize = BundleSprite.GetSpriteSize("Titles", AvatarComponent.GetShieldSpriteName(titleId, false), "newui_titles").y * 0.0006f;
        float titleSize = BundleSprite.GetSpriteSize("Titles", "hat_" + (titleId - 1).ToString(), "newui_titles").y * 0.0004f;

        hatSpriteName = "hat_" + (titleId - 1).ToString();
        SetSeparateMaterial(2, BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName + "_alpha8", "newui_titles"));
        additionalRenderers[2].transform.localPosition = new Vector3(0.0f, titleSize + shieldSize + 0.1f, 0.0f);
        return mainIconObject;
    }
    // Creates Monster 
    private GameObject CreateMonsterIcon(string objName, int monsterId, int colorId)
    {
        // Renderer 0 holds the monster avatar, 1 its big shield and 2 the shield background, which
        // is then tinted from the avatar data.
        mainIconObject.name = objName;

        AvatarData monsterAvatar = new AvatarData(AvatarData.Type.Monster, monsterId, colorId);
        string hatSpriteName = monsterAvatar.GetAvatarSpriteName();
        SetSeparateMaterial(0, BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName + "_alpha8", "newui_titles"));

        bool isBigMonster = true;
        hatSpriteName = AvatarComponent.GetShieldSpriteName(monsterId, isBigMonster);
        SetSeparateMaterial(1, BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName + "_alpha8", "newui_titles"));
        hatSpriteName = AvatarComponent.GetShieldBackgroundSpriteName(monsterId, isBigMonster);
        SetSeparateMaterial(2, BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", hatSpriteName + "_alpha8", "newui_titles"));
        additionalRenderers[2].color = AvatarComponent.GetShieldBackgroundColor(monsterAvatar);
        return mainIconObject;
    }

    // Creates Knight battle
    private GameObject CreateKnightBattleIcon(string objName, Color color)
    {
        // Renderer 0 holds the battle sprite and renderer 1 its background, tinted with the
        // point's iconColor.
        mainIconObject.name = objName;

        SetSeparateMaterial(0, knightIcon[0], knightIcon[1]);
        SetSeparateMaterial(1, knightIconBack[0], knightIconBack[1]);

        // Setup color for knight battle marker
        additionalRenderers[1].color = color;
        return mainIconObject;
    }

    // creates rendom battle objects
    private GameObject CreateRandomBattleIcon(string objName)
    {
        // Only renderer 0 is filled; any other additional renderers keep their prefab sprites.
        mainIconObject.name = objName;

        SetSeparateMaterial(0, randomIcon[0], randomIcon[1]);
        return mainIconObject;
    }

    // creates knight tournament battle objects
    private GameObject CreateKnightTournamentBattleIcon(string objName)
    {
        mainIconObject.name = objName;

        SetSeparateMaterial(0, knightTournamentIcon[0], knightTournamentIcon[1]);
        return mainIconObject;
    }

    // creates guardian battle objects
    private GameObject CreateGuardianBattleIcon(string objName)
    {
        mainIconObject.name = objName;

        SetSeparateMaterial(0, guardianIcon[0], guardianIcon[1]);
        return mainIconObject;
    }

    // Creates Tournament battle
    private GameObject CreateTournamentBattleIcon(string objName, Color color)
    {
        // Renderer 0 holds the tournament sprite and renderer 1 its background, tinted with the
        // point's iconColor.
        mainIconObject.name = objName;

        SetSeparateMaterial(0, tournamentIcon[0], tournamentIcon[1]);
        SetSeparateMaterial(1, tournamentIconBack[0], tournamentIconBack[1]);

        // Setup color for tournament battle marker
        additionalRenderers[1].color = color;
        return mainIconObject;
    }

    /// <summary>
    /// Submethod for fast unlock-icons creation
    /// </summary>
    private GameObject CreateFilledIcon(string objName, Sprite[] slicePartTexture, Sprite[] iconTexture, Sprite[] iconTextureUsed)
    {
        // Layers of the shared filled template: 0 is the common background, 1 the type's coloured
        // slice (green for gold, orange for crystals, violet for chest, black for wheel), 2 the
        // inactive icon and 3 the active one, each set from a colour sprite and its alpha partner.
        mainIconObject.name = objName;

        SetSeparateMaterial(0, resBackground[0], resBackground[1]);
        SetSeparateMaterial(1, slicePartTexture[0], slicePartTexture[1]);
        SetSeparateMaterial(2, iconTexture[0], iconTexture[1]);
        SetSeparateMaterial(3, iconTextureUsed[0], iconTextureUsed[1]);
        return mainIconObject;
    }
    #endregion

	/// <summary>
	/// Register delegate for marker's click.
	/// </summary>
	private void RegisterDelegate(MouseInput.ButtonClickDelegate action)
	{
		// GuideBattle points get no click handler; all others are stored under the GameObject
		// name, replacing any handler already registered under that name.
		if(linkToMapPoint.type != MapInfo.MapPointsType.GuideBattle)
		{
			MouseInput.registeredButtons[this.name] = action;
		}
	}
	
	/// <summary>
	/// Set separate renderer's material for Marker
	/// </summary>
	public void SetSeparateMaterial(int rendererIndex, Sprite rgbSprite, Sprite alphaSprite)
	{
		// Index form used by the icon builders; the index must lie within additionalRenderers.
		SetSeparateMaterial(additionalRenderers[rendererIndex], rgbSprite, alphaSprite);
	}
	
    /// <summary>
    /// Splits a sprite across two textures: the colour atlas goes on the renderer and the alpha
    /// atlas into _AlphaTex, with _SpriteData holding an offset (x, y) and a scale (z, w) such that
    /// a colour UV times the scale plus the offset lands on the matching point of the alpha sprite.
    /// </summary>
    public void SetSeparateMaterial(SpriteRenderer renderer, Sprite rgbSprite, Sprite alphaSprite)
    {
        renderer.sprite = rgbSprite;

        // A colour atlas 1024 wide over an alpha atlas 512 wide gives scale 0.5; with the colour
        // sprite at x 256 (u 0.25) and the alpha sprite at x 128 (u 0.25), the offset is 0.25 -
        // 0.25 * 0.5 = 0.125, and 0.25 * 0.5 + 0.125 = 0.25 hits the alpha corner.
        float textureScaleWidth = (float)rgbSprite.texture.width / (float)alphaSprite.texture.width;
        float textureScaleHeight = (float)rgbSprite.texture.height / (float)alphaSprite.texture.height;
        renderer.material.SetTexture("_AlphaTex", alphaSprite.texture);
        renderer.material.SetVector("_SpriteData", new Vector4((float)alphaSprite.textureRect.x / (float)alphaSprite.texture.width - (float)rgbSprite.textureRect.x / (float)rgbSprite.texture.width * textureScaleWidth,
                    (float)alphaSprite.textureRect.y / (float)alphaSprite.texture.height - (float)rgbSprite.textureRect.y / (float)rgbSprite.texture.height * textureScaleHeight,
                    textureScaleWidth, textureScaleHeight));
        // On low-RAM devices the renderer's current scale doubles on every call, so calling this
        // twice on the same renderer quadruples it.
        if (BundleManager.isLowRamDevice)
        {
            renderer.transform.localScale = renderer.transform.localScale * 2;
        }
	}
    #region MonoBehaviour methods
    /// <summary>
    /// Runs when the template copy is instantiated active, before Create sets any other field.
    /// </summary>
    private void Awake()
    {
        markerTransform = transform;
    }

    /// <summary>
    /// Only 3D markers, or 2D markers with a UV slice, react to timers, which keeps linkToUVScript
    /// non-null on the 2D paths of UpdateMarkersFullness.
    /// </summary>
    private void Update()
    {
		if(this.gameObject.activeSelf && linkToMapPoint != null)
		{
            if (is3dMarker || linkToUVScript != null)
            {
                // A timer entry means the point is recharging: the resource effect is hidden on
                // unlocked Gold and Crystals, and progress is read from the stored end time.
                if (PlayerData.preferences != null &&
                            PlayerData.preferences.mapTimers != null &&
                            PlayerData.preferences.mapTimers.ContainsKey(linkToMapPoint.id))
                {
                    // Disable button effect on this marker
                    if (isLocked == false && buttonEffect != null)
                    {
                        if (linkToMapPoint.type == MapInfo.MapPointsType.Gold || linkToMapPoint.type == MapInfo.MapPointsType.Crystals)
                        {
                            // Only Gold and Crystals have button effect
                            // This if loop will be false, when button effect is OFF
                            if (buttonEffect.IsVisibe == true)
                            {
                                buttonEffect.ShowButtonEffect(ButtonEffects.EffectType.Resources, false);
                            }
                        }
                    }
                    UpdateMarkersFullness(PlayerData.preferences.mapTimers[linkToMapPoint.id]);
                }
                else
                {
                    // Without a timer the point is ready: 3D markers show the full model (code 2),
                    // or hide it with -1 while locked, and the call returns at once for 2D
                    // markers; the resource effect is then shown again on unlocked Gold and
                    // Crystals.
                    SetModelFullness(isLocked ? -1 : 2);
                    if (linkToMapPoint.type == MapInfo.MapPointsType.Gold || linkToMapPoint.type == MapInfo.MapPointsType.Crystals)
                    {
                        // Only Gold and Crystals have button effect
                        // Logic: If button effect is enabled and button is not locked then
                        // Button Effect visibnle must be false!
                        // This if loop will be TRUE, when button effect is OFF
                        if (isLocked == false && buttonEffect != null && buttonEffect.IsVisibe == false)
                        {
                            buttonEffect.ShowButtonEffect(ButtonEffects.EffectType.Resources, true);
                        }
                    }
                }
            }
		}
    }
    #endregion

#region Properities and methods, that are working with locking/unlocking marker
    /// <summary>
    /// Gets what status whether the icon is locked.
    /// </summary>
    /// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
    public bool IsLocked
    {
        get
        {
            return isLocked;
        }
        set
        {
            // Only real changes do any work. 3D markers store the value and hide the model when
            // locking; unlocking leaves the model hidden until Update sets a new fullness.
            if (isLocked != value)
            {
                if (is3dMarker)
                {
                    isLocked = value;
                    if (isLocked)
                    {
                        SetModelFullness(-1);
                    }
                }
                else if (icon != null)
                {
                    // 2D markers need the icon; when it is null the value is not stored at all, so
                    // IsLocked keeps reading the old state. The renderers are collected once and
                    // cached.
                    if (renderers == null) renderers = icon.GetComponentsInChildren<SpriteRenderer>();
                    if (renderers != null)
                    {
                        isLocked = value;

                        // Setup "grayscale" property to materials!
                        if (isLocked)
                        {
                            for (int iterator = 0; iterator < renderers.Length; iterator++)
                            {
                                // Only materials that expose _IsNeedSepia are touched: 1 greys
                                // them while locked, and 0 restores colour.
                                if (renderers[iterator].material.HasProperty("_IsNeedSepia"))
                                {
                                    renderers[iterator].material.SetFloat("_IsNeedSepia", 1.0f);
                                }
                            }
                        }
                        else
                        {
                            for (int iterator = 0; iterator < renderers.Length; iterator++)
                            {
                                if (renderers[iterator].material.HasProperty("_IsNeedSepia"))
                                {
                                    renderers[iterator].material.SetFloat("_IsNeedSepia", 0.0f);
                                }
                            }
                        }
                    }
                }
                // The blink object is toggled on every changed value, even when a 2D marker
                // without an icon kept its old state.
                if (blinkObject != null)
                {
                    blinkObject.SetActive(!value);
                }
            }
        }
    }

    /// <summary>
    /// Plays a collect effect for an award of delta: an emitter prefab destroyed after 2 seconds
    /// and a floating number label. Crystals use the crystal emitter and green text, and every
    /// other type uses gold and yellow.
    /// </summary>
    public void MakeFirework(int delta)
    {
        string emitterName = "GoldEmitter";
        if (this.linkToMapPoint.type == MapInfo.MapPointsType.Crystals)
        {
            emitterName = "CrystalEmitter";
        }
        

        GameObject firework = Instantiate(Resources.Load("Prefabs/" + emitterName)) as GameObject;
        Destroy(firework, 2.0f);
        // The marker's world position goes to screen space through the map camera and back into
        // the world of the orthographic camera, then is lifted by 0.5 so the effect appears above
        // the marker.
        Vector3 screenPosition = MapController.instance.mapCamera.WorldToScreenPoint(transform.position);
        Vector3 finalPosition = SpriteCreator.orthoCamera.ScreenToWorldPoint(screenPosition);
        finalPosition.y += 0.5f;
        firework.transform.position = finalPosition;

        Color textColor = Color.yellow;
        if (linkToMapPoint.type == MapInfo.MapPointsType.Crystals)
        {
            textColor = Color.green;
        }
        GameObject label  = SpriteCreator.createTextLabel("AwardCount", delta.ToString(), 0.15f, TextAnchor.MiddleCenter, TextAlignment.Center, textColor);
        label.transform.position = finalPosition;
        Vector3 tempPosition = label.transform.position;

        // First stage, one second long: the label scales from 0 to 1 with SmoothStep and rises one
        // unit, and its finish callback chains the second stage.
        Timer.Add(1f, 
            delegate(float animationTime)
            {

                float scale = Mathf.SmoothStep(0, 1.0f, animationTime);
                label.transform.localScale = new Vector3(scale, scale, scale);
                label.transform.localPosition = new Vector3(tempPosition.x, tempPosition.y + 1 * animationTime, tempPosition.z);
            },
            delegate()
            {
                // Second stage: the label shrinks from 1 to 0.75, rises another unit from where
                // the first stage ended, and after a third of the stage fades out linearly, so a
                // time of 0.6667 gives alpha 1 - 0.3333 / 0.6667 = 0.5; the final callback
                // destroys it.
                Timer.Add(1f,
                delegate(float animationTime2)
				{

					float scale = Mathf.SmoothStep(1.0f, 0.75f, animationTime2);
					label.transform.localScale = new Vector3(scale, scale, scale);

					if (animationTime2 >= 0.3333f)
					{
						Renderer r = label.GetComponent<Renderer>();

						Color c = r.material.color;
						c.a = 1.0f - (animationTime2 - 0.3333f) / 0.6667f;
						r.material.color = c;
                           
					}

					label.transform.localPosition = new Vector3(tempPosition.x, tempPosition.y + 1 + 1 * animationTime2, tempPosition.z);

				},
                delegate()
                {
                    Destroy(label);
                });
            });
    }

    /// <summary>
    /// Gets or sets the value that indicates whether the icon is hided.
    /// </summary>
    /// <value><c>true</c> if hided; otherwise, <c>false</c>.</value>
	public bool IsHided
	{
		// Hiding deactivates the GameObject, which also stops Update for this marker.
		get => !gameObject.activeSelf;
		set => gameObject.SetActive(!value);
	}
#endregion

    /// <summary>
    /// This function change marker's icon near map point timer
    /// </summary>
    public void UpdateMarkersFullness(System.DateTime timer)
    {
        
        // timer is the point's ready time, so the remaining seconds are its distance from now, and
        // the award built up so far is the elapsed share of delay times awardCount. With delay
        // 600, 150 seconds left and 20 awards: (600 - 150) / 600 * 20 = 15.
        float oneResourcePointTime = linkToMapPoint.delay;
        float resourceMinigameTime = (float)timer.Subtract(System.DateTime.Now).TotalMilliseconds / 1000.0f;

        float currentAwardCount = ((oneResourcePointTime - resourceMinigameTime) / oneResourcePointTime) * (float)linkToMapPoint.awardCount;
        if (is3dMarker)
        {
            if (isLocked == false)
            {
                float currentAwardPart = currentAwardCount / (float)linkToMapPoint.awardCount;
                // Chests always show model 0; for the example above, CalculateFullness(15, 0.75)
                // gives 1. Locked 3D markers keep their current model.
                SetModelFullness(linkToMapPoint.icon == MapCatalog.IconType.Chest ? 0 : CalculateFullness(currentAwardCount, currentAwardPart));
            }
        }
        else if (resourceMinigameTime > 0)
        {
            // Only reached with linkToUVScript set, since Update calls here for 2D markers only
            // when it exists.
            linkToUVScript.SetUVSlice((oneResourcePointTime - resourceMinigameTime) / oneResourcePointTime);

            if (linkToMapPoint.type == MapInfo.MapPointsType.Gold ||
                        linkToMapPoint.type == MapInfo.MapPointsType.Crystals)
            {
                // Gold and Crystals switch to the used icon once more than one award has built up
                // and back otherwise; the activeSelf checks make the switch happen only on a
                // change.
                if (currentAwardCount > 1)
                {
                    if (usedMarkerIcon != null && notUsedMarkerIcon != null && usedMarkerIcon.activeSelf == false)
                    {
                        usedMarkerIcon.SetActive(true);
                        notUsedMarkerIcon.SetActive(false);
                    }
                }
                else
                {
                    if (usedMarkerIcon != null && notUsedMarkerIcon != null && notUsedMarkerIcon.activeSelf == false)
                    {
                        usedMarkerIcon.SetActive(false);
                        notUsedMarkerIcon.SetActive(true);
                    }
                }
            }
        }
        else
        {
            // Time is up: the slice fills, the timer entry is removed so the next Update takes the
            // ready branch, and the used icon appears with a pulse.
            linkToUVScript.SetUVSlice(1);
            PlayerData.preferences.mapTimers.Remove(linkToMapPoint.id);

            // Disable not used marker icon and enable "not ready to use resource"
            if (usedMarkerIcon != null && notUsedMarkerIcon != null && usedMarkerIcon.activeSelf == false)
            {
                usedMarkerIcon.SetActive(true);
                notUsedMarkerIcon.SetActive(false);

                Timer.Add(0.3f, delegate(float animationTime)
                {
                    if (usedMarkerIcon != null)
                    {
                        // Over 0.3 seconds the scale follows 1 + 0.35 * sin(pi * t), peaking at
                        // 1.35 midway and returning to 1; the null checks cover a marker destroyed
                        // during the animation, and the end callback resets the scale to exactly
                        // one.
                        float scale = 1.0f + 0.35f * Mathf.Sin(Mathf.PI * animationTime);
                        usedMarkerIcon.transform.localScale = new Vector3(scale, scale, scale);
                    }
                },
                delegate()
                {
                    if (usedMarkerIcon != null)
                    {
                        usedMarkerIcon.transform.localScale = Vector3.one;
                    }
                });
            }
        }
    }

    /// <summary>
    /// Returns -1 below one whole award and 0 otherwise, raised to 1 when over half the cycle has
    /// passed with more than 5 awards and to 2 when over 0.9 has passed with more than 10. For
    /// example, 15 awards at 0.95 gives 2, while 4 awards at 0.95 gives 0.
    /// </summary>
    private int CalculateFullness(float currentAwardCount, float currentAwardPart)
    {
        int fullnessCode = -1;
        if (currentAwardCount >= 1.0f)
        {
            fullnessCode = 0;

            if (currentAwardPart > 0.5f && currentAwardCount > 5)
            {
                fullnessCode = 1;
            }
            if (currentAwardPart > 0.9f && currentAwardCount > 10)
            {
                fullnessCode = 2;
            }
        }
        return fullnessCode;
    }

    /// <summary>
    /// -2 means no model has been chosen yet, -1 means hidden, and 0 and up name the active
    /// model_fullness entry; SetModelFullness compares against it to skip repeated codes.
    /// </summary>
    public int fullness_index = -2;

    /// <summary>
    /// Applies a fullness code to a 3D marker and does nothing on 2D ones.
    /// </summary>
    public void SetModelFullness(int new_fullness_index)
    {
        if (is3dMarker)
        {
            // Chests use a single model, so any positive code becomes 0.
            if ((linkToMapPoint.icon == MapCatalog.IconType.Chest) &&
                new_fullness_index > 0)
            {
                new_fullness_index = 0;
            }
            if (fullness_index != new_fullness_index)
            {
                bool shown = false;
                // Code -1 skips the loop and leaves the model objects as they were, with hiding
                // done by the scale or HideResourceIcon below; a code with no matching entry turns
                // every model off and leaves shown false.
                if (new_fullness_index != -1)
                {
                    for (int iter = 0; iter < model_fullness.Length; iter++)
                    {
                        bool active_need = (iter == new_fullness_index);
                        model_fullness[iter].SetActive(active_need);
                        if (active_need)
                        {
                            shown = true;
                            // The renderer list is rebuilt for the newly active model, taking all
                            // child mesh renderers for a chest and only the root one otherwise,
                            // before SetCutomLightForMarker is called with this marker.
                            _3d_marker_renderers.Clear();
                            if (linkToMapPoint.icon == MapCatalog.IconType.Chest)
                            {
                                _3d_marker_renderers.AddRange(model_fullness[iter].GetComponentsInChildren<MeshRenderer>());
                            }
                            else
                            {
                                _3d_marker_renderers.Add(model_fullness[iter].GetComponent<MeshRenderer>());
                            }
                            MapController.SetCutomLightForMarker(this);
                        }
                    }
                }

                // Going from hidden (-1) to any model starts from zero scale and hands the marker
                // to RevealResourceIcon; coming from the initial -2 skips this and keeps the
                // current scale.
                if (new_fullness_index >= 0 && fullness_index == -1)
                {
                    transform.localScale = Vector3.zero;
                    MapController.RevealResourceIcon(this);
                }
                // The first hide after creation just zeroes the scale, and later hides go through
                // HideResourceIcon.
                if (new_fullness_index == -1)
                {
                    if (fullness_index != -2)
                    {
                        MapController.HideResourceIcon(this);
                    }
                    else
                    {
                        transform.localScale = Vector3.zero;
                    }
                }

                fullness_index = new_fullness_index;
                // The collider is enabled only while a model is shown.
                GetComponent<Collider>().enabled = shown;
            }
        }
    }

    // Map point markers
    public static GameObject templateFilled;
    /// <summary>
    /// These 2D template prefabs, together with templateFilled, are set by PreloadTemplates and
    /// cleared by ReleaseTemplates; Create copies them, so they must be loaded before any marker is
    /// built.
    /// </summary>
    public static GameObject templateMonster;
    public static GameObject templateKnight;
    public static GameObject templateTournament;
    public static GameObject templateLord;
    public static GameObject templateGuardian;

    /// <summary>
    /// Taken from the bundle only when is_need_use_3d_markers is set; otherwise they stay null, and
    /// Create does not read them.
    /// </summary>
    public static GameObject template_crystals3d;
    public static GameObject template_gold3d;
    public static GameObject template_chest3d;



    // Resourcess based
    public static Sprite[] resBackground;
    /// <summary>
    /// Colour and alpha pairs (index 0 and 1) for the filled icons' background and coloured slices;
    /// CreateFilledIcon reads both entries.
    /// </summary>
    public static Sprite[] resGreen;
    public static Sprite[] resOrange;
    public static Sprite[] resViolet;
    public static Sprite[] resBlack;

    // Resources icons
    public static Sprite[] resIconGold;
    public static Sprite[] resIconCrystals;
    public static Sprite[] resIconChest;
    public static Sprite[] resIconWheel;

    public static Sprite[] resIconGoldNotActive;
    public static Sprite[] resIconCrystalsNotActive;
    public static Sprite[] resIconChestNotActive;
    public static Sprite[] resIconWheelNotActive;

    // Knight battle icon
    public static Sprite[] knightIcon;
    public static Sprite[] knightIconBack;

    // Tournament battle icon
    public static Sprite[] tournamentIcon;
    public static Sprite[] tournamentIconBack;

    // Guardian battle icon
    public static Sprite[] guardianIcon;

    // Random multiplayer battle icon
    public static Sprite[] randomIcon;

    public static Sprite[] knightTournamentIcon;

    // Hihglights icons
    public static Sprite[] highlightsIcon;
#endregion

#region Marker's work properities
    /// <summary>
    /// Read by both PreloadTemplates and Create and must hold the same value for both, since Create
    /// copies the 3D templates that are loaded only when it was true.
    /// </summary>
    public static bool is_need_use_3d_markers = false;
#endregion
}
