/*
 * Slides a notification panel in from above to announce an unlocked achievement, skill or piece of
 * equipment, holds it, slides it back out, then runs the caller's callback. The static ShowWith
 * methods fill the layer instance taken from registered_layers and set the shared static timer
 * tm_anim to 0. Update turns that timer into the panel's vertical position through the appear,
 * show and hide phases. MakeFinish then hides the layer, sets the timer back to idle and runs the
 * stored callback. ShowInTurn chains several such popups by giving each one the next as its
 * callback.
 */
#pragma warning disable 0168
#pragma warning disable 0219
#pragma warning disable 0414

using UnityEngine;
using UnityEngine.UI;

public class NotificationPopupLayer : BaseLayer
{
	public RectTransform panel_rect;
	public Text text_info;
	public Text text_caption;
	public Text text_description;

	public AchievementComponent achievement_component;
	public GameObject skill_obj;
	public ImageLoader skill_img_top, skill_img_bottom;
	public ImageLoader item_img;

	/// <summary>
	/// Static and single: each ShowWith call overwrites it, so only the callback of the most recent
	/// show runs when the panel finishes.
	/// </summary>
	public static System.Action _finish_act = null;

	/// <summary>
	/// Panel y offset when fully out of view; Update multiplies it by an offset between 0 and 1.
	/// </summary>
	float platform_top = 300;
	/// <summary>
	/// Phase lengths in seconds: 0.5 to appear, 3.6 on screen and 0.5 to hide, so a popup lasts 4.6
	/// s in all.
	/// </summary>
	float tm0_anim_appear = 0.5f;
	float tm0_anim_show = 3.6f;
	float tm0_anim_hide = 0.5f;
	/// <summary>
	/// Negative means idle, and Update does nothing then; the ShowWith methods set it to 0 to start
	/// a run.
	/// </summary>
	public static float tm_anim = -1;

	/// <summary>
	/// Shows the popups one after another: each is given, as its finish_act, the call that shows
	/// the next.
	/// </summary>
	public static void ShowInTurn(System.Collections.Generic.List<System.Action<System.Action>> popups, int index = 0)
	{
		// The chain ends once index reaches Count, and an empty list shows nothing.
		if (index < popups.Count)
			popups[index](() => ShowInTurn(popups, index + 1));
	}

	public static void ShowWithAchievement(AchievementEntity entity, int fulfillment, System.Action finish_act = null)
	{
		_finish_act = finish_act;
		Show<NotificationPopupLayer>();
		NotificationPopupLayer instance = registered_layers[typeof(NotificationPopupLayer)] as NotificationPopupLayer;

		instance.achievement_component.gameObject.SetActive(true);
		instance.skill_obj.SetActive(false);
		instance.item_img.gameObject.SetActive(false);

		instance.achievement_component.SetContent(entity, true);
		instance.text_info.text = Localizations.GetString(LocalizationEnum.achieve_unlocked);
		instance.text_caption.text = entity.shape.name;
		instance.text_description.fontSize = 28;
		// The title is picked by entity.fulfillment minus one, and the two-character text
		// backslash-n is replaced by spaces so the title stays on one line.
		instance.text_description.text = entity.CurrentCompleteTitle(entity.fulfillment-1).Replace("\\n", " ");

		tm_anim = 0;
	}

