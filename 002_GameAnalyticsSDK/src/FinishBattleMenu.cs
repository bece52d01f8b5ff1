/*
 * Shows the end-of-battle screen: a winner banner built from letter sprites, chosen by the current
 * language, sits over a full-screen click area and is registered with MenuProcessor along with
 * show and hide callbacks. On showing, the callback picks the avatar to animate and plays sounds;
 * Update then moves and enlarges that avatar, its flag and the banner over maxAnimationTime
 * seconds. After that, a 6-second timer runs, and star effects repeat while the fireworks sound
 * plays. When the timer ends, or on a click, the game loads the loader scene and returns to the
 * main menu. All state lives in static fields, shared by the static methods and the instance
 * Update, and isGoingToMainMenuStarted keeps the return from being started again by the click or
 * the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FinishBattleMenu : MonoBehaviour
{
	/// <summary>
	/// Key under which the menu is registered with MenuProcessor and looked up there.
	/// </summary>
	public static string interfaceName = "FinishBattleMenu";
	/// <summary>
	/// Set in CreateFinishBattleMenu and destroyed on hide; Unity's == null is true for a destroyed
	/// object, so OpenMenu rebuilds the menu the next time it runs.
	/// </summary>
	public static GameObject finishBattleMenuObject = null;
	public static bool isFinishBatlteMenuShowed = false;

	/// <summary>
	/// While true, Update plays the win animation; progress is animateWinTime/maxAnimationTime, so
	/// 0.25 s of 0.5 s gives 0.5.
	/// </summary>
	public static bool isNeedAnimateWin = false;
	public static float animateWinTime = 0f;
	public static float maxAnimationTime = 0.5f;
	/// <summary>
	/// Captured on showing: the avatar start in world space, the flag start in the flag's local
	/// space.
	/// </summary>
	public static Vector3 startAvatarPosition = new Vector3();
	public static Vector3 startFlagPosition = new Vector3();
	/// <summary>
	/// Dialog whose ContentObject ConfirmAddFriend swaps; isOperationInProgress is true only while
	/// an add_friend request is pending.
	/// </summary>
	public static DialogWindow operationDialog = null;
	public static bool isOperationInProgress = false;
	/// <summary>
	/// Set once the animation ends; Update counts timeBeforeShowResults up to 6 seconds, then
	/// returns to the main menu.
	/// </summary>
	public static bool isNeedStartResultTimer = false;
    public static float timeBeforeShowResults = 0f;
	public static Transform winnerAvatarTransform = null;
	public static Transform titleFlagTransform = null;
	public static GameObject mainLabelObject = null;
    public static GameObject winnerSide = null;
    /// <summary>
    /// Set by GoToMainMenuAfterFinish; blocks the click handler and the result timer from starting
    /// a second return.
    /// </summary>
    public static bool isGoingToMainMenuStarted = false;
	
	public static void OpenMenu()
	{
		// Builds the menu only when no live cached object exists.
		if(finishBattleMenuObject == null)
			CreateFinishBattleMenu(interfaceName);
		MenuProcessor.AttachInterface(MenuProcessor.MenuLayer.BG, interfaceName, false);
	}
	
	/// <summary>
	/// Reuses an interface already registered under menuName; otherwise builds the root with this
	/// component, the letter banner and the click area, registers the callbacks and leaves the root
	/// inactive.
	/// </summary>
	public static GameObject CreateFinishBattleMenu(string menuName)
	{
		finishBattleMenuObject = MenuProcessor.GetInterface(menuName);
		if(finishBattleMenuObject == null)
		{
			finishBattleMenuObject = new GameObject(menuName);
			finishBattleMenuObject.AddComponent<FinishBattleMenu>();

			mainLabelObject = new GameObject("WinnerLabelObject");
			// The banner sits 3 units below the root, and each letter below gets a hand-tuned
			// offset inside it.
			ZeroLevelMenu.SetParentAndPosition(finishBattleMenuObject, mainLabelObject, new Vector3(0f, -3f, 0f));
            // ShowWinnerEffects emits at these same x offsets with y lowered by 2.49 (e.g. -0.199
            // becomes -2.689), so moving a letter means changing both places.
            if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian)
            {
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("P_letter", "Atlases/Interface3", "ru_p.png"), new Vector3(-5.536f, 0f, 0f), false );
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("O_letter", "Atlases/Interface3", "o.png"), new Vector3(-3.995f, -0.199f, 0f), false );
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("B_letter", "Atlases/Interface3", "ru_b.png"), new Vector3(-2.714f, 0f, 0f), false );
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("E_letter", "Atlases/Interface3", "e.png"), new Vector3(-1.529f, -0.225f, 0f), false );
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("D_letter", "Atlases/Interface3", "ru_d.png"), new Vector3(-0.435f, 0.005f, 0f), false );
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("I_letter", "Atlases/Interface3", "ru_i.png"), new Vector3(0.739f, -0.224f, 0f), false );
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("T_letter", "Atlases/Interface3", "ru_t.png"), new Vector3(2.213f, -0.224f, 0f), false );
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("E_letter", "Atlases/Interface3", "e.png"), new Vector3(3.597f, -0.224f, 0f), false );
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("L_letter", "Atlases/Interface3", "ru_l.png"), new Vector3(4.631f, -0.224f, 0f), false );
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("Ь_letter", "Atlases/Interface3", "ru_.png"), new Vector3(5.735f, -0.224f, 0f), false );
			}
			else
			{
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("W_letter", "Atlases/Interface3", "w.png"), new Vector3(-2.409f, -0.0145f, 0f), false);
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("I_letter", "Atlases/Interface3", "i.png"), new Vector3(-1.086f, -0.0245f, 0f), false);
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("N_letter", "Atlases/Interface3", "n.png"), new Vector3(-0.198f, -0.218f, 0f), false);
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("N_letter", "Atlases/Interface3", "n.png"), new Vector3(0.986f, -0.225f, 0f), false);
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("E_letter", "Atlases/Interface3", "e.png"), new Vector3(2.095f, -0.227f, 0f), false);
                ZeroLevelMenu.SetParentAndPosition(mainLabelObject, SpriteCreator.CreateSpriteFromAtlas("R_letter", "Atlases/Interface3", "r.png"), new Vector3(3.007f, -0.224f, 0f), false);
			}

			// Ending fires on mouse release only, and only if the return to the main menu has not
			// already begun.
			MouseInput.MakeButton(finishBattleMenuObject, SpriteCreator.getRealSizeX(1f), SpriteCreator.getRealSizeY(1f), new MouseInput.ButtonClickDelegate(delegate(GameObject clickedObject, MouseInput.MouseState currentMouseState)
            {
				if(currentMouseState == MouseInput.MouseState.ButtonUp && !isGoingToMainMenuStarted)
					EndBattle();
			}));


            // The show callback starts the animation, the hide callback destroys and unregisters
            // the menu, and the third callback also returns to the main menu.
            MenuProcessor.RegisterInterface(finishBattleMenuObject, new MenuProcessor.CallBackDelegate(OnFinishBattliShowing),
                new MenuProcessor.CallBackDelegate(OnFinishBattleHidding), new MenuProcessor.CallBackDelegate(delegate()
				{
					GoToMainMenuAfterFinish();
                }), null);

            finishBattleMenuObject.SetActive(false);
		}
		return finishBattleMenuObject;
	}
	
	/// <summary>
	/// Runs each time the menu is shown, and resets the per-showing state so the animation and
	/// timer start fresh.
	/// </summary>
	public static void OnFinishBattliShowing()
	{
		// A skill info dialog still open and not already animating is told to hide, so it does not
		// overlap the results.
		if(BattleMenu.skillInfoDialog != null && !BattleMenu.skillInfoDialog.IsAnimated)
			BattleMenu.skillInfoDialog.StartHiddingDialog(null);

		isFinishBatlteMenuShowed = true;
        isGoingToMainMenuStarted = false;
        // A new WinnerSide object is made on every showing and parented under the root, so it goes
        // away when the root is destroyed.
        winnerSide = new GameObject("WinnerSide");
        winnerSide.transform.parent = finishBattleMenuObject.transform;
		
		animateWinTime = 0f;
		// When the player is not the winner, the right avatar is animated and the lose sound
		// plays; otherwise the left avatar is animated, with the win and fireworks sounds.
		if(Battle.currentBattle.winnerName != Battle.currentBattle.player.alias)
		{						
			winnerSide.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1f), 0f, 0f);
			winnerAvatarTransform = BattleMenu.right_avatar.transform;
			startAvatarPosition = BattleMenu.right_avatar.transform.position;
            PlaySound.playSound("menu/LoseFight", 1f, false, 1f);
		}
		else
		{
            winnerSide.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0f), 0f, 0f);
			winnerAvatarTransform = BattleMenu.left_avatar.transform;
			startAvatarPosition = BattleMenu.left_avatar.transform.position;
            PlaySound.playSound("menu/WinFight", 1f, false, 1f);
            PlaySound.playSound("menu/Fireworks", 1f, false, 1f);
		}
		// GetComponentsInChildren also returns the avatar's own transform; the first object named
		// MainFlagObject becomes the flag to animate.
		foreach(Transform curTransform in winnerAvatarTransform.GetComponentsInChildren<Transform>())
			if(curTransform.name == "MainFlagObject")
			{
				titleFlagTransform = curTransform;
				startFlagPosition = titleFlagTransform.localPosition;
				break;
			}

		// A technical win adds a red label 1.5 units below the banner's centre.
		if(Battle.currentBattle.isTechnicalWin)
		{
			GameObject technicalWinLabel = SpriteCreator.createTextLabel("TechnicalWin", Localizations.GetString(LocalizationEnum.technical_victory), 0.225f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.red);
			ZeroLevelMenu.SetParentAndPosition(mainLabelObject, technicalWinLabel, new Vector3(0f, -1.5f, 0f));
		}

		mainLabelObject.SetActive(true);
		// The banner starts at zero scale; Update grows it to full size in step with the avatar.
		mainLabelObject.transform.localScale = Vector3.zero;
		isNeedAnimateWin = true;
	}
	
	/// <summary>
	/// Destroying and unregistering the menu means OpenMenu builds a fresh one next time.
	/// </summary>
	public static void OnFinishBattleHidding()
	{
		isFinishBatlteMenuShowed = false;
		Destroy(finishBattleMenuObject);
		MenuProcessor.UnregisterInterface(interfaceName);
	}
	
	public static void GoToMainMenuAfterFinish()
	{
        // The flag is set first so Update's timer and the click handler stop at once.
        isGoingToMainMenuStarted = true;
        isNeedStartResultTimer = false;
        timeBeforeShowResults = 0f;
		
		if(MainInterface.isConnectedToServer)
			ServerOperations.ChangeAvailabilityStatus(AvailabilityStatus.Online);

        // Bundles are unloaded before loading; the Timer delay is 1 on low-RAM devices and 0
        // otherwise.
        BundleManager.ForceUnloadAllBundlesForLow();
        Timer.Add(BundleManager.isLowRamDevice ? 1 : 0, delegate()
        {
            BaseMenu.AsyncShowWithLoader<LoadingMenuUI>("LoaderScene", delegate()
            {
                // After the level loads, ambient flags are reset so the main menu restarts its
                // ambient sound. The main menu layers and BattleResultMenu appear, and items are
                // synced, only when connected to the server.
                Battle.ActionAfterLoadingLevel(delegate()
                {
                    MainMenu.isNeedStartAmbient = true;
                    MainMenu.isAmbientStarted = false;
                    
                    if (MainInterface.isConnectedToServer)
                    {
                        MenuProcessor.AttachInterface(MenuProcessor.MenuLayer.BG, nameof(ZeroLevelMenu), false);
                        MenuProcessor.AttachInterface(MenuProcessor.MenuLayer.LevelSprites, nameof(PlayerModel), false);
                        BaseMenu.Show<BattleResultMenu>();
                    }
                    
                    CharacterAnimation.HideCharacters();

                    if (MainInterface.isConnectedToServer)
                        ServerOperations.UpdateItemsOnServer();
                });
            });
        });
	}
	
	/// <summary>
	/// Returns false when offline, for friend, campaign, first-random, training or lord battles,
	/// when the friend guide has not been shown, or when the enemy is already a friend. For
	/// example, an online RandomBattle against a stranger, with the guide shown, returns true.
	/// </summary>
	public static bool IsNeedShowFriendDialog()
	{
		if(	!MainInterface.isConnectedToServer || 
			Battle.startBattleType == Battle.StartBattleType.BattleWithFriend ||
			Battle.startBattleType == Battle.StartBattleType.CampaignBot ||
            Battle.startBattleType == Battle.StartBattleType.FirstRandomBot ||
			Battle.startBattleType == Battle.StartBattleType.TrainingBattle ||
            Battle.startBattleType == Battle.StartBattleType.BattleWithLord || 
			GamePreferences.gamePreferences.friendMenuGuideState == GamePreferences.GuideState.NotShowed || 
			FriendsManager.isServerFriend(Battle.enemyServerId) ||
			FriendsManager.isServerFriendWithSocial(Battle.enemyServerId))
			return false;
		return true;
	}
	
	/// <summary>
	/// Acts on button release only, and first hides the dialog's current content.
	/// </summary>
	public static void ConfirmAddFriend(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if(currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			operationDialog.ContentObject.SetActive(false);
			// Only these random-opponent battle types send add_friend to the server; other types
			// show the invite-sent text at once, with no request.
			if(Battle.startBattleType == Battle.StartBattleType.BattleWithChatRandomPeople ||
				Battle.startBattleType == Battle.StartBattleType.TournamentRandomPeople ||
				Battle.startBattleType == Battle.StartBattleType.RandomBattle)
			{
				// Waiting points fill the dialog until the server responds.
				operationDialog.ContentObject = WaitingPoints.CreateWaitingPoints("FriendOperationPoints", false, -1.2f);
				operationDialog.ContentObject.transform.localPosition = new Vector3(0f, 1.2f, -0.1f);
				isOperationInProgress = true;
				ServerOperations.CallUniversallCommand("add_friend", new string[]{"friend_id"}, new string[]{Battle.enemyServerId.ToString()}, new ServerResponseDelegate(delegate(string responseString)
	                {
						IDictionary responseDict = (IDictionary)MiniJSON_dortador.jsonDecode(responseString);
						// A response without "result" stays "OperationFailed"; that matches none
						// of the branches below, so the result label is shown with empty text.
						string resultString = "OperationFailed";
						isOperationInProgress = false;
						if(responseDict.Contains("result"))
							resultString = (string)responseDict["result"];
						string confirmString = string.Empty;
						if(resultString == "FriendAdded")
						{
							confirmString = Localizations.GetString(LocalizationEnum.firend_added);	
							// When the server includes friends_data, FriendsManager updates the
							// local friend lists from the response.
							if(responseDict.Contains("friends_data"))
								FriendsManager.OnFriendsChange(responseDict);
						}
						else if(resultString == "FriendInviteSended")
							confirmString = Localizations.GetString(LocalizationEnum.FriendInviteSended);
						else if(resultString == "InviteAlreadyExist")
							confirmString = Localizations.GetString(LocalizationEnum.invite_already_exist);
						else if(resultString == "AlreadyInFriends")
							confirmString = Localizations.GetString(LocalizationEnum.invite_already_friend);
						
						operationDialog.ContentObject.SetActive(false);
						operationDialog.ContentObject = SpriteCreator.createTextLabel("OperationResult", confirmString, 0.12f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor());
	                }));
			}
			else
			{
                operationDialog.ContentObject = SpriteCreator.createTextLabel("OperationResult", Localizations.GetString(LocalizationEnum.FriendInviteSended), 0.12f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor());
			}
		}
	}

	/// <summary>
	/// Runs two phases in turn: the win animation, then the result timer, which begins when the
	/// animation ends.
	/// </summary>
	void Update()
	{
		if(isNeedAnimateWin)
		{
			if(animateWinTime < maxAnimationTime)
			{
				animateWinTime += Time.deltaTime;
                // The time is clamped on the frame that crosses the limit, so the last lerp is at
                // exactly 1. With 0.2 s frames and a 0.5 s limit, times go 0.2, 0.4, then 0.6
                // clamped to 0.5, which fires the effects; the next frame takes the else branch.
                if (animateWinTime > maxAnimationTime)
                {
                    animateWinTime = maxAnimationTime;
                    ShowWinnerEffects();
                    salutDelayTimer = 0.5f;
                }
				// targetSide is +1 when the player won and -1 otherwise. The avatar moves to x =
				// 0.592 × side, y = 3, keeps its z and grows from 1 to 1.6, while the flag goes to
				// local x = -0.366 × side.
				float targetSide = Battle.currentBattle.winnerName == Battle.currentBattle.player.alias ? 1f : -1f;
				Vector3 targetAvatarPosition = Vector3.Lerp(startAvatarPosition, new Vector3(0.592f * targetSide, 3f, startAvatarPosition.z), animateWinTime/maxAnimationTime);
				winnerAvatarTransform.transform.position = targetAvatarPosition;
                winnerAvatarTransform.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.6f, 1.6f, 1.6f), animateWinTime/maxAnimationTime);
				if(titleFlagTransform != null)
					titleFlagTransform.localPosition = Vector3.Lerp(startFlagPosition, new Vector3(-0.366f * targetSide, -1.718f, 1f), animateWinTime/maxAnimationTime);
				mainLabelObject.transform.localScale =  Vector3.one * animateWinTime/maxAnimationTime;
			}
			else
			{
				animateWinTime = 0f;
				isNeedAnimateWin = false;
				isNeedStartResultTimer = true;
			}
		}
		// Runs until 6 seconds have passed since the animation ended. While the fireworks sound
		// plays, the effects repeat every 0.5 seconds; after a loss, no fireworks sound is played,
		// so only the effect at the end of the animation appears.
		if(isNeedStartResultTimer && !isGoingToMainMenuStarted)
		{
			if(timeBeforeShowResults < 6.0f)
			{
				timeBeforeShowResults += Time.deltaTime;
                if(PlaySound.isPlaying("Fireworks"))
                {
                    if (salutDelayTimer > 0)
                        salutDelayTimer -= Time.deltaTime;
                    else
                    {
                        ShowWinnerEffects();
                        salutDelayTimer = 0.5f;
                    }
                }
            }
			else
				EndBattle();
		}
	}

    /// <summary>
    /// Per-instance countdown between repeated star effects; it is reset to 0.5 when the animation
    /// ends and before the timer reads it.
    /// </summary>
    private float salutDelayTimer = 2f;

    /// <summary>
    /// Loads the star_emitter prefab, schedules it to be destroyed after 2 seconds, and emits at
    /// each letter of the banner word for the current language. Emit's second argument is 4 for
    /// each of the 10 Russian letters and 6 for each of the 6 English ones.
    /// </summary>
    private static void ShowWinnerEffects()
    {
        GameObject effects = Instantiate(Resources.Load("Prefabs/star_emitter")) as GameObject;
        Destroy(effects, 2f);
        if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian)
        {
            effects.GetComponent<EmitterController>().Emit(new Vector3(-5.536f, -2.49f, 0f), 4, 2f, 1f, 1.5f);
            effects.GetComponent<EmitterController>().Emit(new Vector3(-3.995f, -2.6890001f, 0f), 4, 2f, 1f, 1.5f);
            effects.GetComponent<EmitterController>().Emit(new Vector3(-2.714f, -2.49f, 0f), 4, 2f, 1f, 1.5f);
            effects.GetComponent<EmitterController>().Emit(new Vector3(-1.529f, -2.715f, 0f), 4, 2f, 1f, 1.5f);
            effects.GetComponent<EmitterController>().Emit(new Vector3(-0.435f, -2.485f, 0f), 4, 2f, 1f, 1.5f);
            effects.GetComponent<EmitterController>().Emit(new Vector3(0.739f, -2.714f, 0f), 4, 2f, 1f, 1.5f);
            effects.GetComponent<EmitterController>().Emit(new Vector3(2.213f, -2.714f, 0f), 4, 2f, 1f, 1.5f);
            effects.GetComponent<EmitterController>().Emit(new Vector3(3.597f, -2.714f, 0f), 4, 2f, 1f, 1.5f);
            effects.GetComponent<EmitterController>().Emit(new Vector3(4.631f, -2.714f, 0f), 4, 2f, 1f, 1.5f);
            effects.GetComponent<EmitterController>().Emit(new Vector3(5.735f, -2.714f, 0f), 4, 2f, 1f, 1.5f);
        }
		else
		{
			effects.GetComponent<EmitterController>().Emit(new Vector3(-2.409f, -2.5045f, 0f), 6, 2f, 1f, 1.5f);
			effects.GetComponent<EmitterController>().Emit(new Vector3(-1.086f, -2.5145f, 0f), 6, 2f, 1f, 1.5f);
			effects.GetComponent<EmitterController>().Emit(new Vector3(-0.198f, -2.708f, 0f), 6, 2f, 1f, 1.5f);
			effects.GetComponent<EmitterController>().Emit(new Vector3(0.986f, -2.715f, 0f), 6, 2f, 1f, 1.5f);
			effects.GetComponent<EmitterController>().Emit(new Vector3(2.095f, -2.717f, 0f), 6, 2f, 1f, 1.5f);
			effects.GetComponent<EmitterController>().Emit(new Vector3(3.007f, -2.714f, 0f), 6, 2f, 1f, 1.5f);
		}
    }

    /// <summary>
    /// Shared ending for the click handler and the result timer.
    /// </summary>
    private static void EndBattle()
    {
        GoToMainMenuAfterFinish();
    }
}
