/*
 * Runs onboarding guides one step at a time after in-game notifications finish. GuidesSequenceLoop
 * asks ShowGuideLayers for the highest-priority pending step, which is chosen from flags in
 * PlayerData.preferences.guides and the current menu. ShowGuideLayers shows that step and returns
 * false, or returns true when no step applies. Only on true does the loop clear
 * is_guide_in_process and go on to clan dialogs or map point animation. Other helpers read the
 * main and skills guide states, open the menu for the current main state, or close the main guide.
 */
using UnityEngine;


public class GuideManager
{
	public const string LeaderboardsGuide = "LeaderboardsGuide";
	public const string ProfileGuide = "ProfileGuide";
	
	/// <summary>
	/// Set to true by every ShowGuideLayers call and reset only in GuidesSequenceLoop when that
	/// call found nothing to show, so it stays true while a guide step is pending.
	/// </summary>
	public static bool is_guide_in_process = false;
	
	public static void ShowGuidesAndDailyQuestAfterNotifications()
	{
		// Defers the whole sequence until notifications are done, so guides never start on top of
		// them.
		InGameNotifications.CallWhenNotificationsFinished(GuidesSequenceLoop);
	}
	
	
	
	public static void GuidesSequenceLoop()
	{
		bool result = ShowGuideLayers();
		
		if(result)
		{
			// Runs only when no guide step matched. The clan quest result dialog is handed this
			// loop method itself as an argument.
			is_guide_in_process = false;
			
			// если смена клана то проигрываем пользователю сообщение
			if(ClanChangeDialogLayer.ProcessChangeClanId(PlayerData.preferences.guides.GetGuideState("clan_id_change_cause")))
			{
			}
			// если результат клан квеста отображаем
			else if(ClanQuestResultDialogLayer.Show(GuidesSequenceLoop))
			{
			}
			else
			{
				MapController.AnimatePointChanges();
			}
		}
	}
	
	
	
