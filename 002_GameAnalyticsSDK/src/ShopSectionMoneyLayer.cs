/*
 * Resource shop section that lists purchase products in rows (battle packs, gold, an optional
 * superpack, crystals) and starts a purchase when an element is selected. OnShow builds parallel
 * product and row lists, and ElementAsyncLoad turns them into scroll elements one per step.
 * OnFinishHiding clears both lists and the scroll, so the next show rebuilds them. ScrollToPart
 * jumps to a part's row, and waits until loading ends when needed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ShopSectionMoneyLayer : BaseLayer {
	public static ScrollComponent scroll_component = null;
	int loaded_id = 0;
	List<PurchaseHelper.GamePurchases> product_list = new List<PurchaseHelper.GamePurchases>();
	List<int> rows_list = new List<int>();
	/// <summary>
	/// Row index of each ShopMoneyMenu part, indexed by the part's int value; OnShow overwrites it.
	/// </summary>
	static int[] part_to_row = new int[]{ 0, 1, 2};
	/// <summary>
	/// Part index waiting to be scrolled to once loading ends; -1 means none.
	/// </summary>
	static int rewind_to = -1;

	protected override void Init() {
		scroll_component = LoadComponent<ScrollComponent>();

		scroll_component.Init(-1);
		scroll_component.row_height = 480;
		scroll_component.columns_span = 14;
		scroll_component.rows_span = 14;
		scroll_component.SetColumnCount(4);
		scroll_component.SetScrollToTop(true);
		scroll_component.SetModeAuto(false);
		scroll_component.is_use_attraction_row_k = true;
		scroll_component.SetIndent(new Vector4(140, 140, 0, 0));
		scroll_component.SetShadow(300, 0);
		scroll_component.select_action = OnSelectStartTrade;
	}

    protected override void OnResize(){
        if (scroll_component!=null)
        {
            for(int i = 0; i < scroll_component.elements.Count; i++)
            {
                MoneyScrollElement elem = scroll_component.elements[i] as MoneyScrollElement;
                elem.back_img.GetComponent<RawImageUV>().GetImageSize();
            }
        }
    }

	protected override void OnShow() {
		// Rows: 0 holds battle packs and 1 holds gold. Row 2 holds the superpack if the player has
		// any purchase, then crystals follow, so crystals land on row 3 with a purchase and on row
		// 2 without.
		int row = 0;
		
		is_loaded = false;
		part_to_row[(int)ShopMoneyMenu.parts.pack] = row;
		for (int i = 0; i < CurrencyCatalog.order_battles.Length; i++)
			AddProductNRow(CurrencyCatalog.order_battles[i], row);
		row++;
		
		part_to_row[(int)ShopMoneyMenu.parts.gold] = row;
		for (int i = 0; i < CurrencyCatalog.order_gold.Length; i++)
			AddProductNRow(CurrencyCatalog.order_gold[i], row);
		row++;
	                                                      
		if (PlayerData.preferences.isHaveAnyPurchase) {
			// Only the first superpack entry is added.
			AddProductNRow(CurrencyCatalog.order_superpack[0], row);
			row++;
		}
		
		part_to_row[(int)ShopMoneyMenu.parts.crystal] = row;
		for (int i = 0; i < CurrencyCatalog.order_crystals.Length; i++)
			AddProductNRow(CurrencyCatalog.order_crystals[i], row);
		row++;
		
		scroll_component.async_load_act = ElementAsyncLoad;
		loaded_id = 0;
		// Clears any earlier scroll request; ScrollToPart calls made after this still wait for the
		// load to end.
		rewind_to = -1;

		GoogleAnalytics.SetScreen("shop_resources");
	}

	/// <summary>
	/// Keeps product_list and rows_list the same length, so index loaded_id pairs a product with
	/// its row.
	/// </summary>
	void AddProductNRow(PurchaseHelper.GamePurchases product, int row) {
		product_list.Add(product);
		rows_list.Add(row);
	}
	
	/// <summary>
	/// Both lists must be emptied here because OnShow appends to them; without this, every product
	/// would appear twice on the next show.
	/// </summary>
	protected override void OnFinishHiding() {
		product_list.Clear();
		rows_list.Clear();
		scroll_component.Clear(true);
	}
	
	/// <summary>
	/// Null selections are ignored, and products with no case here do nothing.
	/// </summary>
	public static void OnSelectStartTrade(ScrollElement element) {
		if (element != null) {
			PurchaseHelper.GamePurchases product = (element as MoneyScrollElement).product;
			switch (product) {
				case PurchaseHelper.GamePurchases.LiveRestore :
					// Life restore is refused with a tip while a health subscription is active, or
					// when lives already reach maxLives plus maxAdditionalLives. Otherwise the
					// purchase dialog opens and the purchase starts.
					if (PlayerData.preferences.healthSubscription != 0) {
						DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.subscription_overrest_warning, 0), 0.8f);
					} else if (PlayerData.preferences.LivesCount >= MainCatalog.maxLives + MainCatalog.maxAdditionalLives) {
						DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.tip_restore_life_available, 0), 0.8f);
					} else {
						BaseLayer.Show<PurchaseProcessDialogLayer>();
						PurchaseHelper.ShopMakePurchase(product);
					}
					break;

				case PurchaseHelper.GamePurchases.WeekLives :
				case PurchaseHelper.GamePurchases.MonthLives :
				case PurchaseHelper.GamePurchases.HalfYearLives :
					// Subscription packs are refused while any health subscription is active.
					if (PlayerData.preferences.healthSubscription != 0) {
						DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.subscription_overrest_warning, 0), 0.8f);
					} else {
						BaseLayer.Show<PurchaseProcessDialogLayer>();
						PurchaseHelper.ShopMakePurchase(product);
					}
					break;

				case PurchaseHelper.GamePurchases.FirstCrystalItem:
				case PurchaseHelper.GamePurchases.SecondCrystalItem:
				case PurchaseHelper.GamePurchases.ThirdCrystalItem:
				case PurchaseHelper.GamePurchases.FourthCrystalItem:
				case PurchaseHelper.GamePurchases.SuperPack:
				case PurchaseHelper.GamePurchases.FirstGoldItem:
				case PurchaseHelper.GamePurchases.SecondGoldItem:
				case PurchaseHelper.GamePurchases.ThirdGoldItem:
				case PurchaseHelper.GamePurchases.FourthGoldItem:
					BaseLayer.Show<PurchaseProcessDialogLayer>();
					PurchaseHelper.ShopMakePurchase(product);
					break;
			}
		}
	}

	public static void ShopExchangeCrystals2Gold(int exch_group) {
		Debug.Log("ShopExchangeCrystals2Gold deprecated");
	}

	void ElementAsyncLoad() {
		// Builds the element for index loaded_id. The scroll component calls this repeatedly until
		// async_load_act is cleared.
		MoneyScrollElement elem = MoneyScrollElement.Create(product_list[loaded_id]);
		elem.is_unify_size = true;
		elem.SetProductNRow(product_list[loaded_id], rows_list[loaded_id]);
		scroll_component.AddElement(elem);						
		if (BaseLayer.IsDisplayed<ShopSectionMoneyLayer>()) {
			BaseMenu menu = BaseMenu.current_menu;
			if (menu!=null && menu.loading_pool!=null) {
				menu.loading_pool.AddImageLoadersFrom(elem.gameObject);
			}
		}
		loaded_id++;
		if (loaded_id >= product_list.Count) {
			scroll_component.async_load_act = null;	
			MakeLayerLoaded ();
            // The resize runs after a 0.01 s timer instead of immediately.
            Timer.Add(0.01f, () =>{ OnResize(); });


			// A part requested during loading is applied now: the view moves to one end with
			// MoveToCeil or MoveToBottom, scrolls to that part's row, and the request is cleared.
			if (rewind_to > -1) {
				if (part_to_row[rewind_to] + 1 / rows_list.Count > 0.5f) 
					scroll_component.MoveToCeil();
				else
					scroll_component.MoveToBottom();
				scroll_component.ScrollToRow(part_to_row[rewind_to]);
				rewind_to = -1;
			}
		}
	}

	/// <summary>
	/// While elements are still loading, the part is stored in rewind_to, and ElementAsyncLoad
	/// applies it after the last element.
	/// </summary>
	public static void ScrollToPart(int _part) {
		if (scroll_component.async_load_act == null) {
			scroll_component.ScrollToRow(part_to_row[_part]);
		}
		else {
			rewind_to = _part;
		}
	}

	/// <summary>
	/// Calls UpdateContent on each element, but only while the layer is displayed.
	/// </summary>
	public static void UpdateUIContent() {
		if (IsDisplayed<ShopSectionMoneyLayer>() && scroll_component!=null) {
			for (int i = 0; i < scroll_component.elements.Count; i++) {
				(scroll_component.elements[i] as MoneyScrollElement).UpdateContent();
			}
		}
	}
}
