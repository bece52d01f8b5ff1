/*
 * Shows the details of one equipment item: its full image (sepia-tinted when the item is
 * unavailable), caption, description, level, cost, and the buy, equip, unequip and upgrade
 * buttons. Up to three side-by-side panels of the currently equipped armor, weapon and shield can
 * be shown below it for comparison. The displayed item and the equipped-panel flags live in static
 * fields, which the static methods use through the single `instance`. UpdateItemState rebuilds the
 * view from `edata`, and SetCost must run only after `edata` is set because it reads it. Update
 * polls the upgrade timer so the countdown text changes once per second.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ItemDetailsLayer : BaseLayer {

	private static Material _material_sepia = null;

	/// <summary>
	/// Outside play mode the material is loaded on every access and never cached. In play mode the
	/// first load is kept in `_material_sepia` and reused.
	/// </summary>
	public static Material material_sepia {
		get {
			if (!Application.isPlaying) {
				return Resources.Load("Images/skills/ContrastGreySepia") as Material;
			}
			if(_material_sepia != null)
			{
				return _material_sepia;
			}
			else
			{
				return _material_sepia = Resources.Load("Images/skills/ContrastGreySepia") as Material;
			}
		}
	}

	public static ItemDetailsLayer instance;

	public ImageLoader imgLoader_back;
	public Image img_border;
	public Button button_buy;
	public Button button_equip;
	public Button button_unequip;
	public Button button_upgrade;
	public Text text_condition;
	public Image img_cost_gold;
	public Image img_cost_crystals;
	public Text text_cost;

	public Text text_trade;
	public Text text_upgrade_cost;
	public Text txt_btn_equip;
	public Text txt_btn_unequip;

	public ObjectsTimeSwap timeswap_trade;

	public ScrollRect description_scroll;
	public Text text_caption;
	public Text text_description;

	public Text text_condition1;

	public Text upgradeValueLabel;
	public Text levelLabel;

	public Text text_equipped;
	public RectTransform equipped_panel;

	public GraphicAligner cost_align;

	/// <summary>
	/// This is the item currently shown. UpdateItemState, SetCost, Update and the button handlers
	/// all read it, and OnFinishHiding clears it.
	/// </summary>
	public static EquipmentData edata = null;
	/// <summary>
	/// These three flags choose which equipped-item panels UpdateEquippedContent builds. They are
	/// reset to false when the layer finishes hiding.
	/// </summary>
	public static bool is_show_equipped_armor = false;
	public static bool is_show_equipped_shield = false;
	public static bool is_show_equipped_weapon = false;

	public Text unavailableCostText;
	public GraphicAligner unavailableAlignScript;


	protected override void Init() {
		instance = this;
	}

	/// <summary>
	/// The flags are cleared before UpdateEquippedContent runs, so that call only destroys the
	/// existing panels and adds none.
	/// </summary>
	protected override void OnFinishHiding() {
		is_show_equipped_armor = false;
		is_show_equipped_shield = false;
		is_show_equipped_weapon = false;
		UpdateEquippedContent();
		edata = null;
	}
	
	protected override void OnShow() {
		OnResize();
	}
	protected override void OnResize() {
		UpdateEquippedSizes();
		upgradeValueLabel.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		text_trade.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		text_upgrade_cost.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		txt_btn_equip.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		text_cost.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect (55, 65);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
		text_condition.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
		text_equipped.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
		text_condition1.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
	}
	/// <summary>
	/// Stores the flags and rebuilds the panels at once. For example, (true, false, true) shows the
	/// equipped armor panel followed by the equipped weapon panel.
	/// </summary>
	public static void SetEquippedContent(bool show_equipped_armor=false, bool show_equipped_shield=false, bool show_equipped_weapon=false) {
		is_show_equipped_armor = show_equipped_armor;
		is_show_equipped_shield = show_equipped_shield;
		is_show_equipped_weapon = show_equipped_weapon;
		UpdateEquippedContent();
	}

	/// <summary>
	/// All existing panels are destroyed first, so repeated calls never stack duplicates. The
	/// panels are then added in a fixed order (armor, weapon, shield), using the level of the item
	/// the player has equipped in each slot.
	/// </summary>
	public static void UpdateEquippedContent() {
		for (int i = 0; i < equipped_list.Count; ++i) {
			Destroy (equipped_list[i].gameObject);
		}
		equipped_list.Clear ();
		if (is_show_equipped_armor) {
			int level = ArmorCatalog.catalog [PlayerData.preferences.equippedArmor].itemLevel;
			AddEquipped (EquipmentData.DataForArmor(level));
		}
		if (is_show_equipped_weapon) {
			int level = WeaponCatalog.catalog [PlayerData.preferences.equippedWeapon].itemLevel;
			AddEquipped (EquipmentData.DataForSword(level));
		}
		if (is_show_equipped_shield) {
			int level = ShieldCatalog.catalog [PlayerData.preferences.equippedShield].itemLevel;
			AddEquipped (EquipmentData.DataForShield(level));
		}
	}

	public void OnTradeButton() {
		TradeOperation.StartTrade (edata);
	}

	public void OnEquipButton() {
		PlayerData.preferences.EquipSkin (edata);
	}

	/// <summary>
	/// The unequip button is hidden at once. The view is refreshed only after SendCharacterInfo
	/// calls back, and UpdateItemState with no argument redraws the same `edata`.
	/// </summary>
	public void OnUnEquipButton() {
		instance.button_unequip.gameObject.SetActive(false);
		InventoryHelper.UnEquipSkin();
		PlayerData.preferences.SendCharacterInfo(jsonString => {
			UpdateItemState();
		});
	}

	/// <summary>
	/// This holds the last remaining-seconds value that was drawn, so the timer text is rebuilt
	/// only when the whole-second value changes (for example 125 to 124), not on every frame.
	/// </summary>
	int current_upgrage_seconds = 0;

	void Update() {
		if (edata.isUpgradingNow) {
			int seconds = edata.remainSecondsToUpgrade;
			if (current_upgrage_seconds != seconds) {
				current_upgrage_seconds = seconds;
				UpdateTimerText();
			}
		}
	}

	/// <summary>
	/// While an upgrade runs, the condition line shows the build-time label and the remaining time,
	/// and the cost is shown with `is_show_gold` false, so the crystal icon appears. Once the
	/// upgrade ends, the line is cleared.
	/// </summary>
	private void UpdateTimerText() {
		if (edata.isUpgradingNow) {
			text_condition1.text = Localizations.GetString(LocalizationEnum.BuildTime, 0) + " " + EquipmentMenu.ConvertSecondsToText(edata.remainSecondsToUpgrade);
			SetCost(edata.currentCost, false);
		} else {
			text_condition1.text = string.Empty;
		}
	}

	/// <summary>
	/// Does nothing unless the layer is displayed. With a null argument it redraws the previously
	/// stored `edata`, so callers can refresh without knowing the item.
	/// </summary>
	public static void UpdateItemState(EquipmentData details_data=null) {
		if (!IsDisplayed(instance)) {
			return;
		}

		if(details_data!=null){
			edata = details_data;

		}
		details_data = edata;
		
		// Every text is cleared and every button hidden first. The branches below then only switch
		// on what applies, so state from a previously shown item cannot remain.
		instance.text_caption.text = string.Empty;
		instance.text_description.text = string.Empty;
		instance.text_condition1.text = string.Empty;
		instance.text_condition1.color = Color.white;

		instance.text_condition.gameObject.SetActive (false);
		instance.button_buy.gameObject.SetActive (false);
		instance.button_equip.gameObject.SetActive (false);
		instance.button_unequip.gameObject.SetActive (false);
		instance.button_upgrade.gameObject.SetActive (false);

		instance.text_trade.text = string.Empty;
		instance.upgradeValueLabel.gameObject.SetActive(false);

		if(details_data!=null){
			// RemoveNewContent returns true when it actually cleared a "new" mark. Only in that
			// case are preferences saved and the badges refreshed.
			if(GamePreferences.RemoveNewContent(details_data.itemType,details_data.itemId)){
				GamePreferences.SavePreferences();
				GamePreferences.UpdateNewContentUIBadges();
			}
			BundleSprite back_sprite = details_data.BSpriteForFullImage();
			instance.imgLoader_back.gameObject.SetActive(true);
			instance.imgLoader_back.bundleName = back_sprite.bundle_name;
			instance.imgLoader_back.assetName = back_sprite.asset_name;
			instance.imgLoader_back.imageName = back_sprite.texture_name;
			instance.imgLoader_back.ShowImage();
			instance.imgLoader_back.ImageComponent.material = details_data.isItemAvailable ? null : material_sepia;
			
			instance.text_caption.text = details_data.GetLocalizedName().Replace("\n"," ");
			if (details_data.modelPart == ModelPart.Shield) {
				instance.text_description.text = details_data.GetLocalizedDescriptionCombined(string.Empty);
				instance.text_description.text += details_data.GetShieldHealthBonus();								
			} else {
				instance.text_description.text = details_data.GetLocalizedDescriptionCombined(string.Empty);
			}
			if (instance.levelLabel != null) {
				if (details_data.itemType == ItemType.Weapon || details_data.itemType == ItemType.Shield || details_data.itemType == ItemType.Skill || details_data.itemType == ItemType.Armor) {
					instance.levelLabel.text = Localizations.GetString(LocalizationEnum.LevelLabel,0).ToLower() + " "+ details_data.itemLevel.ToString();
				} else {
					instance.levelLabel.text = string.Empty;
				}
			}

			// The description is resized to its preferred height. If that height is shorter than
			// the scroll view, movement is Clamped so short text does not bounce, and otherwise it
			// is Elastic.
			var dlineHeight = instance.text_description.preferredHeight;
			var scrollviewHeight = instance.description_scroll.GetComponent<RectTransform>().sizeDelta.y;
			instance.text_description.rectTransform.sizeDelta = new Vector2(0, dlineHeight);

			instance.description_scroll.movementType = dlineHeight < scrollviewHeight ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;
			instance.unavailableAlignScript.gameObject.SetActive(false);
			// The currency icon follows `costType`: Gold shows gold, and any other type shows
			// crystals.
			SetCost(details_data.currentCost,details_data.costType == EquipmentData.CostType.Gold);

			instance.img_border.gameObject.SetActive (false);

			if (details_data.modelPart == ModelPart.Weapon) {
				instance.upgradeValueLabel.text = Localizations.GetString(LocalizationEnum.UpgradeAttackBonusLabel_ProjectX,0);
			} else if (details_data.modelPart == ModelPart.Armor || details_data.modelPart == ModelPart.Helmet) {
				instance.upgradeValueLabel.text = Localizations.GetString(LocalizationEnum.UpgradeDefenceBonusLabel_ProjectX,0);
			} else {
				// Items that are neither weapons nor armor or helmets get the defence label plus a
				// health line, where #count becomes `healthPerShieldLevel / 4`; for example, 40
				// gives "10".
				instance.upgradeValueLabel.text = Localizations.GetString(LocalizationEnum.UpgradeDefenceBonusLabel_ProjectX,0) + "\n" + Localizations.GetString(LocalizationEnum.UpgradeHealthBonusLabel,0).Replace("#count",(BattleCatalog.healthPerShieldLevel / 4).ToString());
			}

			// For an equippable item: if it is equipped, a skin offers unequip, and a non-skin
			// offers upgrade when a next level exists. If it is not equipped, equip is offered at
			// x 490, or at x 807 when an upgrade button is also shown beside it.
			if (details_data.isCanBeUquipped) {
				if (details_data.isEquipped) {
					if (details_data.isSkin) {
						instance.button_unequip.gameObject.SetActive (true);
					} else {
						if (details_data.isNextUpgradeExist) {
							instance.button_upgrade.gameObject.SetActive(true);
							instance.upgradeValueLabel.gameObject.SetActive(true);
							// The format groups digits with spaces, turning 1234567 into "1 234
							// 567". Trim removes spaces left over when the number is short.
							instance.text_upgrade_cost.text = edata.getNextUpgradeCost.ToString("### ### ##0").Trim();
							// Whether gold covers the upgrade is checked only when the view is
							// built. Unaffordable upgrades show red bold text.
							if(edata.getNextUpgradeCost <= PlayerData.preferences.goldCount){
								instance.button_upgrade.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.white,Color.black);	
							} else {
								instance.button_upgrade.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.red,Color.red,FontStyle.Bold);
							}

						}
					}
				} else {
					instance.button_equip.gameObject.SetActive(true);
					(instance.button_equip.transform as RectTransform).anchoredPosition = new Vector2(490,.4f);

					if(!details_data.isSkin && details_data.isNextUpgradeExist && details_data.isNextUpgradeExist){
						instance.button_upgrade.gameObject.SetActive(true);
						instance.upgradeValueLabel.gameObject.SetActive(true);
						instance.text_upgrade_cost.text = edata.getNextUpgradeCost.ToString("### ### ##0").Trim();
						if(edata.getNextUpgradeCost <= PlayerData.preferences.goldCount){
							instance.button_upgrade.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.white,Color.black);	
						} else {
							instance.button_upgrade.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.red,Color.red,FontStyle.Bold);
						}

						(instance.button_equip.transform as RectTransform).anchoredPosition = new Vector2(807,.4f);
					}
				}
			}

			// An unavailable item that is not mid-upgrade gets a red "not yet available" line in
			// place of the cleared condition text.
			if(!details_data.isUpgradingNow && !details_data.isItemAvailable ){
				instance.text_condition1.text = Localizations.GetString(LocalizationEnum.ItemYetNotAvailable,0);
				instance.text_condition1.color = new Color32(255,30,30,255);
			}
		}
		UpdateEquippedSizes();
	}

	/// <summary>
	/// Panels are owned by this static list. They are destroyed only through UpdateEquippedContent.
	/// </summary>
	public static List<ItemDetailsEquippedComponent> equipped_list = new List<ItemDetailsEquippedComponent>();
	/// <summary>
	/// Creates one panel for `equip_data`, preferring the full image and falling back to the icon.
	/// It then re-lays out all panels so that each takes a third of the panel width: index 0 spans
	/// anchors 0 to 0.3333, and index 2 spans 0.6666 to 0.9999.
	/// </summary>
	public static void AddEquipped(EquipmentData equip_data) {
		ItemDetailsEquippedComponent ic = instance.LoadComponent<ItemDetailsEquippedComponent>();
		RectTransform rt = ic.GetComponent<RectTransform>();
		rt.SetParent(instance.equipped_panel,false);
		BundleSprite _iconSprite = equip_data.BSpriteForIcon ();
		BundleSprite _fullSprite = equip_data.BSpriteForFullImage ();
		ic.imageLoader_main.ShowFromBSprite (_fullSprite ?? _iconSprite);
		ic.text_caption.text = equip_data.GetLocalizedName().ToUpper();
		if (equip_data.modelPart == ModelPart.Shield) {
			ic.text_description.text = equip_data.GetLocalizedDescriptionCombined(string.Empty);
			ic.text_description.text += equip_data.GetShieldHealthBonus();								
		} else {
			ic.text_description.text = equip_data.GetLocalizedDescriptionCombined(string.Empty);
		}
		equipped_list.Add(ic);
		for (int i = 0; i < equipped_list.Count; ++i) {
			equipped_list[i].rtransform.anchoredPosition = new Vector2(0, .5f);
			equipped_list[i].rtransform.anchorMin = new Vector2(0.3333f*i, 0);
			equipped_list[i].rtransform.anchorMax = new Vector2(0.3333f*(i+1), 1);
			equipped_list[i].rtransform.offsetMin = new Vector2(0, 0);
			equipped_list[i].rtransform.offsetMax = new Vector2(0, 0);
			equipped_list[i].Resize();
		}
	}
	
	private static void UpdateEquippedSizes() {
		for (int i = 0; i < equipped_list.Count; ++i) {
			equipped_list[i].Resize();
		}
	}


	/// <summary>
	/// This is shared static state. It records the buy button's affordability from the previous
	/// SetCost call, and the button text is restyled only when the result flips. It starts true, so
	/// the first affordable item keeps the button's existing style.
	/// </summary>
	static bool is_cost_enought = true;
	/// <summary>
	/// A cost of zero or less simply hides the buy button. A positive cost shows the buy button
	/// only for available items or skins; other items get the separate "unavailable" cost display
	/// instead. `is_show_gold` selects whether gold or crystals are compared and which icon shows.
	/// </summary>
	public static void SetCost(int _cost,bool is_show_gold=true) {
		if (_cost > 0) {
			if(edata.isItemAvailable || edata.isSkin){
				instance.button_buy.gameObject.SetActive(true);
				instance.text_cost.text = _cost.ToString ("### ### ##0").Trim ();
				int current_cost = is_show_gold? PlayerData.preferences.goldCount : PlayerData.preferences.crystallsCount;
				if(is_cost_enought != (_cost <= current_cost)){
					is_cost_enought = _cost <= current_cost;
					if(_cost <= current_cost){
						instance.button_buy.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.white,Color.black);	
					} else {
						instance.button_buy.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.red,Color.red,FontStyle.Bold);
					}
				}
				instance.img_cost_gold.gameObject.SetActive(is_show_gold);
				instance.img_cost_crystals.gameObject.SetActive(!is_show_gold);
				instance.cost_align.Align();



				// The trade animation is started only if it is not already playing, so repeated
				// calls each second do not restart it.
				if(!instance.timeswap_trade.is_playing){
					instance.timeswap_trade.Play(true,0);
				}
				// The same button reads "speed up" while an upgrade runs and "buy" otherwise.
				if(edata.isUpgradingNow){
					instance.text_trade.text = Localizations.GetString(LocalizationEnum.SpeedUp,0);
				} else {

					
					instance.text_trade.text = Localizations.GetString(LocalizationEnum.Buy,0);
				}
			} else {
				// not available
				instance.unavailableAlignScript.gameObject.SetActive(true);
				instance.unavailableCostText.text = _cost.ToString ("### ### ##0").Trim ();
				instance.unavailableAlignScript.Align();
			}
		} else {
			instance.button_buy.gameObject.SetActive(false);
		}
	}
}