	/// <summary>
	/// Checks run in priority order, and the first match shows its UI and returns false.
	/// Lower-priority guides wait for a later pass, and true means nothing was shown.
	/// </summary>
	public static bool ShowGuideLayers()
	{
		is_guide_in_process = true;

		// Daily Quest
		if(DailyQuestMenu.ShowNewDailyQuest())
		{
			return false;
		}
		
        if (PlayerData.preferences.guides["need_show_boosters"] == 1)        
        {
            // The flag is cleared before the menu opens, so the boosters menu appears once per
            // flag set.
            PlayerData.preferences.guides.SetGuideState("need_show_boosters", 0);
			BaseMenu.Show<BoostersMenu>();
            return false;
        }
        
        // ShopSkillsGuide
		if (!IsSkillsGuideEnded())
		{
			// Each skills guide state points to where the player must go next. EndGuideBattle
			// shows the purchase prompt, GoToShop opens the equip menu, and GoToSkillSection or
			// StartEquipSkill opens the skills shop section.
			if (PlayerData.Guides.SkillsGuide == Guides.SkillState.EndGuideBattle)
			{
	            BaseLayer.Show<GuideGoToPurchaseSkillLayer>();
	            return false;
	        }
	        if (PlayerData.Guides.SkillsGuide == Guides.SkillState.GoToShop)
	        {
	            BaseMenu.ShowGround<EquipMenu>();
	            return false;
	        }
	        if (PlayerData.Guides.SkillsGuide == Guides.SkillState.GoToSkillSection ||
	            PlayerData.Guides.SkillsGuide == Guides.SkillState.StartEquipSkill)
	        {
	            BaseMenu.ShowGround<ShopSectionSkillsMenu>();
	            return false;
	        }
        }

        // GuideMapEvents
        if (PlayerData.preferences.guides["is_need_show_event_on_map"] == 1 && BaseMenu.current_menu is BattleMapMenu)
        {
			// The map event is only considered on the battle map. When ProcessMapEvent reports
			// false, the checks continue past this block.
			var is_need_return = DialogManager.ProcessMapEvent(PlayerData.preferences.guides.GetGuideState("map_event_type"), PlayerData.preferences.guides.GetGuideState("map_event_state"));
			if (is_need_return)
				return false;    
        }

            
        // achievement
        if (PlayerData.preferences.guides["achievement"] == 1)
        {
            // If any achievement layer is already open, the pass stops without returning true, so
            // the loop does not run its follow-ups.
            if (BaseLayer.IsDisplayed<GuideAchievementGained>() ||
			    BaseLayer.IsDisplayed<GuideAchievementGained_2_Profile>() ||
                BaseLayer.IsDisplayed<GuideAchievementGained_3_Award>())
            {
                return false;
            }

            // 1. STATE
            if (BaseMenu.current_menu is BattleMapMenu ||
                BaseMenu.current_menu is StartMenu
                || BaseMenu.current_menu is MultiplayerMenu
                || BaseMenu.current_menu is FriendsMenu)
            {
                // The achievement step follows the menu: general menus show step one, profile
                // entry shows step two, and the player's own achievements page shows step three.
                // On another player's page nothing is shown and the checks fall through.
                BaseLayer.Show<GuideAchievementGained>();
                return false;
            }
			
			// 1.5. STATE
			if(BaseMenu.current_menu is ProfileEntryMenu)
			{
				BaseLayer.Show<GuideAchievementGained_2_Profile>();
                return false;
			}

            // 2. STATE
			if(BaseMenu.current_menu is ProfileStatsAchievementsMenu &&
			   !(BaseMenu.current_menu as ProfileStatsAchievementsMenu).is_other_player)
            {
                BaseLayer.Show<GuideAchievementGained_3_Award>();
                return false;
            }
        }



        // GuideProfileSettings
        if (PlayerData.preferences.guides["profileSettings"] == 0 && BaseMenu.current_menu is ProfileEntryMenu)
        {
            // On the first profile visit the value goes from 0 to 1 and nothing is shown, so the
            // checks continue. On the next pass on that menu, 1 becomes 2 and the entry step
            // appears.
            PlayerData.preferences.guides["profileSettings"] = 1;
        }
        else if (PlayerData.preferences.guides["profileSettings"] == 1 || PlayerData.preferences.guides["profileSettings"] == 2)
        {
            if (BaseMenu.current_menu is ProfileEntryMenu)
            {
                PlayerData.preferences.guides["profileSettings"] = 2;
                BaseLayer.Show<GuideProfileSettings_1_Entry>();
                return false;
            }
        }
        if (PlayerData.preferences.guides["profileSettings"] == 2 && BaseMenu.current_menu is ProfileConfigurationMenu)
        {
            // Value 2 on the configuration menu shows the name change step. This check is
            // independent of the block above.
            BaseLayer.Show<GuideProfileSettings_2_ChangeName>();
            return false;
        }



		// Skipped in Lansato mode. Value 1 on the start or battle map menu calls Show(true), and
		// value 0 on the multiplayer menu calls Show(false).
		if(!LansatoLogic.IsLansatoMode())
        {
            // GuideMultiplayerLayer
            if (PlayerData.preferences.guides["multiplayer"] == 1)
            {
                if (BaseMenu.current_menu is StartMenu || BaseMenu.current_menu is BattleMapMenu)
                {
                    GuideMultiplayerLayer.Show(true);
                    return false;
                }
            }
            if (PlayerData.preferences.guides["multiplayer"] == 0 && BaseMenu.current_menu is MultiplayerMenu)
            {
                GuideMultiplayerLayer.Show(false);
                return false;
            }
        }

	   // GuideChat
        if (PlayerData.preferences.guides["chat"] == 1)
        {
            // Same pattern as multiplayer: value 1 on the start or battle map menu calls
            // Show(true), and value 0 on the common chat menu calls Show(false).
            if (BaseMenu.current_menu is StartMenu || BaseMenu.current_menu is BattleMapMenu)
            {
                GuideChatLayer.Show(true);
                return false;
            }
        }
        if (PlayerData.preferences.guides["chat"] == 0 && BaseMenu.current_menu is ChatCommonMenu)
        {
            GuideChatLayer.Show(false);
            return false;
        }


        // mode presentation
        if (PlayerData.preferences.guides["GuardianPresentation"] == 1 && BaseMenu.current_menu is BattleMapMenu)
        {
            // Mode presentations appear only on the battle map, one per pass, in the order
            // Guardian, Random, Tournament.
            BaseLayer.Show<GuideGuardianModePresentLayer>();
            return false;
        }

        if (PlayerData.preferences.guides["RandomModePresentation"] == 1 && BaseMenu.current_menu is BattleMapMenu)
        {
            BaseLayer.Show<GuideRandomModePresentLayer>();
            return false;
        }

        if (PlayerData.preferences.guides["TournamentModePresentation"] == 1 && BaseMenu.current_menu is BattleMapMenu)
        {
            BaseLayer.Show<GuideTournamentModePresentLayer>();
            return false;
        }
        

		// Снятие gui блокировки, если восстанавливаемся после краша
		if (PlayerData.preferences.guides["crixus_alert"] > 0 && PlayerData.preferences.guides["crixus_alert"] < 6)
		{
			// Values 1 to 5 show the first-weapon guide again, while 0 or 6 and above skip it.
			GuideBuyFirstWeapon.Show();
        	return false;
		}
		

        
        return true;
	}

