/*
 * Routes commands that arrive as nested dictionaries. MessageListener reads
 * command_parameters.command_type and sends each command to a menu, to award handling or to a
 * navigation step. ApplyAwards writes gold, crystals, lives, title, step and opened-skill values
 * from the command's data into PlayerData.preferences, and returns a newly opened skill number or
 * -1; the back_to_main_menu branch uses that number to pick where to go. Numbers in these
 * dictionaries are boxed doubles, so they are unboxed as double before conversion to int or float.
 * SendMessageToGameActivity goes the other way and sends a command type and a string payload to
 * the server through ServerOperations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WinPlugin;

public class GameActivity
{
	/// <summary>
	/// Expects messageData to hold a command_parameters dictionary with a string command_type. A
	/// command type that matches no case does nothing, and most cases pass the nested data
	/// dictionary straight to a menu or layer.
	/// </summary>
	public static void MessageListener(IDictionary messageData)
	{
		IDictionary commandParameters = (IDictionary)messageData["command_parameters"];
		string commandType = (string)commandParameters["command_type"];

		switch (commandType)
		{
		case "chest_menu":
			ChestMenu.OpenMenu((IDictionary)commandParameters["data"]);
			break;
		case "battle_result_menu":
			BattleResultMenu.OpenMenu((IDictionary)commandParameters["data"]);
			break;
		// ApplyAwards runs before the layer is notified, and its return value is dropped here, so
		// a newly opened skill does not open the unlock dialog in this case.
		case "award_applied_on_guardian_mode":
			Debug.Log("Try apply award");
			ApplyAwards(commandParameters);
			GuardianGridLayer.OnAwardApplied();
			break;
		// Returning from a battle applies awards, reads flags from data, updates guides and
		// notifications, then takes one destination in this order of priority: multiplayer, clan
		// quests, guardian exit, newly opened skill, delayed map, immediate map.
		case "back_to_main_menu":
			ExternalLog.SetCollection(false);
			// skillIdx is the new open_skill value from ApplyAwards, or -1 when no new skill was
			// opened.
			int skillIdx = ApplyAwards(commandParameters);
			bool backToMultiplayer = false;
			bool isExitFromGuardianBattle = false;
			bool isNeedGoToSkillShop = false;
			bool isNeedBackToClanQuets = false;
			float timeToBack = 0f;

			// Each flag keeps its default of false or 0 when data or its key is missing.
			if (commandParameters.Contains("data"))
			{
				IDictionary data = (IDictionary)commandParameters["data"];

				if (data.Contains("back_to_multiplayer"))
				{
					backToMultiplayer = (bool)data["back_to_multiplayer"];
				}

				if (data.Contains("is_need_return_to_clan_quets"))
				{
					isNeedBackToClanQuets = (bool)data["is_need_return_to_clan_quets"];
				}

				if (data.Contains("is_exit_from_guardian_battle"))
				{
					isExitFromGuardianBattle = (bool)data["is_exit_from_guardian_battle"];
					// go_to_skill_shop is read without a Contains check, so it must arrive
					// together with is_exit_from_guardian_battle.
					isNeedGoToSkillShop = (bool)data["go_to_skill_shop"];
				}

				if (data.Contains("is_need_present_guardians") && (bool)data["is_need_present_guardians"])
				{
					PlayerData.preferences.guides.SetGuideState("GuardianPresentation", 1);
				}

				if (data.Contains("is_need_present_random_mode") && (bool)data["is_need_present_random_mode"])
				{
					PlayerData.preferences.guides.SetGuideState("RandomModePresentation", 1);
				}

				if (data.Contains("is_need_present_tournament_mode") && (bool)data["is_need_present_tournament_mode"])
				{
					PlayerData.preferences.guides.SetGuideState("TournamentModePresentation", 1);
				}

				if (data.Contains("is_need_show_event_on_map") && (bool)data["is_need_show_event_on_map"])
				{
					PlayerData.preferences.guides.SetGuideState("is_need_show_event_on_map", 1);
					// map_event_type and map_event_state must be present whenever
					// is_need_show_event_on_map is true, and they are stored as guide states
					// beside that flag.
					PlayerData.preferences.guides.SetGuideState("map_event_type", (int)((double)data["map_event_type"]));
					PlayerData.preferences.guides.SetGuideState("map_event_state", (int)((double)data["map_event_state"]));
				}

				// Any of the next four prompts clears this flag, which then blocks the
				// interstitial. For example, with is_need_rate and is_need_show_interstitial both
				// true, the rate prompt is queued and no interstitial is shown.
				bool flagForShowNotification = true;

				if (data.Contains("is_need_rate") && (bool)data["is_need_rate"])
				{
					InGameNotifications.AddToQueue(InGameNotifications.Type.RateItPrompt);
					flagForShowNotification = false;
				}

				if (data.Contains("is_need_equip_to_win") && (bool)data["is_need_equip_to_win"])
				{
					InGameNotifications.AddToQueue(InGameNotifications.Type.NeedEquipToWin);
					flagForShowNotification = false;
				}

				if (data.Contains("need_show_multiplayer_guide") && (bool)data["need_show_multiplayer_guide"])
				{
					PlayerData.preferences.guides["multiplayer"] = 1;
					flagForShowNotification = false;
				}

				if (data.Contains("need_show_chat_guide") && (bool)data["need_show_chat_guide"])
				{
					PlayerData.preferences.guides["chat"] = 1;
					flagForShowNotification = false;
				}

				if (flagForShowNotification
					&& data.Contains("is_need_show_interstitial")
					&& (bool)data["is_need_show_interstitial"])
				{
					BannerManager.ShowInterstitial();
				}

				if (data.Contains("exit_delay"))
				{
					// exit_delay is converted from double to float, and it delays the map only
					// when no destination of higher priority applies.
					timeToBack = (float)(double)data["exit_delay"];
				}

				if (data.Contains("update_skills"))
				{
					InventoryHelper.ParseItemsAndSkillsData((IDictionary)data["update_skills"]);
				}

				if (data.Contains("guide_data"))
				{
					PlayerData.preferences.GetGuides(data);
				}

				if (data.Contains("artifacts"))
				{
					PlayerData.preferences.GetArtifacts(data);
				}
			}

			if (backToMultiplayer)
			{
				BaseMenu.ShowGround<MultiplayerMenu>();
			}
			else if (isNeedBackToClanQuets)
			{
				ClanMenu.ShowClan(PlayerData.preferences.clanId, ClanMenu.MenuType.DailyQuest, true);
			}
			else if (isExitFromGuardianBattle)
			{
				// Leaving a guardian battle unloads bundles and clears the menu stack before the
				// next menu loads behind LoaderScene.
				BundleManager.ForceUnloadAllBundlesForLow();
				BaseMenu.ClearStack();

				if (isNeedGoToSkillShop)
				{
					// When loading finishes, the callback marks the skills layer to return to the
					// guardian screen, but only if the layer instance exists.
					BaseMenu.AsyncShowWithLoader<ShopSectionSkillsMenu>("LoaderScene", () => {
						if (ShopSectionSkillsLayer.instance != null)
						{
							ShopSectionSkillsLayer.instance.isNeedReturnToGuards = true;
						}
					});
				}
				else
				{
					BaseMenu.AsyncShowWithLoader<BattleMapMenu>("LoaderScene");
				}
			}
			else if (skillIdx >= 0)
			{
				BaseMenu.ShowGround<ShopSectionSkillsMenu>();

				// The order list is indexed by skillIdx - 1, so an open_skill value of 3 selects
				// openSkillOrder[2] as the skill shown in the unlock dialog.
				int skillIndex = MainCatalog.openSkillOrder[skillIdx - 1];
				SkillUnlockDialogLayer.OpenWithSkill(skillIndex);
			}
			else if (timeToBack > 0)
			{
				// The map is shown later through Timer, using exit_delay as the delay.
				Timer.Add(timeToBack, () => {
					BaseMenu.ShowGround<BattleMapMenu>();
				});
			}
			else
			{
				BaseMenu.ShowGround<BattleMapMenu>();
			}

			// These steps run for every back_to_main_menu command, whichever destination was
			// chosen above.
			InGameNotifications.CallNotificationLoop();

			PlayerData.preferences.GetWinStatistic();
			MapInfo.ProcessBattleEndStatistics();
			break;
		case "start_tournament":
			TournamentMenuNew.ShowGrid((IDictionary)commandParameters["data"]);
			break;
		case "start_guardian_battle":
			GuardianMenu.ShowGrid((IDictionary)commandParameters["data"]);
			break;
		case "update_enemy_avatar":
			RandomBattleGridLayer.UpdateEnemyAvatar((IDictionary)commandParameters["data"]);
			break;
		case "start_multiplayer_layer":
		case "back_to_wheel_layer":
			// Both commands share this handling. Only start_multiplayer_layer turns external log
			// collection on, while back_to_main_menu turns it off.
			if (commandType == "start_multiplayer_layer")
			{
				ExternalLog.SetCollection(true);
			}

			// Without data, neither the rate prompt nor the grid is shown.
			if (commandParameters.Contains("data"))
			{
				IDictionary data = (IDictionary)commandParameters["data"];

				if (data.Contains("is_need_rate") && (bool)data["is_need_rate"])
				{
					Debug.Log("!!!!! is_need_rate, add notification");
					InGameNotifications.AddToQueue(InGameNotifications.Type.RateItPrompt);
				}

				RandomBattleMenu.ShowGrid(data);
			}
			break;
		case "update_lives":
			PlayerData.preferences.ParseLiveData((IDictionary)commandParameters["live_data"]);
			break;
		case "show_smile":
			if (BattleLayer.instance != null)
			{
				// The smile number arrives as a double, and the command is dropped when no battle
				// layer exists.
				BattleLayer.instance.smileComponent.DrawBigSmile(false, (int)((double)commandParameters["data"]));
			}
			break;
		case "leave_from_tournament":
			BundleManager.ForceUnloadAllBundlesForLow();
			BaseMenu.ClearStack();
			// Bundles are unloaded first; the map load is then queued on Timer with 1 on low-RAM
			// devices and 0 otherwise.
			Timer.Add(BundleManager.isLowRamDevice ? 1 : 0, () => {
				BaseMenu.AsyncShowWithLoader<BattleMapMenu>("LoaderScene");
			});
			break;
		case "exit_from_random_grid_without_lives":
			BaseMenu.ClearStack();
			BaseMenu.Show<BattleMapMenu>();
			break;
		}
	}

	/// <summary>
	/// Applies each award found in data. Returns the new open_skill value when it is greater than
	/// the stored openedSkills, and returns -1 otherwise, including for null parameters or missing
	/// data.
	/// </summary>
	static int ApplyAwards(IDictionary commandParameters)
	{
		if (commandParameters != null && commandParameters.Contains("data"))
		{
			IDictionary data = (IDictionary)commandParameters["data"];

			if (data.Contains("gold"))
			{
				IDictionary gold = (IDictionary)data["gold"];
				// The panel animates from old_value to new_value, and the stored count is then set
				// to new_value.
				MoneyPanelLayer.SetGoldAnimated((int)(double)gold["old_value"], true, (int)(double)gold["new_value"]);
				PlayerData.preferences.goldCount = (int)(double)gold["new_value"];
			}

			if (data.Contains("crystals"))
			{
				IDictionary crystals = (IDictionary)data["crystals"];
				MoneyPanelLayer.SetCrystalsAnimated((int)(double)crystals["old_value"], true, (int)(double)crystals["new_value"]);
				PlayerData.preferences.crystallsCount = (int)(double)crystals["new_value"];
			}

			if (data.Contains("live_data"))
			{
				PlayerData.preferences.ParseLiveData((IDictionary)data["live_data"]);
			}

			if (data.Contains("title_id"))
			{
				// The current level is passed as the fallback, and OnTitleIncreased fires only
				// when the value read differs from the stored level; step below follows the same
				// pattern.
				int nextTileId = Catalogs.GetIntField(data, "title_id", PlayerData.preferences.level);

				if (nextTileId != PlayerData.preferences.level)
				{
					PlayerData.preferences.level = nextTileId;
					PlayerData.OnTitleIncreased();
				}
			}

			if (data.Contains("step"))
			{
				int nextStep = Catalogs.GetIntField(data, "step", PlayerData.preferences.step);

				if (nextStep != PlayerData.preferences.step)
				{
					PlayerData.preferences.step = nextStep;
					PlayerData.OnStepIncreased();
				}
			}

			// Logs each skill13 to skill21 key that is present; nothing else is done with those
			// keys.
			for (int i = 13; i <= 21; i++)
			{
				if (data.Contains("skill" + i))
				{
					Debug.Log("skill" + i);
				}
			}

			// -1 is the fallback for a missing open_skill. Example: with openedSkills 2,
			// open_skill 3 stores 3 and returns 3, while open_skill 2 returns -1 and leaves
			// openedSkills at 2.
			int openSkill = Catalogs.GetIntField(data, "open_skill", -1);

			if (openSkill >= 0 && openSkill > PlayerData.preferences.openedSkills)
			{
				PlayerData.preferences.openedSkills = openSkill;
				return openSkill;
			}
		}

		return -1;
	}

	/// <summary>
	/// Sends command_type and data as parallel arrays of keys and values to the
	/// send_message_to_game_activity server command. message defaults to empty, and the response
	/// callback does nothing.
	/// </summary>
	public static void SendMessageToGameActivity(string commandType, string message = "")
	{
		ServerOperations.CallUniversallCommand("send_message_to_game_activity", new string[] {
		"command_type",
		"data"
	}, new string[] {
		commandType,
		message
	},
		
		(string response) => {
		});
	}
}
