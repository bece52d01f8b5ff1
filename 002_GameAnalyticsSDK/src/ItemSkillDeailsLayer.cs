/*
 * Shows the details of one skill card: its two-part image, caption, level description, owned count
 * and a buy button. The buy button is hidden once the owned count reaches the catalog maximum.
 * Pressing on a purchased, unequipped skill greys its image and reports the item, a screen
 * position and the pointer event through the static `point_down_action`. Releasing the mouse
 * restores the colour. UpdateSkillState is the entry point that loads and redraws the skill, and
 * it works only while the layer is displayed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ItemSkillDeailsLayer : BaseLayer {
	public static ItemSkillDeailsLayer instance;
	
	public RawImage img_back;
	public ImageLoader imgLoader_main;
	public ImageLoader imgLoader_bottom;
	public Text text_condition_main;
	public Button button_buy;

	public Image img_cost_gold;
	public Image img_cost_crystals;
	public ObjectsTimeSwap timeswap_trade;
	
	public Text text_trade;

	public ScrollRect description_scroll;
	public Text text_caption;
	public Text text_description;

	public Text text_condition1;
	public Text text_condition2;

	public GraphicAligner cost_align;

	/// <summary>
	/// This callback is cleared whenever the layer finishes hiding, so a caller must set it again
	/// after each show.
	/// </summary>
	public static Action<EquipmentData,Vector2,PointerEventData> point_down_action;
	
	public EquipmentData edata;
	int current_upgrage_seconds = 0;
	
	public ExtEvents pointer_hook;
	
	public GoldDigitsComponent skillsCount;
	static bool is_cost_enought = true;
	
	
	protected override void Init() {
		instance = this;
		
		
		
		// Only unequipped, already purchased skills react to a press. The screen position is that
		// of `img_back`, projected through the canvas camera and multiplied by
		// `SkillsSlotsLayer.shk`.
		pointer_hook.onPointerDown = (eventData) => {
			if(edata.isEquipped == false && edata.isAlreadyBurchased){
				SetTouched();
				if(point_down_action!=null){
					Canvas tmp_canvas = MetaMenu.canvasRect.GetComponent<Canvas>();
					Vector2 sneded_pos = tmp_canvas.worldCamera.WorldToScreenPoint(img_back.rectTransform.position)*SkillsSlotsLayer.shk;
					point_down_action(edata,sneded_pos,eventData);
				}
			}
		};
	}

	bool is_touched = false;
	
	protected override void OnShow() {
		img_back.color = new Color(0,0,0,0);
		is_touched = false;
		text_description.text = string.Empty;
		text_caption.text = string.Empty;
		OnResize();
	}

	/// <summary>
	/// Scrolls the description back to the top for the next show and drops both the item and the
	/// callback.
	/// </summary>
	protected override void OnFinishHiding() {
		point_down_action = null;
		edata = null;
		description_scroll.normalizedPosition = Vector2.one;
	}

	public void OnTradeButton() {
		if (edata != null) {
			TradeOperation.StartTrade(edata);
		}
	}
	
	/// <summary>
	/// When a press ends, the grey tint from SetTouched is removed, but only for unequipped skills,
	/// because equipped ones are meant to stay grey.
	/// </summary>
	void Update() {
		if (is_touched && Input.GetMouseButtonUp (0)) {
			is_touched = false;
			if(edata.isEquipped == false){
				imgLoader_main.SetImageColor(Color.white);
				imgLoader_bottom.SetImageColor(Color.white);
			}
		}
	}
	
	/// <summary>
	/// Images are reloaded only when a different item is passed. A null argument redraws the
	/// current item. Equipped skills are drawn at half brightness unless a touch is in progress.
	/// </summary>
	public static void UpdateSkillState(EquipmentData equip_data=null) {
		if(IsDisplayed(instance)){
			if (equip_data != null && equip_data != instance.edata) {
				instance.edata = equip_data;
				SetMainImage(CardsCatalog.SkillNameById(instance.edata.itemId));
			}
			if (instance.edata != null) {
				instance.SetBuyButtonState();
				instance.skillsCount.number = instance.edata.ItemsCount;
				instance.skillsCount.Create();
				
				instance.text_caption.text = instance.edata.GetLocalizedName();
				instance.text_description.text = BaseSkill.GetSkillLevelDescription(instance.edata.catalogIndex,0);
				instance.text_description.rectTransform.sizeDelta = new Vector2(0, instance.text_description.preferredHeight);
				if(instance.is_touched == false){
					Color _color = Color.white;
					if(instance.edata.isEquipped){
						_color = new Color(0.5f,0.5f,0.5f,1);
					}
					instance.imgLoader_main.SetImageColor(_color);				
					instance.imgLoader_bottom.SetImageColor(_color);				
				}
				
				// Update is called directly so a pending mouse release is handled during this
				// redraw.
				instance.Update ();
			}
		}
	}
	
	
	/// <summary>
	/// The main image and the bottom image use the same base name, with the suffixes "_1" and "_2".
	/// </summary>
	public static void SetMainImage(string image_name) {
		instance.imgLoader_main.imageName = image_name + "_1";
		instance.imgLoader_main.ShowImage ();
		instance.imgLoader_bottom.imageName = image_name + "_2";
		instance.imgLoader_bottom.ShowImage ();
	}
	
	public static void SetTouched() {
		instance.is_touched = true;
		instance.imgLoader_main.SetImageColor(new Color(0.5f,0.5f,0.5f,1));
		instance.imgLoader_bottom.SetImageColor(new Color(0.5f,0.5f,0.5f,1));
	}
	
	public void SetBuyButtonState() {
		if(edata.ItemsCount >= MainCatalog.maxSkillsCount) {
			text_condition_main.gameObject.SetActive(true);
			button_buy.gameObject.SetActive(false);
		} else {
			text_condition_main.gameObject.SetActive(false);
			button_buy.gameObject.SetActive(true);
		}
	}
	
	
	/// <summary>
	/// Refreshes the view only after a successful trade of a skill item.
	/// </summary>
	private static void TradeFinish(bool is_success,EquipmentData equip_data) {
		if (equip_data.itemType == ItemType.Skill && is_success) {
			UpdateSkillState ();
		}
	}
	protected override void OnResize() {
		text_trade.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect (55, 65);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
		text_condition_main.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
		text_condition2.fontSize = DynamicFont.GetFontSizeByAspect (35, 45);
	}
}
