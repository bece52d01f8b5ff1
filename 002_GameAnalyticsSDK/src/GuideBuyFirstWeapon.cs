/*
 * Runs a weapon-buying guide keyed on the "crixus_alert" guide value. Stage 2 points at the
 * weapons catalog, 3 at the second sword's buy button, 4 at the confirm button, 5 at the lord
 * battle, and 6 ends the guide. Each click handler advances the value, performs the real UI action
 * and, for stages 3 and 4, re-shows this layer so OnShow picks the matching hand. The static Show
 * rebuilds the right screen for a saved stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideBuyFirstWeapon : BaseLayer
{
	public GuideHandComponent enterToWeaponsCatalogHand;
	public GuideHandComponent startBuyHand;
	public GuideHandComponent confirmBuyHand;
	public GuideHandComponent goToBattleWithLordHand;
	
	private static int state = -1;
	
	/// <summary>
	/// A value of 1 to 4 is reset to 2 and the equip menu opens, so an interrupted purchase
	/// restarts at the catalog. A value of 5 reopens "Master_0". A value of 0 shows the layer with
	/// every hand hidden, because OnShow matches none of its stages. At 6 or above nothing is
	/// shown.
	/// </summary>
	public static void Show()
	{
		if (PlayerData.preferences.guides["crixus_alert"] < 6)
		{
			if (PlayerData.preferences.guides["crixus_alert"] >= 1 && PlayerData.preferences.guides["crixus_alert"] < 5)
			{
				PlayerData.preferences.guides["crixus_alert"] = 2;
				BaseMenu.Show<EquipMenu>();
			}
			else if (PlayerData.preferences.guides["crixus_alert"] == 5)
			{
				MapInfo.ProcessInterface("Master_0");
			}
			
			BaseLayer.Show<GuideBuyFirstWeapon>();
		}
	}
	
	protected override void Init()
	{
		depth_level = 50;
	}

	protected override void OnShow()
	{
		HandleBackAction();
		
		// All hands start hidden, so at most one is activated for the current stage.
		enterToWeaponsCatalogHand.gameObject.SetActive(false);
		startBuyHand.gameObject.SetActive(false);
		confirmBuyHand.gameObject.SetActive(false);
		goToBattleWithLordHand.gameObject.SetActive(false);
		
		if (PlayerData.preferences.guides["crixus_alert"] == 2)
		{
			enterToWeaponsCatalogHand.gameObject.SetActive(true);
			ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G66GoToSwords);
		}
		else if (PlayerData.preferences.guides["crixus_alert"] == 3)
		{
			// At stage 3 the hand waits for the swords section to finish loading. It is then
			// placed on scroll element 1's upgrade button and shifted 65 left and 25 up in
			// anchored units.
			ShopSectionSwordsLayer.instance.SetFinishLoadDelegate(delegate()
			{
				startBuyHand.gameObject.SetActive(true);
				RectTransform upgradeButton = (RectTransform) ((ShopAmmunitionScrollElement) ShopSectionSwordsLayer.scroll_component.elements[1]).upgradeButtonObject.transform; 
				RectTransform hand = (RectTransform) startBuyHand.transform;
				hand.position = upgradeButton.position;
				hand.anchoredPosition = new Vector2(hand.anchoredPosition.x - 65, hand.anchoredPosition.y + 25);
			
				ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G68SwordDialog);
			});
		}
		else if (PlayerData.preferences.guides["crixus_alert"] == 4)
		{
			confirmBuyHand.gameObject.SetActive(true);
			
			ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G70BuySword);
		}
		else if (PlayerData.preferences.guides["crixus_alert"] == 5)
		{
			goToBattleWithLordHand.gameObject.SetActive(true);
			
			ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G72GoToLord);
		}
	}
	
	/// <summary>
	/// Does nothing and returns true, so back has no effect during this guide.
	/// </summary>
	public override bool OnBackActionApply()
	{
		return true;
	}

	public void OnEnterToWeaponsCatalogClick()
	{
		PlayerData.preferences.guides["crixus_alert"] = 3;
		EquipLayer.instance.OnWeaponsButtonClick();
		
		ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G67GoToSwordsClick);
		BaseLayer.Show<GuideBuyFirstWeapon>();
	}

	public void OnOpenBuyDialogClick()
	{
		PlayerData.preferences.guides["crixus_alert"] = 4;

		((ShopAmmunitionScrollElement) ShopSectionSwordsLayer.scroll_component.elements[1]).OnTradeButton();
		
		ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G69SwordDialogClick);
		BaseLayer.Show<GuideBuyFirstWeapon>();
	}

	public void OnConfirmBuyClick()
	{
		ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G71BuySwordClick);
		
		PlayerData.preferences.guides["crixus_alert"] = 5;
		
		//press ok
		DialogLayer.instance.PressedOk();
		BaseMenu.ShowGround<BattleMapMenu>();
	}

	public void OnFightWithLordClick()
	{
		ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G73GoToLordClick);
		// Value 6 stops the static Show from showing the guide again.
		PlayerData.preferences.guides["crixus_alert"] = 6;
		
		Hide();
		MapQuestDialogLayer.instance.OnFightButtonClick();
	}
}
