/*
 * Shop entry screen with six category buttons that open the matching shop section menus, and
 * badges that count new content in four equipment categories. Init stores the registered instance
 * in a static field, which the static UpdateUIContent and OnResize then use; OnDestroy clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopEntryLayer : BaseLayer {
	public static ShopEntryLayer instance;

	public Button buttonArmors;
	public Button buttonSwords;
	public Button buttonShields;
	public Button buttonSkins;
	public Button buttonSkills;
	public Button buttonResources;

	public BadgeLabel armor_badge; 
	public BadgeLabel swords_badge; 
	public BadgeLabel shields_badge; 
	public BadgeLabel skins_badge; 

    public RawImageUV[] resizedImagesScript;

	protected override void Init() {
		// The instance is taken from the layer registry, so other code can call UpdateUIContent
		// without holding a reference.
		instance = registered_layers[typeof(ShopEntryLayer)] as ShopEntryLayer;

		instance.buttonArmors.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionArmorMenu>();
		});
		
		instance.buttonSwords.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionSwordsMenu>();
		});               
		
		instance.buttonShields.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionShieldsMenu>();
		});                                            
		
		instance.buttonSkins.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionSkinsMenu>();
		});
		
		instance.buttonSkills.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionSkillsMenu>();
		});
		
		instance.buttonResources.onClick.AddListener(()=>{
			BaseMenu.Show<ShopSectionMoneyMenu>();
		});
    }

    /// <summary>
    /// Recomputes each RawImageUV's image size, but only while the layer is displayed.
    /// </summary>
    protected override void OnResize(){
        if (IsDisplayed(instance)==true)
        {
            for(int i = 0; i < resizedImagesScript.Length; i++)
                resizedImagesScript[i].GetImageSize();
        }
    }
	
	protected override void OnShow() {
		UpdateUIContent();
        OnResize();
    }

	protected override void OnFinishHiding() {
		// Releases the shop-entry icon sprite asset once the hide finishes.
		BundleSprite.RemoveAsset ("ItemsIcons_ShopEntry");
	}

	/// <summary>
	/// Does nothing unless the layer is displayed. Skills and resources have no badge.
	/// </summary>
	public static void UpdateUIContent() {
		if (IsDisplayed(instance)) {
			instance.armor_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Armor));
			instance.swords_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Weapon));
			instance.shields_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Shield));
			instance.skins_badge.SetNumber(GamePreferences.NewContentCountFor(ItemType.Skin));
		}
	}

    void OnDestroy() {
		instance = null;
	}
}
