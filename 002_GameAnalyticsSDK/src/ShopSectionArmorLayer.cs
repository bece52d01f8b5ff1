/*
 * Armor shop section that fills a three-column scroll list, one catalog entry per async-load step,
 * and then marks the layer loaded. Cell height follows cell width, so elements stay square, and it
 * is recomputed on resize. The loading state is static, so elements built once stay in the list
 * across later shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSectionArmorLayer : BaseLayer {
	public static ScrollComponent scroll_component;
	/// <summary>
	/// Index of the next ArmorCatalog entry to load. It is static and is reset only in Init.
	/// </summary>
	static int loaded_id;

	static ShopSectionArmorLayer instance = null;

	protected override void Init() {
		instance = this;
		scroll_component = LoadComponent<ScrollComponent>();
		scroll_component.Init(3);
		scroll_component.row_height = 247;
		scroll_component.columns_span = 20;
		scroll_component.rows_span = 20;
		scroll_component.SetModeAuto(false);
		scroll_component.SetIndent(new Vector4(140, 140, 0, 0));
		SetScrollerElementHeight();
		scroll_component.async_load_act = ElementAsyncLoad;
		loaded_id = 0;
	}

	protected override void OnShow() {
		// After the first full load, async_load_act is null, so later shows count as loaded at
		// once.
		is_loaded = scroll_component.async_load_act == null;
		UpdateEquipmentState();
		OnResize();
	}

    protected override void OnResize(){
        if (IsDisplayed(instance)==true && scroll_component!=null)
        {
            SetScrollerElementHeight();
            for(int i = 0; i < scroll_component.elements.Count; i++)
            {
                ShopAmmunitionScrollElement elem = scroll_component.elements[i] as ShopAmmunitionScrollElement;
                elem.SetSize(new Vector2(-scroll_component.columns_span, scroll_component.row_height));
            }
            scroll_component.UpdatecontentSize();
        }
    }

	void ElementAsyncLoad() {
		// An entry whose data comes back null adds no element, but loaded_id still advances, so
		// loading always reaches the end of the catalog.
		EquipmentData edata = EquipmentData.DataForArmor(ArmorCatalog.catalog[loaded_id].itemLevel, 0);
		if (edata!=null) {
			ShopAmmunitionScrollElement elem = ShopAmmunitionScrollElement.Create();
			elem.SetEquipmentData(edata);
			elem.is_unify_size = true;
			scroll_component.AddElement(elem);						
			if (BaseLayer.IsDisplayed<ShopSectionArmorLayer>()) {
				BaseMenu menu = BaseMenu.current_menu;
				if (menu!=null && menu.loading_pool!=null) {
					menu.loading_pool.AddImageLoadersFrom(elem.gameObject);
				}
			}
		}
		loaded_id++;
		if (loaded_id >= ArmorCatalog.catalog.Length) {
			MakeLayerLoaded();
			scroll_component.async_load_act = null;
		}
	}

	/// <summary>
	/// An armor_id of -1 refreshes every element; otherwise only elements whose itemId matches are
	/// refreshed.
	/// </summary>
	public static void UpdateEquipmentState(int armor_id = -1) {
		if (IsDisplayed(instance) && scroll_component!=null) {
			for (int i = 0; i < scroll_component.elements.Count; i++) {
				ShopAmmunitionScrollElement elem = scroll_component.elements[i] as ShopAmmunitionScrollElement;
				if (armor_id < 0 || elem.edata.itemId == armor_id) {
					elem.SetEquipmentData(null);
				}
			}
		}
	}

	void SetScrollerElementHeight() {
		float k = 1;
		// Three columns share the content width minus two column gaps. An 800-wide content rect
		// with span 20 gives (800 - 40) / 3 ≈ 253.3, used for both the width and the row height.
		float w = (scroll_component.contentRect.rect.width - scroll_component.columns_span * 2) / 3;
		float h = w * k;
		scroll_component.row_height = h;
	}
}
