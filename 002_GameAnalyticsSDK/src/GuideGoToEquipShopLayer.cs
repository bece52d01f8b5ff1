/*
 * Shows a guide dialog that sends the player either to the equipment menu or to the gold section
 * of the shop. OnShow scans the armor, weapon and shield catalogs in that order and sets
 * isCanBuyItem when the first entry qualifies; that flag picks the message, the statistics event
 * and the button layout. Back, close and some dialog clicks all go through OnBackActionApply. It
 * either calls GoToShop or, on the first press when nothing can be bought, swaps in the button and
 * a third message so that a later press reaches GoToShop. Use ShowWithAction to attach the
 * completion callback, which runs right after HideContent is called rather than inside its
 * callback.
 */
using UnityEngine;
using System;

public class GuideGoToEquipShopLayer : BaseLayer
{
	public UnityEngine.UI.Image girl;
	public UnityEngine.UI.Text annotationText;
	public GameObject buttonObject;
	public GameObject nextButtonObject;
	public DialogComponent dialog;
	/// <summary>
	/// Static, so the value set by ShowWithAction before the layer is shown is the one OnShow and
	/// the click handlers read.
	/// </summary>
	public static bool isCanSkipButtons = false;
	bool isCanBuyItem = false;
	System.Action actionAfterGuideComplete;
	public static void ShowWithAction(Action newAction, bool isCanSkipButton = false)
	{
		GuideGoToEquipShopLayer.isCanSkipButtons = isCanSkipButton;
		BaseLayer.Show<GuideGoToEquipShopLayer>().actionAfterGuideComplete = newAction;
	}
	protected override void Init()
	{
		depth_level = 30;
	}
	protected override void OnShow()
	{
		OnResize();
		nextButtonObject.SetActive(false);
		for (int i = 0; i < ArmorCatalog.catalog.Length; i++)
		{
			// An entry qualifies if it is not owned and its upgradeCost fits within goldCount, or
			// if it is owned and is either mid-upgrade or sits at a catalog index above the
			// equipped one. For example, with equippedArmor 1, an owned armor at index 2 qualifies
			// whatever the gold.
			if ((ArmorCatalog.catalog[i].upgradeCost <= PlayerData.preferences.goldCount && !PlayerData.preferences.armorsInfo.ContainsKey(ArmorCatalog.catalog[i].itemLevel)) || (PlayerData.preferences.armorsInfo.ContainsKey(ArmorCatalog.catalog[i].itemLevel) &&
				(PlayerData.preferences.armorsInfo[ArmorCatalog.catalog[i].itemLevel].is_upgrading || PlayerData.preferences.equippedArmor < i)))
			{
				isCanBuyItem = true;
				break;
			}
		}
		if (!isCanBuyItem)
		{
			for (int i = 0; i < WeaponCatalog.catalog.Length; i++)
			{
				if ((WeaponCatalog.catalog[i].upgradeCost <= PlayerData.preferences.goldCount && !PlayerData.preferences.weaponsInfo.ContainsKey(WeaponCatalog.catalog[i].itemLevel)) || (PlayerData.preferences.weaponsInfo.ContainsKey(WeaponCatalog.catalog[i].itemLevel) &&
					(PlayerData.preferences.weaponsInfo[WeaponCatalog.catalog[i].itemLevel].is_upgrading || PlayerData.preferences.equippedWeapon < i)))
				{
					isCanBuyItem = true;
					break;
				}
			}
		}
		if (!isCanBuyItem)
		{
			for (int i = 0; i < ShieldCatalog.catalog.Length; i++)
			{
				if ((ShieldCatalog.catalog[i].upgradeCost <= PlayerData.preferences.goldCount && !PlayerData.preferences.shieldsInfo.ContainsKey(ShieldCatalog.catalog[i].itemLevel)) || (PlayerData.preferences.shieldsInfo.ContainsKey(ShieldCatalog.catalog[i].itemLevel) &&
					(PlayerData.preferences.shieldsInfo[ShieldCatalog.catalog[i].itemLevel].is_upgrading || PlayerData.preferences.equippedShield < i)))
				{
					isCanBuyItem = true;
					break;
				}
			}
		}

		dialog.ShowContent(null);

		if (isCanBuyItem)
		{
			annotationText.text = Localizations.GetString(LocalizationEnum._701_);
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideNeedBuyEquip);
			// When skipping is allowed, a tap on the background can also leave the dialog.
			if (isCanSkipButtons) dialog.is_bg_exit_enabled = true;
		}
		else
		{
			buttonObject.SetActive(false);
			annotationText.text = Localizations.GetString(LocalizationEnum._702_);
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideNeedResources);
			// The next button appears only after a 3 second delay.
			Timer.Add(3f, delegate ()
			{
				nextButtonObject.SetActive(true);
			});
		}

		HandleBackAction();
	}

	public override bool OnBackActionApply()
	{
		// An active buttonObject in the no-purchase case means the first press already swapped the
		// layout, so this press goes on to the gold shop.
		if (isCanBuyItem || buttonObject.activeSelf)
		{
			GoToShop();
		}
		else
		{
			buttonObject.SetActive(true);
			RectTransform rectT = buttonObject.transform as RectTransform;
			rectT.anchoredPosition = new Vector2(-250f, -245f);
			nextButtonObject.SetActive(false);
			annotationText.text = Localizations.GetString(LocalizationEnum._703_);
			if (isCanSkipButtons) dialog.is_bg_exit_enabled = true;
		}
		return true;
	}

	public void OnCloseButtonClick()
	{
		OnBackActionApply();
	}
	public void OnDialogClick()
	{
		if (isCanSkipButtons)
		{
			Timer.Add(0.3f, delegate (float anim)
			{
				girl.color = new Color(1f, 1f, 1f, (1f - anim));
			});
			dialog.HideContent(delegate ()
			{
				Hide();
			});
			if (actionAfterGuideComplete != null)
			{
				actionAfterGuideComplete();
			}
		}
		else if (!isCanBuyItem && !buttonObject.activeSelf)
		{
			OnBackActionApply();
		}
	}

	public void GoToShop()
	{
		Timer.Add(0.3f, delegate (float anim)
		{
			girl.color = new Color(1f, 1f, 1f, (1f - anim));
		});
		dialog.HideContent(delegate ()
		{
			Hide();
		});
		// The flag chooses the destination: the equipment menu if something is affordable or
		// upgradable, otherwise the gold section.
		if (isCanBuyItem)
		{
			BaseMenu.ShowGround<EquipMenu>();
		}
		else
		{
			ShopSectionMoneyMenu.ShowGoldSection();
		}
		if (actionAfterGuideComplete != null)
		{
			actionAfterGuideComplete();
		}
	}

	protected override void OnResize()
	{
		// Font size is chosen between 35 and 40 according to the screen aspect.
		annotationText.fontSize = DynamicFont.GetFontSizeByAspect(35f, 40f);
	}
}