    public static bool IsMainGuideEnded()
    {
        return PlayerData.Guides.MainGuide == Guides.MainState.Ended;
    }

    public static bool IsSkillsGuideEnded()
    {
        // Either the state Ended or a NewSkillsGuide counter of 3 or more counts as finished.
        if (PlayerData.Guides.SkillsGuide == Guides.SkillState.Ended ||
            PlayerData.preferences.guides.GetGuideState("NewSkillsGuide") >= 3)
            return true;
        else return false;
    }
    
    public static void ShowMainGuide()
    {
        // Opens the ground menu matching the current main guide step. Ended, and any state not
        // listed here, does nothing.
        switch (PlayerData.Guides.MainGuide)
        {
            case Guides.MainState.NotStarted:
                BaseMenu.ShowGround<StartMenu>();
                break;
            case Guides.MainState.StartedOld:
            case Guides.MainState.Started:
            case Guides.MainState.EndGuideBattle:
                BaseMenu.ShowGround<BattleMapMenu>();
                break;
            case Guides.MainState.GoToShop:
                BaseMenu.ShowGround<EquipMenu>();
	            break;
	        case Guides.MainState.GoToSkillSection:
	        case Guides.MainState.StartEquipSkill:
	            BaseMenu.ShowGround<ShopSectionSkillsMenu>();
	            break;
            case Guides.MainState.SkillEquipped:
                BaseMenu.ShowGround<BattleMapMenu>();
                break;
            case Guides.MainState.Ended:
                return;
        }
    }

	public static void EndGuide()
	{
		PlayerData.Guides.MainGuide = Guides.MainState.Ended;
		
		// Правка ошибок после последнего гуида
		GamePreferences.ClearAvailableContent();
		// Content is rebuilt after the state is set, then preferences are saved before the UI
		// badges are refreshed from that content.
		GamePreferences.UpdateAvailableContent();
		
		GamePreferences.SavePreferences();
		GamePreferences.UpdateNewContentUIBadges();
	}
	
	public enum GuideState
	{
		NotStarted,
		TrainingBattleStarted,
		TrainingBattleCompleted,
		RepairEnded,
		Battle2Start,
		Battle2Ended,
		SkillPurchased,
		SkillEquipped,
		NeedClickOnLord,
		NeedClickOnRamdomBattle,
		Battle3Start,
		Battle3Ended,
		GuideCompleted
	}
}