	public static void ShowWithEquipment(EquipmentData edata, int level, System.Action finish_act = null)
	{
		_finish_act = finish_act;
		Show<NotificationPopupLayer>();
		NotificationPopupLayer instance = registered_layers[typeof(NotificationPopupLayer)] as NotificationPopupLayer;

		// Skills show a top and a bottom image with a "+level" line; any other item shows one
		// image with its description.
		bool is_skill = edata.itemType == ItemType.Skill;

		instance.achievement_component.gameObject.SetActive(false);
		instance.skill_obj.SetActive(is_skill);
		instance.item_img.gameObject.SetActive(!is_skill);

		if (is_skill == true)
		{
			instance.text_info.text = Localizations.GetString(LocalizationEnum.SkillUnlocked);
			instance.text_description.fontSize = 38;
			instance.text_description.text = "+" + level.ToString();

			string name = CardsCatalog.SkillNameById(edata.itemId);
			// Both skill images are named after the skill, with suffix _1 for the top half and _2
			// for the bottom half.
			instance.skill_img_top.imageName = (name + "_1");
			instance.skill_img_top.ShowImage();
			instance.skill_img_bottom.imageName = (name + "_2");
			instance.skill_img_bottom.ShowImage();
		}
		else
		{
			instance.text_description.fontSize = 28;
			if (edata.itemLevel == 1)
				instance.text_info.text = Localizations.GetString(LocalizationEnum.weapon_shield_achieved);
			else
				instance.text_info.text = Localizations.GetString(LocalizationEnum.weapon_shield_upgrade_achieved);

			instance.text_description.text = edata.GetLocalizedDescriptionCombined().Replace("\n", " ");

			BundleSprite small = edata.BSpriteForIcon();
			BundleSprite big = edata.BSpriteForFullImage();
			// Uses the full image when one exists and otherwise the icon, scaled 0.44 or 0.54
			// respectively.
			instance.item_img.ShowFromBSprite(big != null ? big : small);
			instance.item_img.transform.localScale = Vector3.one * (big != null ? 0.44f : 0.54f);
		}

		instance.text_caption.text = edata.GetLocalizedName();

		tm_anim = 0;
	}


	protected override void Init()
	{
		depth_level = 60;
		is_hidable = false;
	}

	protected override void OnShow()
	{
		// Puts the panel at its hidden offset so the first Update frame starts the slide from
		// there.
		panel_rect.anchoredPosition = new Vector2(0, platform_top);
		OnResize();
	}
	protected override void OnResize()
	{
		text_info.fontSize = DynamicFont.GetFontSizeByAspect(28, 33);
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect(38, 43);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect(28, 33);
	}


	void Update()
	{
		if (tm_anim < 0)
			return;

		tm_anim += Time.deltaTime;
		float a = tm_anim;

		float tm_offset = 1;
		// Appear phase: the offset falls from 1 to 0, for example 0.5 at a = 0.25 s.
		if (a < tm0_anim_appear)
		{	tm_offset = 1 - a / tm0_anim_appear;
		}
		else
		{	a -= tm0_anim_appear;
			if (a < tm0_anim_show)
			{	tm_offset = 0;
			}
			else
			{	a -= tm0_anim_show;
				// Hide phase: the offset rises from 0 back to 1; once past 4.6 s in total,
				// MakeFinish ends the run and the offset stays 1 for that frame.
				if (a < tm0_anim_hide)
				{	tm_offset = a / tm0_anim_hide;
				}
				else
				{	MakeFinish();
				}
			}
		}

		if (tm_offset > 0 && tm_offset < 1)
		{	float k = 0.7f;
			// Blends 30% linear with 70% ease-out quadratic, so motion starts fast and slows down;
			// at 0.5 it gives 0.15 + 0.525 = 0.675. The values 0 and 1 skip this step because the
			// formula returns them unchanged.
			tm_offset = tm_offset * (1 - k) + (1 - (1 - tm_offset) * (1 - tm_offset)) * k;
		}

		panel_rect.anchoredPosition = new Vector2(0, platform_top * tm_offset);
	}

	void MakeFinish()
	{
		if (IsDisplayed<NotificationPopupLayer>())
			((NotificationPopupLayer)registered_layers[typeof(NotificationPopupLayer)]).Hide();

		// Reset before the callback runs, so a callback that starts another popup keeps the
		// tm_anim = 0 it sets.
		tm_anim = -1;

		if (_finish_act != null)
			_finish_act();
	}
}
