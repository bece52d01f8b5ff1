/*
 * Builds the shop and skill screens as BaseLayer subclasses. The four shop section layers each
 * fill a three-column ScrollComponent one element per async_load_act call, advancing a static
 * loaded_id through their list, then mark themselves loaded and set the callback to null; OnShow
 * treats a null callback as "loaded". Their static Update*State methods refresh matching elements,
 * but only while the layer is displayed. SkillsBuyDialogLayer shows the skill stored by
 * ShowForSkill and checks the player's balance before buying. SkillsSlotsLayer runs a per-frame
 * touch state machine that turns a press into a drag of a floating skill image and drops it into a
 * slot, writing the result to PlayerData.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Shop section listing shields, one scroll element per ShieldCatalog entry that yields equipment
/// data.
/// </summary>
public class ShopSectionShieldsLayer: BaseLayer {
	
	/// <summary>
	/// Static so the static UpdateEquipmentState can reach the list without an instance reference.
	/// </summary>
	public static ScrollComponent scroll_component;
	static ShopSectionShieldsLayer instance = null;
	/// <summary>
	/// Index of the next catalog entry to turn into an element; Init resets it to 0.
	/// </summary>
	static int loaded_id;

	
	protected override void Init() {
		instance = this;
		scroll_component = LoadComponent<ScrollComponent>();
		// The 3 matches the division by three in SetScrollerElementHeight.
		scroll_component.Init(3);
		// SetScrollerElementHeight replaces this value a few lines below.
		scroll_component.row_height = 247.0f;
		scroll_component.columns_span = 20.0f;
		scroll_component.rows_span = 20.0f;
		scroll_component.SetModeAuto(false);
		scroll_component.SetIndent(new Vector4(140.0f, 140.0f, 0.0f, 0.0f));


		// Must run after columns_span is set, because the height formula subtracts it.
		SetScrollerElementHeight();
			
		// Each invocation adds at most one element; ElementAsyncLoad sets this to null once the
		// catalog is exhausted.
		scroll_component.async_load_act = ()=>{
			ElementAsyncLoad();
		};
		loaded_id = 0;

	}

	protected override void OnShow() {
		// True only after every catalog entry has been processed, since only then is the callback
		// nulled.
		is_loaded = scroll_component.async_load_act == null;
		UpdateEquipmentState();


		GoogleAnalytics.SetScreen("shop_shield");
	}
	
	protected override void OnResize() {
		
		// Does nothing while hidden; the next OnShow or resize picks up the new size.
		if (IsDisplayed(instance) && scroll_component!=null){
			SetScrollerElementHeight();
			for (int i=0; i<scroll_component.elements.Count; i++){
				ShopAmmunitionScrollElement elem = scroll_component.elements[i] as ShopAmmunitionScrollElement;
				// Every element gets the same recomputed row height, so all rows stay equal.
				elem.SetSize(new Vector2(-scroll_component.columns_span, scroll_component.row_height));
			}
			// Called after the resize loop so the content size reflects the new element heights.
			scroll_component.UpdatecontentSize();
		}

	}
	
	
	
	
	/// <summary>
	/// Looks up data by the catalog entry's itemLevel; when that lookup returns null no element is
	/// added, but loaded_id still advances so loading cannot stall.
	/// </summary>
	void ElementAsyncLoad() {
		
		EquipmentData edata = EquipmentData.DataForShield(ShieldCatalog.catalog[loaded_id].itemLevel);
		
		if (edata!=null){
			ShopAmmunitionScrollElement elem = ShopAmmunitionScrollElement.Create();
			elem.SetEquipmentData(edata);
			elem.is_unify_size = true;
			scroll_component.AddElement(elem);
			
			// Image loaders join the current menu's loading pool only while this layer is on
			// screen.
			if (IsDisplayed<ShopSectionShieldsLayer>()){
				BaseMenu menu = BaseMenu.current_menu;

				if (menu != null && menu.loading_pool!=null)
					menu.loading_pool.AddImageLoadersFrom(elem.gameObject);
			}
		}
		
		loaded_id++;
		// With a five-entry catalog, the fifth call raises loaded_id to 5 and ends loading.
		if (loaded_id >= ShieldCatalog.catalog.Length){
			MakeLayerLoaded();
			scroll_component.async_load_act = null;
		}
		
	}
	
	/// <summary>
	/// The default -1 matches every element; a non-negative id limits the call to elements whose
	/// itemId equals it. Each match receives SetEquipmentData(null).
	/// </summary>
	public static void UpdateEquipmentState(int armor_id = -1) {
		
		if (IsDisplayed(instance) && scroll_component!=null)
			for (int i=0; i<scroll_component.elements.Count; i++){
			ShopAmmunitionScrollElement elem = scroll_component.elements[i] as ShopAmmunitionScrollElement;
			
			if (armor_id<0 || elem.edata.itemId==armor_id)
				elem.SetEquipmentData(null);
		}
		
	}
	
	void SetScrollerElementHeight() {
		
		float scroll_elem_aspect_coeff = 1.0f;
		// Three columns share the width minus two spans. For example, width 1000 and span 20 give
		// (1000 − 40) / 3 = 320, and with a coefficient of 1 the row height is also 320.
		float scroll_platform_width = (scroll_component.contentRect.rect.width - scroll_component.columns_span*2.0f)/3.0f;
		float new_scroll_elem_height = scroll_platform_width * scroll_elem_aspect_coeff;;
		
		scroll_component.row_height = new_scroll_elem_height;
	}
}
/// <summary>
/// Shop section listing skills in MainCatalog.openSkillOrder order and hiding those the player has
/// not opened yet.
/// </summary>
public class ShopSectionSkillsLayer: BaseLayer {
	
	public static ScrollComponent scroll_component;
	public static ShopSectionSkillsLayer instance = null;
	static int loaded_id;
	/// <summary>
	/// When true, the back action jumps to a guardian map point. OnShow resets it to false, so it
	/// has to be set after the layer is shown.
	/// </summary>
	public bool isNeedReturnToGuards = false;
	
	/// <summary>
	/// Init replaces these values with MainCatalog.openSkillOrder, which then shares that same
	/// array.
	/// </summary>
	private int[] loadListIds = new int[]{13,14,15,16,17,18,19,20,21};
	
	protected override void Init() {
		instance = this;
		scroll_component = LoadComponent<ScrollComponent>();
		scroll_component.Init(3);
        // No SetScrollerElementHeight call here, so this row height stays fixed across resizes.
        scroll_component.row_height = 247.25f;
		scroll_component.additional_space = 250;
		scroll_component.SetModeAuto(false);
		scroll_component.SetIndent(new Vector4(140.0f, 140.0f, 0.0f, 0.0f));
		scroll_component.SetShadow(150.0f, 200.0f);
		
		scroll_component.async_load_act = ()=>{
			ElementAsyncLoad();
		};
		loaded_id = 0;
			loadListIds = MainCatalog.openSkillOrder;
		
		GoogleAnalytics.SetScreen("shop_skills");
	}
	
	void ElementAsyncLoad() {
		
		// loadListIds holds skill ids, not catalog levels as the shields and swords lists use.
		EquipmentData edata = EquipmentData.DataForSkill(loadListIds[loaded_id]);
		
		if (edata!=null){
			ShopSkillScrollElement elem = ShopSkillScrollElement.Create();
			elem.SetEquipmentData(edata);
			elem.is_unify_size = true;
			scroll_component.AddElement(elem);
			
			if (IsDisplayed<ShopSectionSkillsLayer>()){
				BaseMenu menu = BaseMenu.current_menu;
				
				if (menu != null && menu.loading_pool!=null)
					menu.loading_pool.AddImageLoadersFrom(elem.gameObject);
			}
		}
		
		// The guide layer is told once loading finishes here, or by OnShow if loading had already
		// finished.
		loaded_id++;
			if (loaded_id >= loadListIds.Length){
				MakeLayerLoaded();
				scroll_component.async_load_act = null;
				
				if(GuidePurchaseSkillLayer.instance != null)
					GuidePurchaseSkillLayer.instance.OnSkillsLayerLoaded();
			}
		// Runs after every added element so its visibility is set by openedSkills right away.
		UpdateSkillState();
	}

	protected override void OnShow() {
		is_loaded = scroll_component.async_load_act == null;
		UpdateSkillState();
		HandleBackAction();
		isNeedReturnToGuards = false;
		
		// Covers the case where loading ended before this show; otherwise ElementAsyncLoad sends
		// the notice.
		if(is_loaded && GuidePurchaseSkillLayer.instance != null) {
			GuidePurchaseSkillLayer.instance.OnSkillsLayerLoaded();
		}
	}
	
	public override bool OnBackActionApply() {
		if(isNeedReturnToGuards){
			// The point name uses the previous level, so level 4 yields "Guardian_3".
			MapInfo.ProcessMapPoint("Guardian_" + (PlayerData.preferences.level - 1).ToString());
			return true;			
		}
		return false;
	}
	
	/// <summary>
	/// Two passes. The first calls UpdateState on matching elements only while displayed. The
	/// second runs whenever the list exists and shows an element only if its position j in
	/// openSkillOrder satisfies j + 1 &lt;= openedSkills. For example, with openedSkills 2, the
	/// third skill in the order is hidden. Elements whose id is not in the order stay visible.
	/// </summary>
	public static void UpdateSkillState(int skill_id = -1) {
		
		if (IsDisplayed(instance) && scroll_component!=null)
			for (int i=0; i<scroll_component.elements.Count; i++){
				
				ShopSkillScrollElement elem = scroll_component.elements[i] as ShopSkillScrollElement;
				
				if (skill_id<0 || elem.edata.itemId==skill_id)
					elem.UpdateState();
			}
		
		if(scroll_component != null) {
			for(int i = 0; i < scroll_component.elements.Count; i ++) {
				bool showElement = true;
				ShopSkillScrollElement elem = scroll_component.elements[i] as ShopSkillScrollElement;
				
				if(elem != null) {
					for(int j = 0; j < MainCatalog.openSkillOrder.Length; j ++) {
						if(elem.edata.itemId == MainCatalog.openSkillOrder[j]) {
							showElement = j + 1 <= PlayerData.preferences.openedSkills;
							break;
						}
					}
					elem.gameObject.SetActive(showElement);
				}
				
			}
		}
		
	}
}
/// <summary>
/// Shop section listing skins, one element per SkinCatalog entry that yields data.
/// </summary>
public class ShopSectionSkinsLayer: BaseLayer {
	
	public static ScrollComponent scroll_component;
	static ShopSectionSkinsLayer instance = null;
	static int loaded_id;
	
        
	protected override void Init() {
		instance = this;
		scroll_component = LoadComponent<ScrollComponent>();
		scroll_component.Init(3);
		scroll_component.row_height = 247.0f;
		scroll_component.columns_span = 20.0f;
		scroll_component.rows_span = 20.0f;
		scroll_component.SetModeAuto(false);
		scroll_component.SetIndent(new Vector4(140.0f, 140.0f, 0.0f, 0.0f));
		
		
		SetScrollerElementHeight();
		
		scroll_component.async_load_act = ()=>{
			ElementAsyncLoad();
		};
		loaded_id = 0;
	}
	
	protected override void OnShow() {
		is_loaded = scroll_component.async_load_act == null;
		UpdateSkinsState();
		// Recomputes element sizes on every show, in case the width changed while the layer was
		// hidden.
		OnResize();
		
		GoogleAnalytics.SetScreen("shop_skins");
	}
	
	protected override void OnResize() {
		
		if (IsDisplayed(instance) && scroll_component!=null){
			SetScrollerElementHeight();
			for (int i=0; i<scroll_component.elements.Count; i++){
				ShopAmmunitionScrollElement elem = scroll_component.elements[i] as ShopAmmunitionScrollElement;
				elem.SetSize(new Vector2(-scroll_component.columns_span, scroll_component.row_height));
			}
			scroll_component.UpdatecontentSize();
		}
	}
	
	void ElementAsyncLoad() {
		
		// The running index itself is passed as the skin key, unlike the shields and swords lists,
		// which pass a catalog entry's itemLevel.
		EquipmentData edata = EquipmentData.DataForSkin(loaded_id);
		
		
		if (edata!=null){
			ShopAmmunitionScrollElement elem = ShopAmmunitionScrollElement.Create();
			elem.SetEquipmentData(edata);
			elem.is_unify_size = true;
			scroll_component.AddElement(elem);
			
			if (IsDisplayed<ShopSectionSkinsLayer>()){
				BaseMenu menu = BaseMenu.current_menu;
				
				if (menu != null && menu.loading_pool!=null)
					menu.loading_pool.AddImageLoadersFrom(elem.gameObject);
			}
		}
		
		loaded_id++;
		// Loading ends after SkinCatalog.catalog.Length calls, whether or not each call added an
		// element.
		if (loaded_id >= SkinCatalog.catalog.Length){
			MakeLayerLoaded();
			scroll_component.async_load_act = null;
		}
	}
	
	public static void UpdateSkinsState(int skin_id = -1) {
		if (IsDisplayed(instance) && scroll_component!=null)
			for (int i=0; i<scroll_component.elements.Count; i++){
				ShopAmmunitionScrollElement elem = scroll_component.elements[i] as ShopAmmunitionScrollElement;
				if (skin_id<0 || elem.edata.itemId==skin_id)
					elem.SetEquipmentData(null);
			}
	}
	void SetScrollerElementHeight() {
		
		float scroll_elem_aspect_coeff = 1.0f;
		float scroll_platform_width = (scroll_component.contentRect.rect.width - scroll_component.columns_span*2.0f)/3.0f; 
		float new_scroll_elem_height = scroll_platform_width * scroll_elem_aspect_coeff;;
		
		scroll_component.row_height = new_scroll_elem_height;
	}
}
/// <summary>
/// Shop section listing swords from WeaponCatalog, with an optional callback for when loading ends.
/// </summary>
public class ShopSectionSwordsLayer: BaseLayer {
	public static ScrollComponent scroll_component;
	public static ShopSectionSwordsLayer instance = null;
	/// <summary>
	/// Stored by SetFinishLoadDelegate and invoked once the last catalog entry is processed.
	/// </summary>
	private System.Action actionOnFinishLoad;
	
	static int loaded_id;
	
	protected override void Init() {
		instance = this;
		scroll_component = LoadComponent<ScrollComponent>();
		scroll_component.Init(3);
		scroll_component.row_height = 247.0f;
		scroll_component.columns_span = 20.0f;
		scroll_component.rows_span = 20.0f;
		scroll_component.SetModeAuto(false);
		scroll_component.SetIndent(new Vector4(140.0f, 140.0f, 0.0f, 0.0f));
		
		
		SetScrollerElementHeight();
		scroll_component.async_load_act = ()=>{
			ElementAsyncLoad();
		};
		loaded_id = 0;
	}

	void SetScrollerElementHeight() {
		
		float scroll_elem_aspect_coeff = 1.0f;
		float scroll_platform_width = (scroll_component.contentRect.rect.width - scroll_component.columns_span*2.0f)/3.0f;
		float new_scroll_elem_height = scroll_platform_width * scroll_elem_aspect_coeff;;
		
		scroll_component.row_height = new_scroll_elem_height;
	}
	
	
	protected override void OnShow() {

		is_loaded = scroll_component.async_load_act == null;
		
		UpdateEquipmentState();
		OnResize();
	}
	
	protected override void OnResize() {
		
		if (IsDisplayed(instance) && scroll_component!=null){
			SetScrollerElementHeight();
			for (int i=0; i<scroll_component.elements.Count; i++){
				ShopAmmunitionScrollElement elem = scroll_component.elements[i] as ShopAmmunitionScrollElement;
				elem.SetSize(new Vector2(-scroll_component.columns_span, scroll_component.row_height));
			}
			scroll_component.UpdatecontentSize();
		}
	}
	
	void ElementAsyncLoad() {

		// Looks up data by the weapon catalog entry's itemLevel, in the same way the shields list
		// does.
		EquipmentData edata = EquipmentData.DataForSword(WeaponCatalog.catalog[loaded_id].itemLevel);
		
		
		if (edata!=null){
			ShopAmmunitionScrollElement elem = ShopAmmunitionScrollElement.Create();
			elem.SetEquipmentData(edata);
			elem.is_unify_size = true;
			scroll_component.AddElement(elem);
			
			if (IsDisplayed<ShopSectionSwordsLayer>()){
				BaseMenu menu = BaseMenu.current_menu;

				if (menu != null && menu.loading_pool!=null)
					menu.loading_pool.AddImageLoadersFrom(elem.gameObject);
			}
		}
		
		loaded_id++;
			if (loaded_id >= WeaponCatalog.catalog.Length){
			MakeLayerLoaded();
			scroll_component.async_load_act = null;
			
			// Invoked on the call that ends loading, after the layer is marked loaded.
			if(actionOnFinishLoad != null)
				actionOnFinishLoad();
		}
		
	}

	/// <summary>
	/// If loading has already ended, a non-null action runs at once and is not stored. Otherwise it
	/// is stored for the end of loading, so a later call replaces an earlier one.
	/// </summary>
	public void SetFinishLoadDelegate(System.Action _actionOnFinishLoad) {
		if(scroll_component.async_load_act == null && _actionOnFinishLoad != null)
			_actionOnFinishLoad();
		else
			actionOnFinishLoad = _actionOnFinishLoad;
	}
	
	/// <summary>
	/// Same matching rule as the shields list: -1 refreshes every element, otherwise only elements
	/// with that itemId.
	/// </summary>
	public static void UpdateEquipmentState(int armor_id = -1) {
		
		if (IsDisplayed(instance) && scroll_component!=null)
			for (int i=0; i<scroll_component.elements.Count; i++){
			ShopAmmunitionScrollElement elem = scroll_component.elements[i] as ShopAmmunitionScrollElement;
			
			if (armor_id<0 || elem.edata.itemId==armor_id)
				elem.SetEquipmentData(null);
		}
		
	}
}
/// <summary>
/// Purchase dialog for one skill pack, filled from the static sourceData.
/// </summary>
public class SkillsBuyDialogLayer: BaseLayer {
	public static SkillsBuyDialogLayer instance;
	public DialogComponent contentScript;
	
	public Text skillNameText;
	public Text skillDesriptionText;
	public Text costDesriptionText;
	public Text costCrystalsCountText;
	public Text skillsAttentionText;
	public Text cancelText;
	public Text okText;
	
	public ImageLoader mainSkillImage;
	public ImageLoader bottomImagePart;
	public ImageLoader crystalsIcon;

	public GoldDigitsComponent incomingSkillsCount;
	
	public GraphicAligner alignScript;
	
	/// <summary>
	/// ShowForSkill sets this before showing the dialog; OnShow reads it without a null check.
	/// </summary>
	public static EquipmentData sourceData;	
	/// <summary>
	/// Handed to TradeOperation.RealizeBuyUpgrade as the completion callback.
	/// </summary>
	public System.Action onFinishTradeOperation;
	
	public static void ShowForSkill(EquipmentData skillData){
		sourceData = skillData;
		BaseLayer.Show<SkillsBuyDialogLayer>();
	}
	
	protected override void Init ()
	{
		depth_level = 30;
	}
	
	void Awake(){
		instance = this;
		HandleBackAction();
	}
	
	protected override void OnShow ()
	{
		skillNameText.text = sourceData.GetLocalizedName();
		// Passes the level as itemLevel − 1.
		skillDesriptionText.text = BaseSkill.GetSkillLevelDescription(sourceData.catalogIndex, sourceData.itemLevel-1);
		// Skill art comes in two parts, named with "_1" and "_2" suffixes, the same scheme
		// SetImages uses.
		mainSkillImage.imageName = CardsCatalog.SkillNameById(sourceData.itemId) + "_1";
		mainSkillImage.ShowImage(()=>{ });
		bottomImagePart.imageName = CardsCatalog.SkillNameById(sourceData.itemId) + "_2";
		bottomImagePart.ShowImage(()=>{ });
		
		incomingSkillsCount.number = MainCatalog.skillsCountInPack;
		incomingSkillsCount.Create();
		
		
		
		costCrystalsCountText.text = sourceData.currentCost.ToString();
		
		
		// Aligned before the content is shown, and again in OnResize after the font sizes change.
		alignScript.Align ();
		contentScript.ResetTrackedRenderers();
		contentScript.ShowContent (null);
		
		HandleBackAction();
		OnResize();
	}

	public override bool OnBackActionApply ()
	{
		CloseDialog();
		return true;
	}

	public void CloseDialog(){
		contentScript.HideContent(()=>{
			Hide();
		});
	}
	
	/// <summary>
	/// costType 1 checks crystals and costType 0 checks gold; any other case, including enough
	/// funds, closes the dialog and buys. For example, costType 1 with cost 50 and 30 crystals
	/// opens the not-enough-crystals dialog and buys nothing.
	/// </summary>
	public void OnRestocClick(){
		
		if(sourceData.costType == 1 && 
			PlayerData.preferences.crystallsCount < sourceData.currentCost) {
			TradeOperation.ShowDialog_NotEnoughCrystals(sourceData);
		}
		else if(sourceData.costType == 0 &&
			PlayerData.preferences.goldCount < sourceData.currentCost) {
			TradeOperation.ShowDialog_NotEnoughGold(sourceData);
		}
		else {
			CloseDialog();
			TradeOperation.RealizeBuyUpgrade(sourceData, false, onFinishTradeOperation);
		}
		
		
	}
	
	protected override void OnResize() {
		skillNameText.fontSize = DynamicFont.GetFontSizeByAspect(55,65);
		skillDesriptionText.resizeTextMaxSize = DynamicFont.GetFontSizeByAspect(40,46);
		// Divided by 100 to act as a uniform scale factor, so a returned 100 keeps the icon at
		// scale 1.
		float scAmountFontSize = DynamicFont.GetFontSizeByAspect(80,110)/100f;
		crystalsIcon.transform.localScale = new Vector3(scAmountFontSize,scAmountFontSize,scAmountFontSize);
		
		costDesriptionText.fontSize = DynamicFont.GetFontSizeByAspect(40,46);
		costCrystalsCountText.fontSize = DynamicFont.GetFontSizeByAspect(56,66);
		skillsAttentionText.fontSize = DynamicFont.GetFontSizeByAspect(40,46);
		cancelText.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0],DialogContent.FONTSIZE_BUTTONS[1]);
		okText.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0],DialogContent.FONTSIZE_BUTTONS[1]);
		alignScript.Align ();
	}
}
/// <summary>
/// Three skill slots that accept skills dragged from outside or from another slot, using a floating
/// copy of the skill image.
/// </summary>
public class SkillsSlotsLayer: BaseLayer {

	/// <summary>
	/// Seconds a press must be held still before it becomes a drag.
	/// </summary>
	private const float tm0_touch_accumulate = 0.5f;
	/// <summary>
	/// Seconds over which the floating image grows from its start size and position.
	/// </summary>
	private const float tm0_animate_drag_start = 0.1f;
	
	public static SkillsSlotsLayer instance;
	public Button[] buttonSlots;
	public RectTransform[] skill_rtransforms;
	public ImageLoader[] skill_main_imageLoaders;
	public ImageLoader[] skill_bottom_imageLoaders;
	public GoldDigitsComponent[] skillsCount;
	public Text[] skill_description;
	public int[] scroll_index;

	/// <summary>
	/// A slot accepts drops only while its flag is true; drops on a disabled slot take the
	/// dropped-skill path.
	/// </summary>
	public bool[] slotConstraints = new bool[]{true,true,true};

	public RectTransform flowSkill_rtransform;
	public ImageLoader flowSkill_main_imageLoader;
	public ImageLoader flowSkill_bottom_imageLoader;
	
	/// <summary>
	/// The floating image's full size is slot_size times slot_scale, which is 140.4 by 156 here.
	/// </summary>
	private static Vector3 slot_size = new Vector3(468f, 520f, 0f);
	private static Vector3 slot_scale = new Vector3(0.3f, 0.3f, 0.3f);
	
	/// <summary>
	/// Converts screen pixels to a 1080-high reference. For example, a 720-pixel screen gives 1.5,
	/// so a mouse y of 360 becomes 540.
	/// </summary>
	public static float shk;

	public bool is_touch_started;
	/// <summary>
	/// Id of the skill being pressed or dragged.
	/// </summary>
	private int tch_index = -1;
	private Vector3 touch_start;
	private float tm_touch_accumulate;
	private float tm_animate_drag_start;
	private bool can_drag_down;
	private bool is_moving;
	private Vector3 animate_drag_start_slot_size = Vector3.zero;
	private Vector2 animate_drag_start_flow_pos = Vector3.zero;
	
	public static System.Action<int> onElementSelected = null;
	public static System.Action<bool, bool> onElementControl = null;
	public static System.Action<int> onElementSettled = null;
	
	private int aimed_slot = -1;
	/// <summary>
	/// Slot the drag started from, or -1 when the skill came from outside the slots.
	/// </summary>
	private int drag_slot = -1;

	private PointerEventData active_pointer;
	
	public System.Action additionalActionAfterSetSkill;
	public System.Action additionalActionIfDropSkill;
	protected override void Init ()
	{
		instance = this;
	}
	
	protected override void OnShow ()
	{		
		// Listeners are dropped on every show, so they must subscribe after the layer is shown.
		onElementSelected = null;
		onElementControl = null;
		onElementSettled = null;
		
		Clear();
		UpdateStates();
	}
	

	public void Clear(){
		shk = 1080f/ Screen.height;
		
		is_touch_started = false;
		is_moving = false;
		flowSkill_rtransform.gameObject.SetActive(false);
		// Sized for three slots; the loop below indexes it by skill_rtransforms, so that array is
		// expected to have at most three entries.
		scroll_index = new int[3];
		for (int i=0; i<skill_rtransforms.Length; i++){
			if (skill_rtransforms[i] != null){
				skill_rtransforms[i].gameObject.SetActive(false);
				if(buttonSlots.Length > i && buttonSlots[i] != null)
					skill_rtransforms[i].position = buttonSlots[i].transform.position;
			}
			scroll_index[i] = -1;
		}
	}
	
	/// <summary>
	/// Shows each active skill in the slot of the same index; an id of 0 or less hides that slot.
	/// </summary>
	public static void UpdateStates() {
		
		if (IsDisplayed(instance))
			for(int i = 0; i < PlayerData.preferences.activeSkills.Length; i ++)
				instance.ShowSlotSkill(i, PlayerData.preferences.activeSkills[i]);
	}
	
	/// <summary>
	/// Starts a press from outside the slots. It is ignored while a drag is running. drag_slot is
	/// -1, so no slot is emptied. drag_down decides whether vertical movement may start the drag.
	/// </summary>
	public static void MakeTouched(int _skill_id, Vector3 _start_slot_size, Vector2 _start_flow_pos, PointerEventData eventData, bool drag_down=false){
		
		if(instance.is_moving) 
			return;
		instance.drag_slot = -1;
		instance.is_touch_started = true;
		instance.tm_touch_accumulate = 0.0f;
		instance.tm_animate_drag_start = 0.0f;
		instance.touch_start = Input.mousePosition*shk;
		instance.tch_index = _skill_id;
		instance.active_pointer = eventData;
		instance.animate_drag_start_slot_size = _start_slot_size;
		instance.animate_drag_start_flow_pos = _start_flow_pos;
		instance.can_drag_down = drag_down;
	}
	
	/// <summary>
	/// Starts a press on a slot. The slot hit test uses the same 70 by 80 box as the drop test in
	/// Update.
	/// </summary>
	public void MakeSlotTouched(BaseEventData event_data){
		
		if(is_moving)
			return;
		
		Debug.Log("event_data: " + event_data + ";  id: " + event_data.GetType());
		if ((event_data as PointerEventData) != null){
			active_pointer = event_data as PointerEventData;
			
			Debug.Log("pointer id: " + active_pointer.pointerId + " mpos: " + Input.mousePosition + ", " + Input.mousePosition*shk);
		}
		
		drag_slot = -1;
		can_drag_down = true;
		// If event_data is not a PointerEventData, the previous active_pointer is used.
		Vector2 finger_pos = active_pointer.position*shk;
		
		float fpadding = 70;
		float fpadding_y = 80;
		
		
		for(int i=0; i<skill_rtransforms.Length; i++){
			Vector2 buble_pos = skill_rtransforms[i].localPosition;
			if (Mathf.Abs(buble_pos.x-finger_pos.x)<fpadding && Mathf.Abs(buble_pos.y-finger_pos.y)<fpadding_y){
				drag_slot = i;
				break;
			}
		}
		
		if (drag_slot>-1){
			is_touch_started = true;
			// Setting both timers past their limits skips the hold-to-drag timer and the grow
			// animation, so a slot drag starts only by movement and follows the finger at once.
			instance.tm_touch_accumulate = 999f;
			instance.tm_animate_drag_start = 999f;
			touch_start = active_pointer.position*shk;
			tch_index = scroll_index[drag_slot];
		}
	}
	
	public void SelectBySlot(int _idx){
		if (scroll_index[_idx]>-1 && onElementSelected!=null){
			onElementSelected (scroll_index[_idx]);
		}
	}
	void Update() {
		
		// Position comes from the active pointer when one exists, but release is read only from
		// mouse button 0.
		Vector2 finger_pos = Input.mousePosition*shk;
		bool untouch_event = Input.GetMouseButtonUp(0);
		if (active_pointer != null)
			finger_pos = active_pointer.position*shk;
		
		
		#region TOUCH_STARTED
		if (is_touch_started){
			
			Vector2 touch_delta = finger_pos - (Vector2)touch_start;
			
			float tm_deadzone = 7f;
			
			// Vertical movement over 7 units ends the press and becomes a drag only if
			// can_drag_down is set. Horizontal movement always drags. For example, a delta of (3,
			// 9) drags only from a slot or with drag_down.
			if (Mathf.Abs(touch_delta.y)>tm_deadzone){
				is_touch_started = false;
				is_moving = can_drag_down;
			} else if (Mathf.Abs(touch_delta.x)>tm_deadzone){
				is_touch_started = false;
				is_moving = true;
			} else if (tm_touch_accumulate<tm0_touch_accumulate){
			
				tm_touch_accumulate+=Time.deltaTime;
				if (tm_touch_accumulate>=tm0_touch_accumulate){
					is_touch_started = false;
					is_moving = true;
				}
				
			}
			
			// On the frame a drag begins, the floating image is shown, the source slot is emptied,
			// and listeners are told whether the drag came from a slot.
			if(is_moving) {
				flowSkill_rtransform.gameObject.SetActive(true);
				SetImages(flowSkill_main_imageLoader, flowSkill_bottom_imageLoader, tch_index);
				if (drag_slot>-1)
					SetSlotSkill(drag_slot, 0);
				
				if(onElementControl!=null)
					onElementControl(true, drag_slot>-1);
			}
			
			if (untouch_event){
				is_touch_started = false;
			}
		}
		#endregion
		
		#region MOVING_PROCESS
		if (is_moving){
			Vector2 tm_finger_pos = finger_pos ;
			Vector3 final_pos = new Vector3(tm_finger_pos.x, tm_finger_pos.y, 0);
			
			float padding = 70;
			float padding_y = 80;
			
			aimed_slot = -1;
			// Finds the slot under the finger each frame; the last result is where the skill lands
			// on release.
			for(int i=0; i<skill_rtransforms.Length; i++){
				Vector2 buble_pos = skill_rtransforms[i].localPosition;
				if (Mathf.Abs(buble_pos.x-tm_finger_pos.x)<padding && Mathf.Abs(buble_pos.y-tm_finger_pos.y)<padding_y){
					aimed_slot = i;
					break;
				}
			}
			
			// For the first 0.1 s, scale and position are interpolated from the start values. A
			// start width of 70.2 gives 70.2 / 140.4 = 0.5, so the x scale goes from 0.15 to 0.3,
			// and is 0.225 halfway through.
			if (tm_animate_drag_start<tm0_animate_drag_start){
				tm_animate_drag_start+=Time.deltaTime;
				
				float lrp = tm_animate_drag_start/tm0_animate_drag_start;
				if (tm_animate_drag_start >= tm0_animate_drag_start)
					lrp = 1f;
				
				float tm_width_k = Mathf.Lerp(animate_drag_start_slot_size.x/(slot_size.x*slot_scale.x), 1f, lrp);
				float tm_height_k = Mathf.Lerp(animate_drag_start_slot_size.y/(slot_size.y*slot_scale.y), 1f, lrp);
				
				flowSkill_rtransform.localScale = new Vector3(slot_scale.x*tm_width_k, slot_scale.y*tm_height_k, slot_scale.z);
				final_pos = Vector3.Lerp(animate_drag_start_flow_pos, final_pos, lrp);
			}
			
			// On release, the image hides and the skill drops into aimed_slot; with no slot aimed,
			// SetSlotSkill takes the dropped-skill path.
			if (untouch_event){
				is_moving = false;
				flowSkill_rtransform.gameObject.SetActive(false);
				if(onElementControl!=null)
					onElementControl (false, drag_slot>-1);
				
				SetSlotSkill(aimed_slot, tch_index);
			}
			
			flowSkill_rtransform.localPosition = final_pos;
			

		}
		#endregion
	}
	
	/// <summary>
	/// Writes to PlayerData only for a non-negative slot whose constraint allows it. Otherwise the
	/// dropped-skill action runs and is then cleared, while the after-set action stays for later
	/// calls.
	/// </summary>
	public void SetSlotSkill(int slot_idx, int skill_id){
		if (slot_idx>-1 && slotConstraints[slot_idx]){
			PlayerData.SetSkillInSlot(slot_idx, skill_id);
			if (additionalActionAfterSetSkill!=null)
				additionalActionAfterSetSkill();
		}else{
			if(additionalActionIfDropSkill != null) {
				additionalActionIfDropSkill();
				additionalActionIfDropSkill = null;
			}
		}
	}

	/// <summary>
	/// A positive id fills the slot's images, count, name and scroll_index; anything else only
	/// hides the bubble.
	/// </summary>
	public void ShowSlotSkill(int slot_idx, int skill_id){
		if(slot_idx > - 1 && skill_rtransforms.Length > slot_idx && skill_rtransforms[slot_idx] != null)
		{
			if(skill_id > 0){
				skill_rtransforms[slot_idx].gameObject.SetActive (true);
				SetImages(skill_main_imageLoaders[slot_idx], skill_bottom_imageLoaders[slot_idx], skill_id);
				EquipmentData eData = EquipmentData.DataForSkill(skill_id);
				skillsCount[slot_idx].number = eData.ItemsCount;
				skillsCount[slot_idx].Create();
				skill_description[slot_idx].text = eData.GetLocalizedName();
				scroll_index[slot_idx] = skill_id;
				
			}else{
				skill_rtransforms[slot_idx].gameObject.SetActive (false);
			}
		}
	}
	
	/// <summary>
	/// Loads both image parts immediately, with no completion callback.
	/// </summary>
	public static void SetImages(ImageLoader _img_main, ImageLoader _img_bottom, int _skill_id){
		string path = CardsCatalog.SkillNameById(_skill_id);
		
		_img_main.imageName = path + "_1";
		_img_main.isShowImmediate = true;
		_img_main.ShowImage(null);
		
		_img_bottom.imageName = path + "_2";
		_img_bottom.isShowImmediate = true;
		_img_bottom.ShowImage(null);
	}

}
/// <summary>
/// Start screen layer behind other layers whose back action opens the exit dialog.
/// </summary>
public class StartAwardsLayer : BaseLayer
{
	public static StartAwardsLayer instance;
	
	public Image backgroundImage;
	
	void Awake()
	{
		instance = this;
		HandleBackAction();
	}
	
	protected override void Init()
	{
		// Negative depth places it below layers with higher depth levels.
		depth_level = -20;
	}
	
	protected override void OnShow()
	{	
	}
	
	public override bool OnBackActionApply()
	{
		// Back never closes this layer; it opens the exit dialog instead.
		ExitDialogLayer.ShowExitLayer();
		return true;
	}
	
	/// <summary>
	/// Captures the current color when called, then over 0.25 s lerps from it to newColor using the
	/// value Timer passes in as the factor.
	/// </summary>
	public void SetBackgroundColor(Color newColor)
	{
		Color oldColor = backgroundImage.color;
		
		Timer.Add(0.25f, (float animationTime) => 
		{
			backgroundImage.color = Color.Lerp(oldColor, newColor, animationTime);
		}, null);
	}
}
