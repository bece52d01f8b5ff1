/*
 * Fills the upgrade/purchase dialog for one equipment item. SetData picks one of three states
 * (upgrade in progress, already bought, not yet bought) and sets the description, button labels
 * and timer row for it. It then sets the cost text, the currency icon and the item image. Resize
 * sets the font sizes and then re-runs both aligners, because the new sizes change the widths they
 * lay out.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogUpgradeOperationContent : BaseComponent
{
	public Text text_description;
	public Text text_timer_description;
	public Text text_timer;
	public Text text_button_ok;
	public Text text_button_cancel;
	public Text text_cost;
	public Text text_caption;
	public Text text_attribute;
	public Text text_upgrade;

	public Image image_main;
	public ImageLoader imageLoader_main;
	public Image image_timer;
	public Image image_cost_gold;
	public Image image_cost_crystals;

	public Button button_ok;
	public Button button_cancel;
	public GraphicAligner timer_aligner;
	public GraphicAligner cost_aligner;
	public AnimatedTimer cost_anim_timer;

	public void SetData(EquipmentData eq_data)
	{
		text_caption.text = eq_data.GetLocalizedName();

		// Skins get a fixed label, shields get the combined description with the shield health
		// bonus appended, and every other item gets the combined description alone.
		if (eq_data.isSkin)
            text_attribute.text = Localizations.GetString(LocalizationEnum.T1339);
		else if(eq_data.modelPart == ModelPart.Shield)
		{
			text_attribute.text = eq_data.GetLocalizedDescriptionCombined();
			text_attribute.text += eq_data.GetShieldHealthBonus();
		}
		else
			text_attribute.text = eq_data.GetLocalizedDescriptionCombined();

		text_upgrade.text = string.Empty;
		if(eq_data.isUpgradingNow)
		{
			// "#" becomes the item name and line breaks inside the text become spaces, then a
			// newline and a space are appended after it.
			text_description.text = Localizations.GetString(LocalizationEnum.T1551).Replace("#", eq_data.GetLocalizedName()).Replace("\n", " ") + "\n ";
			text_timer_description.text = Localizations.GetString(LocalizationEnum.T203);
			text_button_ok.text = Localizations.GetString(LocalizationEnum.T1353).ToLower();
			text_button_cancel.text = Localizations.GetString(LocalizationEnum.T1350).ToLower();
			// Only this branch shows the timer row, so only here is it aligned; the other branches
			// hide it.
			timer_aligner.gameObject.SetActive(true);
			timer_aligner.Align();

            // The animated timer reads the remaining seconds through this closure, so it follows
            // eq_data live rather than a copied value.
            cost_anim_timer.time_getter = delegate() 
            {
                return eq_data.remainSecondsToUpgrade;
            };
		}
		else if(eq_data.isAlreadyBurchased)
		{
			// Weapons and shields get their own upgrade text, and all other parts share the
			// generic text. For shields, a second line replaces #count with a quarter of
			// BattleCatalog.healthPerShieldLevel.
			if(eq_data.modelPart == ModelPart.Weapon)
                text_upgrade.text = Localizations.GetString(LocalizationEnum.T1464);
			else if(eq_data.modelPart == ModelPart.Shield)
			{
                text_upgrade.text = Localizations.GetString(LocalizationEnum.T1466) + "\n";
                text_upgrade.text += Localizations.GetString(LocalizationEnum.T1467).Replace("#count", (BattleCatalog.healthPerShieldLevel/4).ToString());
			}
			else
                text_upgrade.text = Localizations.GetString(LocalizationEnum.T1466);
			
            // Skills get no description text from this branch.
            if(eq_data.itemType != ItemType.Skill)
                text_description.text = Localizations.GetString(LocalizationEnum.T521);
			text_button_ok.text = Localizations.GetString(LocalizationEnum.T1462).ToLower();
            text_button_cancel.text = Localizations.GetString(LocalizationEnum.T1454);
            timer_aligner.gameObject.SetActive(false);
		}
		else
		{
			// Not bought yet: skins get a fixed description, and other items get a text with "#"
			// replaced by the item name.
			if(eq_data.isSkin)
                text_description.text = Localizations.GetString(LocalizationEnum.T1337);
			else
                text_description.text = Localizations.GetString(LocalizationEnum.T207).Replace("#", eq_data.GetLocalizedName());

            text_button_ok.text = Localizations.GetString(LocalizationEnum.T204);
            text_button_cancel.text = Localizations.GetString(LocalizationEnum.T1454);
            timer_aligner.gameObject.SetActive(false);
		}

		// A bought item that is not upgrading shows the next upgrade's cost. An upgrading or
		// unbought item shows currentCost.
		if(eq_data.isAlreadyBurchased && !eq_data.isUpgradingNow)
			text_cost.text = eq_data.getNextUpgradeCost.ToString("### ### ##0").Trim();
		else
			text_cost.text = eq_data.currentCost.ToString("### ### ##0").Trim();

		// At most one currency icon shows, and only for Gold or Crystals. The cost row is
		// re-aligned afterwards because the icon's visibility changes its width.
		image_cost_gold.gameObject.SetActive(eq_data.costType == EquipmentData.CostType.Gold);
		image_cost_crystals.gameObject.SetActive(eq_data.costType == EquipmentData.CostType.Crystals);
		cost_aligner.Align();

		BundleSprite icon = eq_data.BSpriteForIcon();
		BundleSprite full_image = eq_data.BSpriteForFullImage();

		// The full image is preferred, and the icon is used when the item has none.
		imageLoader_main.ShowFromBSprite(full_image != null ? full_image : icon);
		imageLoader_main.SetSpriteAlpha(1.0f);

		// Skill images are drawn at three quarters size.
		if (eq_data.itemType == ItemType.Skill)
			image_main.rectTransform.localScale = Vector3.one * 0.75f;
	}

	public override void Resize ()
	{
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect(60.0f, 65.0f);
		text_upgrade.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
		text_timer_description.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
		text_timer.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);

		text_button_ok.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
		text_button_cancel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
		text_cost.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);

		cost_aligner.Align();
		timer_aligner.Align();
	}
}
