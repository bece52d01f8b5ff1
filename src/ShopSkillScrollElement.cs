using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One skill card of the skills shop: its picture, name, how many the player holds, whether it is
/// in a slot, and the price of a pack.
/// </summary>
public class ShopSkillScrollElement : ScrollElement
{
	public EquipmentData edata;

	public ImageLoader image_main;
	public ImageLoader image_bottom;
	public Text text_name;
	public Text text_count;
	public Text text_condition;
	public GameObject equippedObject;
	public Text text_cost;
	public GameObject icon_gold;
	public GameObject icon_crystals;

	new public static ShopSkillScrollElement Create()
	{
		return ScrollElement.Create("ShopSkillScrollElement") as ShopSkillScrollElement;
	}

	/// <summary>
	/// The select action of the skills catalog: a tap on a card opens the skill's details.
	/// </summary>
	public static void ShowDetails(ScrollElement element)
	{
		ShowDetails(((ShopSkillScrollElement)element).edata);
	}

	/// <summary>
	/// The skill's details beside the catalog, from where the skill is bought or dragged into a slot.
	/// </summary>
	public static void ShowDetails(EquipmentData data)
	{
		BaseLayer.Show<ItemSkillDeailsLayer>();
		ItemSkillDeailsLayer.point_down_action = delegate (EquipmentData skill, Vector2 position, PointerEventData eventData)
		{
			SkillsSlotsLayer.MakeTouched(skill.itemId, ItemSkillDeailsLayer.instance.img_back.rectTransform.rect.size, position, eventData, true);
		};
		ItemSkillDeailsLayer.UpdateSkillState(data);
	}

	/// <summary>
	/// The point-down action of the skills catalog: a skill the player holds and has in no slot is
	/// picked up from its card, to be dragged into a slot.
	/// </summary>
	public static void PickUp(ScrollElement element, PointerEventData eventData)
	{
		EquipmentData data = ((ShopSkillScrollElement)element).edata;
		if (data.isAlreadyBurchased && !data.isEquipped)
		{
			Canvas canvas = MetaMenu.canvasRect.GetComponent<Canvas>();
			Vector2 position = canvas.worldCamera.WorldToScreenPoint(element.rtransform.position) * SkillsSlotsLayer.shk;
			SkillsSlotsLayer.MakeTouched(data.itemId, element.current_size, position, eventData);
		}
	}

	public void SetEquipmentData(EquipmentData data)
	{
		edata = data;
		SkillsSlotsLayer.SetImages(image_main, image_bottom, edata.itemId);
		UpdateState();
	}

	/// <summary>
	/// Shows again what changes with buying and equipping.
	/// </summary>
	public void UpdateState()
	{
		text_name.text = edata.GetLocalizedName().Replace("\n", " ");
		text_count.text = edata.ItemsCount.ToString();
		text_condition.text = edata.GetLocalizedCondition();
		equippedObject.SetActive(edata.isEquipped);
		text_cost.text = edata.currentCost.ToString("### ### ##0").Trim();
		icon_gold.SetActive(edata.costType == 0);
		icon_crystals.SetActive(edata.costType == 1);
	}

	public override void Resize()
	{
		text_name.fontSize = DynamicFont.GetFontSizeByAspect(36f, 40f);
		text_count.fontSize = DynamicFont.GetFontSizeByAspect(36f, 40f);
		text_condition.fontSize = DynamicFont.GetFontSizeByAspect(30f, 34f);
		text_cost.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
	}
}
