/*
 * Routes server battle messages, carried as dictionaries, to battle setup and per-round playback.
 * MessageListener reads the command type and passes the "data" payload to StartNewBattle, to
 * OnRoundDataReceived, or to the current battle's leave confirmation. StartNewBattle has to run
 * first: it initialises Battle.currentBattle, copies the battle settings and players into it, sets
 * isNeedInverseServerData and loads an arena scene. OnRoundDataReceived then reads that flag so
 * that each two-entry per-player list is mirrored and the local player stays at index 0. It fills
 * the CharacterAnimation arrays, the zones and the turn dump, and then calls ProcessTurn.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BattleManager : MonoBehaviour {
    
    /// <summary>
    /// Dispatches on the battle_command_type string, and any other value is ignored without error.
    /// Each handled command casts its data entry to IDictionary, so the payload must be a
    /// dictionary. A leave_accepted message is dropped when no battle is active.
    /// </summary>
    public static void MessageListener(IDictionary messageData) {
        string command_type = ((string)messageData["battle_command_type"]);
        switch(command_type) {
            case("new_battle"):
                CharacterAnimation.HideCharacters();
                StartNewBattle((IDictionary)messageData["data"]);
            break;
            case("round_data"):
                OnRoundDataReceived((IDictionary)messageData["data"]);
            break;
            case("leave_accepted"):
                if (Battle.currentBattle!=null) {
                    Battle.currentBattle.LeaveConfirmedOnServer((IDictionary)messageData["data"]);
                }
            break;
        }
    }


    
    /// <summary>
    /// Numbers in battleData arrive as boxed doubles. Each one is therefore unboxed to double
    /// before it is narrowed to int or float, because unboxing straight to int would throw
    /// InvalidCastException.
    /// </summary>
    public static void StartNewBattle(IDictionary battleData) {
        //init
        if ((int)((double)battleData["battle_type"])==(int)BattleType.FRIEND_BATTLE) {
            // InitBattle receives true only for FRIEND_BATTLE and false for every other type.
            BattleStarter.InitBattle(true);
        } else {
            BattleStarter.InitBattle(false);
        }

        // In test mode the battle is handed off right after InitBattle, so none of the fields
        // below are set and this method loads no scene.
        if (TestMode.isTestBattle) {
            TestMode.StartTestBatle(battleData);
            return;
        }

        // Both enums are built from the raw integers, so the server's numbering must match the
        // BattleType and BattleLocations declarations.
        Battle.currentBattle.battleType = (BattleType)((int)((double)battleData["battle_type"]));        
        Battle.currentBattle.battleLocation = (BattleLocations)((int)((double)battleData["battle_location"]));
        // Only the value 1 turns the friend dialog on.
        Battle.currentBattle.isNeedShowFriendDialog = Catalogs.GetIntField(battleData, "need_friend_dialog", 0) == 1;
        // This method only ever sets isRealPlayer to true. For other battle types the field keeps
        // whatever value it already had.
        if (Battle.currentBattle.battleType == BattleType.CHAT_PEOPLE_BATTLE || Battle.currentBattle.battleType == BattleType.FRIEND_BATTLE || Battle.currentBattle.battleType == BattleType.RANDOM_PEOPLE_BATTLE) {
            Battle.currentBattle.isRealPlayer = true;
        }
        
        // Power settings are read whenever the is_need_use_hit_power key is present, even if its
        // value is false. In that case power_data must contain minimal_power, wave_time,
        // power_states, power_label_data and limits. Only block_limit and safe_waves_count fall
        // back to defaults.
        if (battleData.Contains("is_need_use_hit_power")) {
            Battle.currentBattle.isNeedUsePower = (bool)battleData["is_need_use_hit_power"];
            IDictionary l_powerData = (IDictionary)battleData["power_data"];
            IList l_powerStates = (IList)l_powerData["power_states"];
            if (l_powerData.Contains("block_limit")) {
                Battle.currentBattle.blockLimit = (float)((double)l_powerData["block_limit"]);
            } else {
                Battle.currentBattle.blockLimit = 0.5f; //ранее был жестко задан, оставляем дефолт
            }
            if (l_powerData.Contains("safe_waves_count")) {
                Battle.currentBattle.safeWavesCount = (float)((double)l_powerData["safe_waves_count"]);
            } else {
                Battle.currentBattle.safeWavesCount = 2f; //дефолт
            }
            Battle.currentBattle.minimalPower = (float)((double)l_powerData["minimal_power"]);
            Battle.currentBattle.waveTime = (float)((double)l_powerData["wave_time"]);
            // randValues is reallocated to the length of power_states, so an empty list gives an
            // empty array.
            Battle.currentBattle.randValues = new float[l_powerStates.Count];
            for (int i=0; i<l_powerStates.Count; i++) {
                Battle.currentBattle.randValues[i] = (float)((double)l_powerStates[i]);
            }

            IDictionary l_powerLabelData = (IDictionary)l_powerData["power_label_data"];
            Battle.currentBattle.powerLabelConstantValue = (float)((double)l_powerLabelData["constant_value"]);
            Battle.currentBattle.powerLabelAdditionalValue = (float)((double)l_powerLabelData["additional_value"]);
            Battle.currentBattle.powerLabelPostfix = (string)l_powerLabelData["label_postfix"];
            IList l_limits = (IList)l_powerData["limits"];
            // Builds one PowerLimit per entry in limits, each holding a min/max range and a text
            // key.
            Battle.currentBattle.powerLimits = new AdvancedBattle.PowerLimit[l_limits.Count];
            for (int i=0; i<Battle.currentBattle.powerLimits.Length; i++) {
                Battle.currentBattle.powerLimits[i] = new AdvancedBattle.PowerLimit();
                IDictionary l_limit = (IDictionary)l_limits[i];
                Battle.currentBattle.powerLimits[i].minValue = (float)((double)l_limit["min_value"]);
                Battle.currentBattle.powerLimits[i].maxValue = (float)((double)l_limit["max_value"]);
                Battle.currentBattle.powerLimits[i].textKey = (string)l_limit["text_key"];
            }
        } 

        // If the key is absent, isNeedShowTimer keeps its previous value.
        if (battleData.Contains("is_need_timer")) {
            Battle.currentBattle.isNeedShowTimer = (bool)battleData["is_need_timer"];
        }

        // These three fields are cleared on every non-test start, before the players are assigned.
        Battle.currentBattle.playerScenario = null;
        Battle.currentBattle.enemyScenario = null;
        Battle.currentBattle.needShowTrainingGuide = false;
        //players
        IList l_serverPlayers = (IList)battleData["players"];
        //if we are receiver in the direct invite, we receive data of another player, but local player must be on the zero index in the battle
        if (Catalogs.GetIntField(battleData, "player_index", 0) == 1) {
            // Example: with player_index 1 the local player is players[1], so that entry is passed
            // first to InitPlayers. The flag makes OnRoundDataReceived mirror every round list in
            // the same way.
            Battle.currentBattle.isNeedInverseServerData = true;
            BattleStarter.InitPlayers(BattlePlayer.GetPlayerFromDictionary((IDictionary)l_serverPlayers[1]), BattlePlayer.GetPlayerFromDictionary((IDictionary)l_serverPlayers[0])); 
        } else {
            BattleStarter.InitPlayers(BattlePlayer.GetPlayerFromDictionary((IDictionary)l_serverPlayers[0]), BattlePlayer.GetPlayerFromDictionary((IDictionary)l_serverPlayers[1])); 
        }
        // Without current_round, roundCount is left unchanged.
        if (battleData.Contains("current_round")) {
            Battle.currentBattle.roundCount = (int)((double)battleData["current_round"]);
        }
        
        if (Battle.currentBattle.battleType == BattleType.TOURNAMENT_BATTLE) {
            string[] l_tournamentArenaNames = { "Tournament_0", "Tournament_1" };
            // Here battleLocation is an index into the two tournament arenas. Location 0 or 1
            // picks its own scene, and any value of 2 or more falls back to Tournament_0.
            int l_index = (int)Battle.currentBattle.battleLocation;
            if (l_index>=l_tournamentArenaNames.Length) {
                l_index = 0;
            }
            BattleStarter.LoadScene(l_tournamentArenaNames[l_index]);
        } else if (Battle.currentBattle.battleType == BattleType.GUARDIAN_BATTLE || Battle.currentBattle.battleType == BattleType.CLAN_GUARDIAN_BATTLE) {
            // Guardian and clan guardian battles always use Tournament_1, whatever their location.
            BattleStarter.LoadScene("Tournament_1");
        } else if (Battle.currentBattle.battleType == BattleType.RANDOM_PEOPLE_BATTLE) {
            // A direct invite loads MainScene instead of an arena scene.
            if (battleData.Contains("is_direct_invite") && (bool)battleData["is_direct_invite"]) {
                BattleStarter.LoadScene("MainScene");
            } else {
                // battleLocation is used directly as the index into BattleStarter.arenaNames, and
                // the default branch below does the same.
                BattleStarter.LoadScene(BattleStarter.arenaNames[(int)Battle.currentBattle.battleLocation]);
            }
            if (battleData.Contains("is_need_attach_smile_controller") && (bool)battleData["is_need_attach_smile_controller"]) {
                // The opponent's gender (slot 1) is passed first and the local player's second.
                // Both players are already in place from InitPlayers above.
                BotSmileController.Attach(Battle.currentBattle.playersInBattle[1].gender, Battle.currentBattle.playersInBattle[0].gender);
            }
        } else {
            string l_location = BattleStarter.arenaNames[(int)Battle.currentBattle.battleLocation];
            BattleStarter.LoadScene(l_location);
        }
    }


    static Dictionary<string, int> prevSkillCounts;

    /// <summary>
    /// Вызывается по приходу данных от сервера о произведенных ударах в бою
    /// </summary>
    public static void OnRoundDataReceived(IDictionary roundData) {
        // Every two-entry list below is read at index 1 - i when inverting. With inversion on,
        // slot 0 (the local player) takes server entry 1 and slot 1 takes entry 0. The lists must
        // have exactly two entries, because a third would give index -1.
        bool l_isNeedInverse = Battle.currentBattle.isNeedInverseServerData;
        Battle.currentBattle.isPlayerFirstPressAttack = (bool)roundData["is_first_player"];
        if (l_isNeedInverse) { //если приходят данные, на текущем устройстве должны отображаться инвертированные
            Battle.currentBattle.isPlayerFirstPressAttack = !Battle.currentBattle.isPlayerFirstPressAttack;
        }
        //анимации атак
        IList l_attackAnimations = (IList)roundData["attack_animations"];
        for (int i = 0; i < l_attackAnimations.Count; i++) {
            // Fills the static CharacterAnimation arrays in place, so each array must be at least
            // as long as its server list.
            CharacterAnimation.playersAttackIndex[i] = (int)((double)l_attackAnimations[l_isNeedInverse ? 1-i : i]);
        }
        //блоки
        IList l_blockAnimations = (IList)roundData["block_animations"];
        for (int i = 0; i < l_blockAnimations.Count; i++) {
            CharacterAnimation.playersBlockDamageIndex[i] = (int)((double)l_blockAnimations[l_isNeedInverse ? 1 - i : i]);
        }
        //прилет дамага
        IList l_receiveDamageAnimations = (IList)roundData["receive_damage_animations"];
        for (int i = 0; i < l_receiveDamageAnimations.Count; i++) {
            CharacterAnimation.playersReceiveDamageIndex[i] = (int)((double)l_receiveDamageAnimations[l_isNeedInverse ? 1 - i : i]);
        }
        //defend and attack zones, used books
        IList l_playersData = (IList)roundData["players"];
        for (int i = 0; i < l_playersData.Count; i++) {
            IDictionary l_playerData = (IDictionary)l_playersData[l_isNeedInverse ? 1 - i : i];
            Battle.currentBattle.playersInBattle[i].activatedSkillId = (int)((double)l_playerData["skill_id"]);
            // Skill use is booked only for slot 0, the local player. activatedSkillId is the slot
            // index into activeSkills, and -1 means no skill was used. The slot count and the
            // matching preferences count each drop by one, and at 0 the slot is cleared. Example:
            // slot 2 holding 1 charge drops to 0, and SetSkillInSlot(2, 0) empties it.
            if (Battle.currentBattle.playersInBattle[i].activatedSkillId != -1 && i == 0) {
                int skill_id_ = (int)Battle.currentBattle.playersInBattle[i].activeSkills[Battle.currentBattle.playersInBattle[i].activatedSkillId].skillId;
                Battle.currentBattle.playersInBattle[i].activeSkills[Battle.currentBattle.playersInBattle[i].activatedSkillId].skillsCount--;
                if (PlayerData.preferences.skillsInfo.ContainsKey(skill_id_)) {
                    PlayerData.preferences.skillsInfo[skill_id_].itemsCount--;
                }
                if (Battle.currentBattle.playersInBattle[i].activeSkills[Battle.currentBattle.playersInBattle[i].activatedSkillId].skillsCount == 0) {
                    PlayerData.SetSkillInSlot(Battle.currentBattle.playersInBattle[i].activatedSkillId, 0);
                }
            }
            // Both zone lists are cleared before refilling, and every server zone is added with
            // false as the second argument.
            Battle.currentBattle.playersInBattle[i].defendZones.Clear();
            IList l_defendZones = (IList)l_playerData["defend_zones"];
            for (int j = 0; j < l_defendZones.Count; j++) {
                Battle.currentBattle.playersInBattle[i].AddDefendZone((int)((double)(l_defendZones[j])), false);
            }
            Battle.currentBattle.playersInBattle[i].attackZones.Clear();
            IList l_attackZones = (IList)l_playerData["attack_zones"];
            for (int j = 0; j < l_attackZones.Count; j++) {
                Battle.currentBattle.playersInBattle[i].AddAttackZone((int)((double)(l_attackZones[j])), false);
            }
        }

        //get turn dump information
        IDictionary l_turnDump = (IDictionary)roundData["turn_dump"];
        IList l_hit_success = (IList)l_turnDump["is_hit_success"];
        for (int i = 0; i < l_hit_success.Count; i++) {
            CharacterAnimation.isPlayerHitSuccess[i] = (bool)(l_hit_success[l_isNeedInverse ? 1 - i : i]);
        }

        IList l_winResult = (IList)l_turnDump["is_player_win"];
        for (int i = 0; i < l_winResult.Count; i++) {
            CharacterAnimation.isPlayerWin[i] = (bool)(l_winResult[l_isNeedInverse ? 1 - i : i]);
        }

        // isTechnicalWin is only overwritten when the round carries the key.
        if (roundData.Contains("is_technical_win")) {
            Battle.currentBattle.isTechnicalWin = (bool)(roundData["is_technical_win"]);
        }
        IList l_playerHits = (IList)l_turnDump["hits"];
        // A fresh two-entry turnDump is built every round. The outer hits index i selects
        // turnDump[i] directly, while the inner index j is the mirrored one. Each hit dictionary's
        // keys and values are stored as strings in players[j].
        Battle.currentBattle.turnDump = new TurnDump[2];
        Battle.currentBattle.turnDump[0] = new TurnDump();
        Battle.currentBattle.turnDump[1] = new TurnDump();
        for (int i = 0; i < ((ICollection)l_playerHits).Count; i++) {
            IList l_allHitsOfPlayer = (IList)l_playerHits[i];
            for (int j = 0; j < l_allHitsOfPlayer.Count; ++j) {
                IDictionary l_hits = (IDictionary)(l_allHitsOfPlayer[l_isNeedInverse ? 1 - j : j]);
                foreach (DictionaryEntry de in l_hits)
                {
                    Battle.currentBattle.turnDump[i].players[j].Add(de.Key.ToString(), de.Value.ToString());
                }
            }
        }

        IList l_onRoundEndActions = (IList)l_turnDump["on_round_end"];
        for (int i = 0; i < l_onRoundEndActions.Count; i++) {
            // Each slot's end-of-round dictionary is cleared and refilled with stringified keys
            // and values. Only slots up to the list count are touched.
            Battle.currentBattle.onRoundEndActions[i].Clear();
            IDictionary l_actionsOfPlayer = (IDictionary)l_onRoundEndActions[l_isNeedInverse ? 1 - i : i];
            foreach (DictionaryEntry de in l_actionsOfPlayer) {
                Battle.currentBattle.onRoundEndActions[i].Add(de.Key.ToString(), de.Value.ToString());
            }
        }

        // ProcessTurn runs last, once every animation index, zone, turn dump entry and
        // end-of-round action for this round is in place.
        Battle.currentBattle.ProcessTurn();
    }

    public static void SwapIntArrays(int[] arrayFirst, int[] arraySecond) {
        int[] l_temporary = arrayFirst;
        arrayFirst = arraySecond;
        arraySecond = l_temporary;
    }
}
