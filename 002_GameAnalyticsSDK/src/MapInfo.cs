/*
 * Static helpers that route taps on map points to the right dialog, send point activations to the
 * server and apply the replies. They also keep per-point win/loss progress in player preferences
 * and report guide statistics from it. ProcessInterface picks a dialog state and either shows a
 * dialog or calls ProcessMapPoint. ProcessMapPoint sends the start_map_point command and, in its
 * callback, credits gold or crystals or stores a cooldown. A separate server push,
 * OnUpdateMapPointsFromServerReceived, rewrites stored progress, which GetWinsCount then reads to
 * choose which start or end statistic to send.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapInfo
{
    /// <summary>
    /// Point categories; the switch statements in this class compare against these members, and the
    /// numeric value 9 is not assigned to any of them.
    /// </summary>
    public enum MapPointsType
    {
        RandomBattle, 
        MonsterBattle, 
        TournamentBattle, 
        LordBattle, 
        Gold, 
        Crystals, 
        Chest, 
        Wheel, 
        GuideBattle, 
        /// <summary>
        /// The explicit values mean CustomBattle is 10 and GuardianBattle is 11, while the
        /// implicitly numbered members run from 0 for RandomBattle to 8 for GuideBattle.
        /// </summary>
        CustomBattle = 10, 
        GuardianBattle = 11, 
    }
    
    /// <summary>
    /// Handle to the pending five-second release of the resource lock, kept so a new lock or a
    /// server reply can cancel it.
    /// </summary>
    private static TimerUnit resourceTimer;
    
    /// <summary>
    /// Set while a gold or crystal request is outstanding; ProcessMapPoint drops further resource
    /// requests until it clears.
    /// </summary>
    private static bool isResourceOperationInProcess = false;

    /// <summary>
    /// Point ids whose wins GetWinsCount counts for the second title; ProcessBattleStartStatistics
    /// checks the same ids by literal comparison, so both lists must change together.
    /// </summary>
    private static readonly string[] secondTitlePoints = new string[] { "Monster_1_0", "Monster_1_1", "Monster_1_2", "Master_1" };

    private static readonly string[] thirdTitlePoints = new string[] { "Monster_2_0", "Monster_2_1", "Monster_2_2", "Knight_2_5", "Knight_2_6", "Knight_2_7", "Master_2" };

    private static readonly string[] fourthTitlePoints = new string[] { "Guardian_3", "Monster_3_0", "Monster_3_1", "Monster_3_2", "Knight_3_1", "Knight_3_2", "Knight_3_3", "Master_3" };
    
    /// <summary>
    /// Value type, so a copy read from mapProgress must be written back into the dictionary for
    /// changes to stick.
    /// </summary>
    public struct Progress
    {
        public int winCount;
        
        public int loseCount;
    }
    
    /// <summary>
    /// Maps a point type to a string prefix; CustomBattle and GuardianBattle have no case and fall
    /// to the default empty string.
    /// </summary>
    public static string MapPointsTypeString(MapPointsType type)
    {
        switch (type)
        {
            case MapPointsType.RandomBattle:
                return "Random_";
            case MapPointsType.MonsterBattle:
                return "Monster_";
            case MapPointsType.TournamentBattle:
                return "Tournament_";
            case MapPointsType.LordBattle:
                return "Master_";
            case MapPointsType.Gold:
                return "Gold_";
            case MapPointsType.Crystals:
                return "Crystal_";
            case MapPointsType.Chest:
                return "Chest_";
            case MapPointsType.Wheel:
                return "Wheel_";
            case MapPointsType.GuideBattle:
                return "Guide_";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Shows the dialog layer for a point in the given state. A pending guide that requires
    /// equipment takes precedence and suppresses every other dialog. Gold and crystal points open
    /// without the click sound. Any type not handled explicitly first goes to the scenario dialog
    /// manager and only falls back to CustomDialogLayer when that call returns false.
    /// </summary>
    public static void OpenInterace(MapCatalog.MapPoint point, BaseMapDialog.DialogState dialogState, bool isCanIgnoreEquipment = false)
    {
        if (GuideNeedEquipToKillCrixusLayer.IsNeedShow(point))
        {
            GuideNeedEquipToKillCrixusLayer.Show();
            return;
        }

        // Each branch shows the layer first and then hands it the point and state.
        if (point.type == MapPointsType.Gold)
        {
            BaseLayer.Show<MapGoldDialoglayer>();
            MapGoldDialoglayer.SetMapPoint(point, dialogState);
        }
        else if (point.type == MapPointsType.Crystals)
        {
            BaseLayer.Show<MapCrystalsDialogLayer>();
            MapCrystalsDialogLayer.SetMapPoint(point, dialogState);
        }
        else if (point.type == MapPointsType.RandomBattle)
        {
            PlaySound.playSound("menu/ButtonClick");
            BaseLayer.Show<MapRandomDialogLayer>();
            MapRandomDialogLayer.SetMapPoint(point, dialogState);
        }
        else if (point.type == MapPointsType.GuardianBattle)
        {
            PlaySound.playSound("menu/ButtonClick");
            BaseLayer.Show<MapGuardianDialogLayer>();
            MapGuardianDialogLayer.SetMapPoint(point, dialogState);
        }
        else
        {
            // Covers monster, tournament, lord, chest, wheel, guide and custom points, since each
            // has no branch of its own.
            PlaySound.playSound("menu/ButtonClick");
            if (!DialogManager.ShowScenarioDialogOnMap(point, dialogState, isCanIgnoreEquipment))
            {
                BaseLayer.Show<CustomDialogLayer>();
                CustomDialogLayer.SetMapPoint(point, dialogState);
            }
        }
    }

    /// <summary>
    /// Decides which dialog state a tapped point opens in. The checks run in order, so the first
    /// match wins. A title requirement above the player's level beats everything, and a stored
    /// timer beats action choice. Gold and crystal points ignore their timers here and go straight
    /// to the server.
    /// </summary>
    public static void ProcessInterface(string pointId)
    {
        MapCatalog.MapPoint point = MapCatalog.GetPoint(pointId);
        
        // Проверка на титул
        if (point.titleNeeded > PlayerData.preferences.level)
        {
            UnityEngine.Debug.Log("Open interface");
            OpenInterace(point, BaseMapDialog.DialogState.TitleMismatch);
        }
        else if (point.type != MapPointsType.Gold && point.type != MapPointsType.Crystals && (PlayerData.preferences.mapTimers.ContainsKey(pointId)))
        {
            // Any entry in mapTimers for the id counts as cooldown; the stored expiry time is not
            // compared with the current time here.
            OpenInterace(point, BaseMapDialog.DialogState.AwardInCooldown);
        }
        else if (point.type == MapPointsType.Chest || point.type == MapPointsType.TournamentBattle
            || point.type == MapPointsType.CustomBattle || point.type == MapPointsType.GuardianBattle
            || point.type == MapPointsType.RandomBattle)
        {
            // These types let the player pick an action in the dialog instead of contacting the
            // server right away.
            OpenInterace(point, BaseMapDialog.DialogState.ChooseAction);

        }
        else
        {
            // Monster, lord, wheel and guide points show a waiting dialog while the request runs;
            // gold and crystals are sent with no dialog.
            if (point.type != MapPointsType.Gold && point.type != MapPointsType.Crystals)
                OpenInterace(point, BaseMapDialog.DialogState.ProcessingOnServer);
            // Uses point.id rather than pointId, so the id stored on the catalog entry is what
            // goes to the server.
            ProcessMapPoint(point.id);
        }
    }

    /// <summary>
    /// Sends start_map_point for the point and handles the reply asynchronously. For gold and
    /// crystal points it first takes the resource lock, and returns with nothing sent if the lock
    /// is already held. The optional action runs only on a successful reply that is not a timer
    /// update. The analytics start, the Google Play event and the start statistics fire as soon as
    /// the request is issued, without waiting for the reply.
    /// </summary>
    public static void ProcessMapPoint(string pointId, ResultAction action = null)
    {
        MapCatalog.MapPoint processedPoint = MapCatalog.GetPoint(pointId);
        if (processedPoint.type == MapPointsType.Gold || 
            processedPoint.type == MapPointsType.Crystals)
        {
            // A second resource tap while a request is pending is dropped entirely, including its
            // statistics.
            if (isResourceOperationInProcess)
                return;
            
            // Locks further resource requests; the lock clears on a successful reply or after five
            // seconds, whichever comes first.
            StartResourceLockTimer();
        }
        
        ServerOperations.CallUniversallCommand("start_map_point", new[] { "point_id" }, new[] { pointId }, (response) =>
        {
            // The JSON decoder yields numbers as double, which is why the numeric fields below are
            // cast through double before int or float.
            IDictionary responseDictionary = (IDictionary)MiniJSON_dortador.jsonDecode(response);

            // A missing "result" key is treated the same as "Failed". In that branch the lock is
            // not cleared here, so it expires only through its five-second timer.
            if (responseDictionary.Contains("result") && (string)responseDictionary["result"] != "Failed")
            {
                StopResourceLockTimer();
                
                string result = (string)responseDictionary["result"];
                if (result == "AddGold")
                {
                    // new_gold_count is the absolute total from the server, not an increment;
                    // AddGoldOnMap derives the increment itself.
                    AddGoldOnMap(pointId, (int)(double)responseDictionary["new_gold_count"]);
                }

                if (result == "AddCrystals")
                {
                    AddCrystalsOnMap(pointId, (int)(double)responseDictionary["new_crystal_count"]);
                }

                // Timer updates open the cooldown dialog instead of running the action; for
                // example, a TimerData of 3600 stores an expiry one hour after the current local
                // time.
                if (result == "UpdateTimer")
                {
                    float seconds = (float)(double)responseDictionary["TimerData"];

                    PlayerData.preferences.mapTimers[pointId] = DateTime.Now.AddSeconds(seconds);
                    OpenInterace(processedPoint, BaseMapDialog.DialogState.AwardInCooldown);
                }
                // The cooldown dialog replaces the waiting one, so only the other answers close it.
                else if (action != null)
                {
                    action();
                }
            }
            else
            {
                // On failure the start menu is shown and the action is not invoked.
                UnityEngine.Debug.Log("Process map point failed");
                BaseMenu.Show<StartMenu>();
            }
            // Closes the timing opened after the request was issued, on both the success and the
            // failure path.
            GoogleAnalytics.EndTimingEvent("server", "process_point_on_server");
            return;
        });
        
        // Started after CallUniversallCommand returns, paired with the EndTimingEvent inside the
        // callback.
        GoogleAnalytics.StartTimingEvent("server", "process_point_on_server");
        
        GooglePlayServiceEvents.OnStartBattle(processedPoint);
        ProcessBattleStartStatistics(processedPoint.id);
    }

    /// <summary>
    /// Sends a guide statistic when a battle starts, chosen by the point's title group and by how
    /// many points in that group already have a win. Each event is sent only while
    /// PlayerData.Guides["stat"] is at or below that event's step number, so steps already passed
    /// are not reported again. Win counts outside the listed cases send nothing.
    /// </summary>
    public static void ProcessBattleStartStatistics(string pointId)
    {
        // Independent of the group checks below; Master_0 belongs to none of the three arrays.
        if (pointId == "Master_0" && PlayerData.Guides["stat"] <= 74)
        {
            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G74StartCrixusBattle);
        }
        if (pointId == "Monster_1_0" || pointId == "Monster_1_1" || pointId == "Monster_1_2" || pointId == "Master_1")
        {
                // The count is taken before this battle's result exists. For example, with
                // Monster_1_0 won twice and Monster_1_1 once, GetWinsCount returns 2 and
                // G87Start3Battle is sent if stat is at most 87.
                switch (GetWinsCount(secondTitlePoints))
                {
                    case 0:
                        if (PlayerData.Guides["stat"] <= 81)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G81Start1Battle);
                        }
                        break;
                    case 1:
                        if (PlayerData.Guides["stat"] <= 85)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G85Start2Battle);
                        }
                        break;
                    case 2:
                        if (PlayerData.Guides["stat"] <= 87)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G87Start3Battle);
                        }
                        break;
                    case 3:
                        if (PlayerData.Guides["stat"] <= 89)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G89StartLord2Battle);
                        }
                        break;
                }
                
        }
        if (pointId == "Monster_2_0" || pointId == "Monster_2_1" || pointId == "Monster_2_2" || pointId == "Knight_2_5" || pointId == "Knight_2_6" || pointId == "Knight_2_7" || pointId == "Master_2")
        {
                switch (GetWinsCount(thirdTitlePoints))
                {
                    case 0:
                        if (PlayerData.Guides["stat"] <= 95)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G95Start1BattleT2);
                        }
                        break;
                    case 1:
                        if (PlayerData.Guides["stat"] <= 97)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G97Start2BattleT2);
                        }
                        break;
                    case 2:
                        if (PlayerData.Guides["stat"] <= 99)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G99Start3BattleT2);
                        }
                        break;
                    case 3:
                        if (PlayerData.Guides["stat"] <= 101)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G101Start4BattleT2);
                        }
                        break;
                    case 4:
                        if (PlayerData.Guides["stat"] <= 103)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G103Start5BattleT2);
                        }
                        break;
                    case 5:
                        if (PlayerData.Guides["stat"] <= 105)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G105Start6BattleT2);
                        }
                        break;
                    case 6:
                        if (PlayerData.Guides["stat"] <= 107)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G107StartLord3Battle);
                        }
                        break;

                }
                
        }
        // The fourth group has eight points, so counts 0 through 7 map to eight distinct start
        // events.
        if (pointId == "Guardian_3" || pointId == "Monster_3_0" || pointId == "Monster_3_1" || pointId == "Monster_3_2" || pointId == "Knight_3_1" || pointId == "Knight_3_2" || pointId == "Knight_3_3" || pointId == "Master_3")
        {
            switch (GetWinsCount(fourthTitlePoints))
            {
                case 0:
                    if (PlayerData.Guides["stat"] <= 111)
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G111Start1BattleT3);
                    }
                    break;
                case 1:
                    if (PlayerData.Guides["stat"] <= 113)
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G113Start2BattleT3);
                    }
                    break;
                case 2:
                    if (PlayerData.Guides["stat"] <= 115)
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G115Start3BattleT3);
                    }
                    break;
                case 3:
                    if (PlayerData.Guides["stat"] <= 117)
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G117Start4BattleT3);
                    }
                    break;
                case 4:
                    if (PlayerData.Guides["stat"] <= 121)
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G121Start5BattleT3);
                    }
                    break;
                case 5:
                    if (PlayerData.Guides["stat"] <= 123)
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G123Start6BattleT3);
                    }
                    break;
                case 6:
                    if (PlayerData.Guides["stat"] <= 125)
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G125Start7BattleT3);
                    }
                    break;
                case 7:
                    if (PlayerData.Guides["stat"] <= 127)
                    {
                        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G127StartLord4Battle);
                    }
                    break;

            }

        }
    }

    /// <summary>
    /// Sends end-of-battle guide statistics from the progress already updated with the result, so
    /// its cases run one higher than the matching start cases. For example, a first win in the
    /// second group gives a count of 1 and sends G82End1Battle. All three groups are checked on
    /// every call whatever point was played, so the stat thresholds alone keep already reported
    /// steps from repeating.
    /// </summary>
    public static void ProcessBattleEndStatistics()
    {

                // Count 0 has no case here, since an end event needs at least one win.
                switch (GetWinsCount(secondTitlePoints))
                {
                    case 1:
                        if (PlayerData.Guides["stat"] <= 82)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G82End1Battle);
                        }
                        break;
                    case 2:
                        if (PlayerData.Guides["stat"] <= 86)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G86End2Battle);
                        }
                        break;
                    case 3:
                        if (PlayerData.Guides["stat"] <= 88)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G88End3Battle);
                        }
                        break;
                    case 4:
                        if (PlayerData.Guides["stat"] <= 90)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G90EndLord2Battle);
                        }
                        break;
                }

                // Cases 1 to 7 cover up to all seven third-title points being won.
                switch (GetWinsCount(thirdTitlePoints))
                {

                    case 1:
                        if (PlayerData.Guides["stat"] <= 96)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G96End1BattleT2);
                        }
                        break;
                    case 2:
                        if (PlayerData.Guides["stat"] <= 98)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G98End2BattleT2);
                        }
                        break;
                    case 3:
                        if (PlayerData.Guides["stat"] <= 100)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G100End3BattleT2);
                        }
                        break;
                    case 4:
                        if (PlayerData.Guides["stat"] <= 102)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G102End4BattleT2);
                        }
                        break;
                    case 5:
                        if (PlayerData.Guides["stat"] <= 104)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G104End5BattleT2);
                        }
                        break;
                    case 6:
                        if (PlayerData.Guides["stat"] <= 106)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G106End6BattleT2);
                        }
                        break;
                    case 7:
                        if (PlayerData.Guides["stat"] <= 108)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G108EndLord3Battle);
                        }
                        break;
                }

                // Cases 1 to 8 cover up to all eight fourth-title points being won.
                switch (GetWinsCount(fourthTitlePoints))
                {

                    case 1:
                        if (PlayerData.Guides["stat"] <= 112)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G112End1BattleT3);
                        }
                        break;
                    case 2:
                        if (PlayerData.Guides["stat"] <= 114)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G114End2BattleT3);
                        }
                        break;
                    case 3:
                        if (PlayerData.Guides["stat"] <= 116)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G116End3BattleT3);
                        }
                        break;
                    case 4:
                        if (PlayerData.Guides["stat"] <= 118)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G118End4BattleT3);
                        }
                        break;
                    case 5:
                        if (PlayerData.Guides["stat"] <= 122)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G122End5BattleT3);
                        }
                        break;
                    case 6:
                        if (PlayerData.Guides["stat"] <= 124)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G124End6BattleT3);
                        }
                        break;
                    case 7:
                        if (PlayerData.Guides["stat"] <= 126)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G126End7BattleT3);
                        }
                        break;
                    case 8:
                        if (PlayerData.Guides["stat"] <= 128)
                        {
                            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G128EndLord4Battle);
                        }
                        break;
                }
    }

    /// <summary>
    /// Counts how many of the given points have been won at least once; points absent from
    /// mapProgress add nothing.
    /// </summary>
    private static int GetWinsCount(string[] titlePoints)
    {
        int count = 0;
        for (int i = 0; i < titlePoints.Length; i++)
        {
            if (PlayerData.preferences.mapProgress.ContainsKey(titlePoints[i]))
            {
                // Min caps each point at one, so repeated wins on a point do not advance the
                // count; a point with winCount 3 adds 1.
                count += Mathf.Min(1, PlayerData.preferences.mapProgress[titlePoints[i]].winCount);
            }
        }

        return count;
    }

    /// <summary>
    /// Applies a server-confirmed gold total to the player, starts the point's cooldown from its
    /// catalog delay, plays a firework of the gained amount on the map marker and, when allowed,
    /// schedules a local push for when the delay ends.
    /// </summary>
    private static void AddGoldOnMap(string pointId, int newGoldCount)
    {
        // The gain is measured against the count held before the new total is passed on; for
        // example, 120 held and 150 received gives a firework of 30.
        int deltaGold = newGoldCount - PlayerData.preferences.goldCount;
        PlayerData.preferences.SetGoldWithAnimation(newGoldCount);
        // Written with the catalog delay, which is what ProcessInterface and the dialogs later see
        // as the cooldown entry.
        PlayerData.preferences.mapTimers[pointId] = DateTime.Now.AddSeconds(MapCatalog.GetPoint(pointId).delay);
        MapController.GetMarkerObject(pointId).GetComponent<MapMarker>().MakeFirework(deltaGold);
        // The push delay is the catalog delay truncated to whole seconds.
        if (ParsePushNotifications.IsCanSendPushes())
        {
            ParsePushNotifications.SendLocalPush(Localizations.GetString(LocalizationEnum.RES_RESOURCES_PRODUCED, 0),
                NotificationsId.GoldFromMapAward, (int)(MapCatalog.GetPoint(pointId).delay));
        }
    }

    /// <summary>
    /// Crystal counterpart of AddGoldOnMap with the same order of steps: compute the gain, apply
    /// the total, set the cooldown, play the firework, then schedule the push.
    /// </summary>
    private static void AddCrystalsOnMap(string pointId, int newCrystalCount)
    {
        int deltaCrystal = newCrystalCount - PlayerData.preferences.crystallsCount;
        PlayerData.preferences.SetCrystalWithAnimation(newCrystalCount);
        PlayerData.preferences.mapTimers[pointId] = DateTime.Now.AddSeconds(MapCatalog.GetPoint(pointId).delay);
        MapController.GetMarkerObject(pointId).GetComponent<MapMarker>().MakeFirework(deltaCrystal);
        if (ParsePushNotifications.IsCanSendPushes())
        {
            ParsePushNotifications.SendLocalPush(Localizations.GetString(LocalizationEnum.RES_RESOURCES_RESIVED, 0),
                NotificationsId.CrystalFromMapAward, (int)(MapCatalog.GetPoint(pointId).delay));
        }
    }

    /// <summary>
    /// Takes the resource lock and schedules its automatic release after five seconds.
    /// </summary>
    private static void StartResourceLockTimer()
    {
        isResourceOperationInProcess = true;
        // Stopping any previous timer first leaves a single pending release, so an earlier timer
        // cannot clear a newer lock early.
        Timer.Stop(ref resourceTimer);
        resourceTimer = Timer.Add(5f, () => { isResourceOperationInProcess = false; }); 
    }
    
    /// <summary>
    /// Releases the lock at once and cancels the pending automatic release.
    /// </summary>
    private static void StopResourceLockTimer()
    {
        isResourceOperationInProcess = false;
        Timer.Stop(ref resourceTimer);
    }

    /// <summary>
    /// Applies a server push of updated point progress. For each listed point it overwrites win and
    /// lose counts, saves preferences, refreshes content and badges, and reports a win or a loss to
    /// Google Play. Nothing happens when "points_data" is absent.
    /// </summary>
    public static void OnUpdateMapPointsFromServerReceived(IDictionary commandDictionary)
    {
        if (commandDictionary.Contains("points_data"))
        {
            IDictionary pointsData = (IDictionary)commandDictionary["points_data"];
            IList pointsDataList = (IList)pointsData["updated_points"];
            for (int i = 0; i <pointsDataList.Count; i++)
            {
                IDictionary pointData = (IDictionary)pointsDataList[i];
                string pointId = (string)pointData["id"];
                IDictionary dataDictionary = (IDictionary)pointData["data"];
                // A missing "win" or "lose" key is read as zero.
                int winCount = 0;
                if (dataDictionary.Contains("win"))
                {
                    winCount = (int)(double)dataDictionary["win"];
                }

                int loseCount = 0;
                if (dataDictionary.Contains("lose"))
                {
                    loseCount = (int)(double)dataDictionary["lose"];
                }
                
                // Because Progress is a struct, this is a local copy holding the values from
                // before this update.
                Progress updatedProgress = PlayerData.preferences.MapPointProgress(pointId);
                MapCatalog.MapPoint updatedPoint = MapCatalog.GetPoint(pointId);
                
                // Called before the copy is overwritten, so the quest check sees the old progress
                // together with the new win count.
                PostDialog.OnQuestCompletion(updatedProgress, updatedPoint, pointId, winCount);

                // A battle counts as won only when the win count grew; any update without growth,
                // including an unchanged count, is reported as a loss below.
                bool isWin = updatedProgress.winCount < winCount;
                updatedProgress.winCount = winCount;
                updatedProgress.loseCount = loseCount;

                // Writes the modified copy back, adding the entry if the point had no progress
                // yet.
                if (PlayerData.preferences.mapProgress.ContainsKey(pointId))
                {
                    PlayerData.preferences.mapProgress[pointId] = updatedProgress;
                }
                else
                {
                    PlayerData.preferences.mapProgress.Add(pointId, updatedProgress);
                }

                // Content availability, saving and badges are refreshed once per updated point,
                // not once per push.
                GamePreferences.UpdateAvailableContent();
                GamePreferences.SavePreferences();
                GamePreferences.UpdateNewContentUIBadges();
                if (isWin)
                {
                    GooglePlayServiceEvents.OnWinBattle();
                }
                else
                {
                    GooglePlayServiceEvents.OnLoseBattle();
                }
            }
        }
    }

    /// <summary>
    /// Builds a progress map from decoded server data keyed by point id. Each value is read as a
    /// dictionary with optional "win" and "lose" numbers that default to zero. A null input returns
    /// an empty map.
    /// </summary>
    public static Dictionary<string, Progress> ParseMapProgress(IDictionary data)
    {
        Dictionary<string, Progress> parsedSuccessfully = new Dictionary<string, Progress>();
        if (null != data)
        {
            // Keys are cast to string, so every key in the data must be a string.
            foreach (string key1 in data.Keys)
            {
                int winCount = 0;
                if (((IDictionary)data[key1]).Contains("win"))
                {
                    winCount = (int)(double)(((IDictionary)data[key1])["win"]);
                }
                int loseCount = 0;
                if (((IDictionary)data[key1]).Contains("lose"))
                {
                    loseCount = (int)(double)(((IDictionary)data[key1])["lose"]);
                }
                parsedSuccessfully.Add(key1, new Progress {
                        winCount = winCount,
                        loseCount = loseCount
                    });
            }
        }
        return parsedSuccessfully;
    }
}
