/*
 * Drives the random-battle screen. It rolls through random avatar flags until the opponent's data
 * arrives, then settles on that opponent. After a battle it shows a prize wheel that the player
 * spins by dragging an arm. OnShow reads the static gridParameters to pick a LayerStates value and
 * build the wheel's award list. The static UpdateEnemyAvatar reaches the live layer through the
 * instance set in Awake. RandomizeFlag reschedules itself through Timer while flags roll, Update
 * spins the wheel and maps drags to the arm, and progress goes to the host through GameActivity
 * string messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RandomBattleGridLayer : BaseLayer {
	/// <summary>
	/// Set in Awake so that static UpdateEnemyAvatar can reach the live layer; while it is null,
	/// incoming enemy data is ignored.
	/// </summary>
	public static RandomBattleGridLayer instance;
	/// <summary>
	/// Read in OnShow: numeric "state" (cast from double), plus optional "wheel_data",
	/// "is_first_time_rolled" and "new_glory".
	/// </summary>
	public static IDictionary gridParameters;
	public GameObject startNextBattleButton;
	public GameObject getAwardButton;
	public GameObject backButton;
	public GameObject armCollider;
	public GameObject prizeObject;
	public GameObject annotationLabel;
	public GameObject mainAwardObject;
	public GameObject battlesAwardObject;
	public GoldDigitsComponent battlesCountComponent;
	public GameObject resourceAwardObject;
	public GoldDigitsComponent resourcesCountComponent;
	public ImageLoader resourceIcon;
	public GameObject skillsAwardObject;
	public GoldDigitsComponent skillCountComponent;
	public SkillPictureComponent skillPicture;
	public FlagComponent flagComponent2;
	public Text opponentFindLabel;
	public RectTransform avatarRollingTransform;
	/// <summary>
	/// Canvas renderers under the flag's expanded content; OnShow makes them transparent and
	/// RandomizeFlag fades them in once the opponent is revealed.
	/// </summary>
	public CanvasRenderer[] flagStatistics;
	public GuideHandComponent handScript;
	private GameObject wheelObject;
	private GameObject groundLight;
	private WheelControl wheelScript;
	private GameObject wheelMainObject;
	/// <summary>
	/// True while the avatar roll runs; RandomizeFlag returns at once when it is false, so pending
	/// timers stop the roll.
	/// </summary>
	private bool isNeedAnimateAvatars;
	/// <summary>
	/// Set by the timer in UpdateEnemyAvatar; the next RandomizeFlag call shows the opponent
	/// instead of scheduling another random flag.
	/// </summary>
	private bool isNeedEndAvatarRolling;
	/// <summary>
	/// Makes GetNextAvatar return targetAvatarData exactly once, then clears itself.
	/// </summary>
	private bool isNeedGenerateTargetAvatar;
	private CanvasRenderer[] flagRenderers;
	private List<AwardConstruct> awardData = new List<AwardConstruct>();
	/// <summary>
	/// Index into awardData of the prize the wheel must land on.
	/// </summary>
	private int targetAward;
	/// <summary>
	/// Opponent stats in SetNewScoreData order: score, wins, losses, then the same three per title.
	/// </summary>
	private int[] flagData = new int[6];
	private AvatarData lastAvatar;
	private AvatarData targetAvatarData;
	private Color32 targetFlagColor;
	private int targetFlagFormId;
	private string targetName;
	/// <summary>
	/// Current LayerStates value stored as int, compared against the enum by cast.
	/// </summary>
	private int state;
	/// <summary>
	/// When true, the first spin lands on the one_more slot (twiceRollId) and a second spin
	/// follows.
	/// </summary>
	private bool isNeedRollTwice;
	private bool isFirstTimeRolled;
	/// <summary>
	/// Index of the one_more prize in awardData; if there are several, the last one found is kept.
	/// </summary>
	private int twiceRollId;
	/// <summary>
	/// Seconds between random flags: 0.15 when rolling starts, eased toward 0.5 after opponent data
	/// arrives, so the roll slows down before it stops.
	/// </summary>
	private float delayTime = 0.1f;
	/// <summary>
	/// True between OnStartDrag and OnEndDrag; Update moves the arm only while it is set.
	/// </summary>
	private bool touched;
	/// <summary>
	/// Idle wheel rotation in degrees, growing by 12 per second in Update.
	/// </summary>
	private float angle = 0.0f;
	/// <summary>
	/// Seconds spent in the apply-award state before the guide hand appears.
	/// </summary>
	private float idleTimer;
	private bool isHandShowed;
	private bool isCanShowHand;
	
	/// <summary>
	/// Numeric fields arrive as doubles and are cast, while the flag stats arrive as strings and go
	/// through int.Parse, which throws on non-numeric text. The back button is hidden first, then
	/// over 2 seconds delayTime eases before the roll is told to end on this opponent.
	/// </summary>
	public static void UpdateEnemyAvatar(IDictionary enemyData) {
		if(instance != null) {
			AvatarData enemyAvatar = new AvatarData((IDictionary) enemyData["avatar_data"]);
			instance.backButton.SetActive(false);
			instance.targetAvatarData = enemyAvatar;
			instance.targetName = (string) enemyData["nickname"];
			instance.targetFlagFormId = (int) (double) enemyData["flag_form"];
			
			IDictionary dataOfPlayer = (IDictionary) enemyData["flag_data"];
			instance.flagData[0] = int.Parse((string) dataOfPlayer["LeaderBoardScore"]);
			instance.flagData[1] = int.Parse((string) dataOfPlayer["WinCount"]);
			instance.flagData[2] = int.Parse((string) dataOfPlayer["LoseCount"]);
			instance.flagData[3] = int.Parse((string) dataOfPlayer["LeaderBoardScorePerTitle"]);
			instance.flagData[4] = int.Parse((string) dataOfPlayer["WinCountPerTitle"]);
			instance.flagData[5] = int.Parse((string) dataOfPlayer["LoseCountPerTitle"]);
			
			IList flagColorList = (IList) enemyData["flag_color"];
			// Colour channels come as doubles in the 0–255 byte range; alpha is always opaque.
			instance.targetFlagColor = new Color32((byte) (double) flagColorList[0], (byte) (double) flagColorList[1], (byte) (double) flagColorList[2], 255);
			
			// SmoothStep stretches the gap between flags from 0.15 toward 0.5 s as animationTime
			// advances, e.g. 0.325 s at the midpoint; when the timer ends, both flags make the
			// next RandomizeFlag call show the opponent.
			Timer.Add(2, delegate(float animationTime) {
				instance.delayTime = Mathf.SmoothStep(0.15f, 0.5f, animationTime); 
			}, delegate {
				instance.isNeedEndAvatarRolling = true;
				instance.isNeedGenerateTargetAvatar = true;
			});
		}
	}
	
	/// <summary>
	/// The numeric "state" parameter is cast against this order: START_ROLLING_AVATARS is 0 and
	/// ENDED is 6, so reordering members changes what each number means.
	/// </summary>
	public enum LayerStates {
		START_ROLLING_AVATARS,
		BATTLE,
		RESULT_MENU,
		WHEEL_SCREEN_REPEAT_BATTLE,
		WHEEL_SCREEN_APPLY_AWARD,
		WHEEL_SCREEN_AWARD_VIEWED,
		ENDED
	};
	
	protected override void Init ()
	{
		
	}

	/// <summary>
	/// Builds the wheel scene if it is missing, resets camera and UI to the starting layout, then
	/// branches on the state in gridParameters.
	/// </summary>
	protected override void OnShow ()
	{
		HandleBackAction();
		// OnFinishHiding destroys wheelMainObject, so each show after a hide rebuilds the wheel,
		// background and ground light from the bundle.
		if(wheelMainObject == null) {
			
			wheelMainObject = new GameObject("WheelMainObject");
			wheelMainObject.transform.localPosition = new Vector3(0.0f, -0.085f, 0.0f);
			
			AssetBundle bundle = BundleManager.GetAssetBundle("Environment_WheelAndChest");
			wheelObject = GameObject.Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/WheelAndChest/Prefabs/WoodWheel.prefab")) as GameObject;
			wheelObject.transform.SetParent(wheelMainObject.transform, false);
			wheelScript = wheelObject.GetComponent<WheelControl>();
			// On WebGL, every renderer's material under the wheel gets its shader reassigned
			// through WebGLShaderPreloader.
			if(Application.platform == RuntimePlatform.WebGLPlayer) {
				Renderer[] renderers = wheelObject.GetComponentsInChildren<Renderer>();
				for(int i = 0; i < renderers.Length; i++) {
					WebGLShaderPreloader.ReassignShader(renderers[i].sharedMaterial);
				}
			}
			
			GameObject cake = GameObject.Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/WheelAndChest/Prefabs/Background.prefab")) as GameObject;
			cake.transform.SetParent(wheelMainObject.transform, false);
			
			groundLight = GameObject.Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/WheelAndChest/Prefabs/LightOnGround.prefab")) as GameObject;
			groundLight.transform.SetParent(wheelMainObject.transform, false);
		}

		// Crown and ribbon images are refreshed only when the player's level differs from the
		// title shown.
		if(flagComponent2.crownComponent.titleId != PlayerData.preferences.level) {
			flagComponent2.crownComponent.titleId = PlayerData.preferences.level;
			flagComponent2.crownComponent.UpdateImages();
			flagComponent2.titleRibbonScript.titleId = PlayerData.preferences.level;
			flagComponent2.titleRibbonScript.UpdateImages();
		}
		
		isCanShowHand = false;
		handScript.gameObject.SetActive(false);
		flagComponent2.titleRibbonScript.UpdateImages();
		
		// Statistics start transparent and are faded in at the end of the opponent reveal in
		// RandomizeFlag.
		flagStatistics = flagComponent2.expandedContentObject.GetComponentsInChildren<CanvasRenderer>();
		for(int i = 0; i < flagStatistics.Length; i++) {
			flagStatistics[i].SetAlpha(0.0f);
		}

		Camera.main.fieldOfView = 24.3f;
		Camera.main.transform.localPosition = new Vector3(0.0f, 2.112f, -6.292f);
		Camera.main.transform.localEulerAngles = new Vector3(11.7f, 0.0f, -0.18f);
		
		backButton.SetActive(true);
		mainAwardObject.SetActive(false);
		getAwardButton.SetActive(false);
		armCollider.SetActive(false);
		prizeObject.SetActive(false);
		annotationLabel.SetActive(false);
		
		// Avatar panel and wheel start in their left-hand positions; the APPLY_AWARD and
		// AWARD_VIEWED branches move them.
		avatarRollingTransform.anchoredPosition = new Vector2(-220.0f, 0.0f); // move to initial position
		wheelMainObject.transform.localPosition = new Vector3(-0.65f, -0.085f, 0.0f); // move to initial position
		
		if(gridParameters != null && gridParameters.Contains("state")) {  
			
			if(gridParameters.Contains("wheel_data")) {
				
				// Cleared before refilling, so a repeated show doesn't append prizes to the old
				// list.
				awardData.Clear();
				IDictionary wheelData = (IDictionary) gridParameters["wheel_data"];
				
				targetAward = (int) (double) wheelData["target"];
				int skillId = (int) (double) wheelData["skill_id"];
				
				IList prizesList = (IList) wheelData["prizes"];
				for(int i = 0; i < prizesList.Count; i++) {
					
					awardData.Add(new AwardConstruct((IDictionary) (prizesList[i])));
					
					// free_skill prizes take their id from the separate skill_id field rather than
					// from the prize entry.
					if(awardData[i].type == RewardTypeImage.free_skill) {
						awardData[i].id = skillId;
					}
					
					if(awardData[i].type == RewardTypeImage.one_more) {
						twiceRollId = i;
					}
				}
				
				// A second roll applies only if the wheel hasn't been rolled yet; after the first
				// roll isNeedRollTwice is forced false. Without "is_first_time_rolled", both flags
				// keep their previous values.
				if(gridParameters.Contains("is_first_time_rolled")) {
					isFirstTimeRolled = (bool) gridParameters["is_first_time_rolled"];
					if(!isFirstTimeRolled && wheelData.Contains("is_need_twice_roll")) {
						isNeedRollTwice = (bool) wheelData["is_need_twice_roll"];
					}
					else {
						isNeedRollTwice = false;
					}
				}
				
				wheelScript.CreateAwards(awardData);
			}
			
			state = (int) (double) gridParameters["state"];
			if(state == (int) LayerStates.START_ROLLING_AVATARS) {
				
				// A roll already in progress isn't restarted, but the ready message below is still
				// sent.
				if(!isNeedAnimateAvatars) {
					isNeedEndAvatarRolling = false;
					isNeedGenerateTargetAvatar = false;
					PrepareAnimationList();
					
					Battle.isReadyToFight = true;
					StartFindingOpponent();
				}
				
				// One second later the host is told the layer can take an opponent; its data comes
				// back through UpdateEnemyAvatar.
				Timer.Add(1.0f, delegate {
					GameActivity.SendMessageToGameActivity("ready_to_find_opponent", string.Empty);
				});
			}
			else if(state == (int) LayerStates.WHEEL_SCREEN_REPEAT_BATTLE ||
			        state == (int) LayerStates.WHEEL_SCREEN_APPLY_AWARD) { // reconnect from battle
				
				isNeedAnimateAvatars = false;
				startNextBattleButton.SetActive(false);
				
				int newGlory = (int) (double) gridParameters["new_glory"];
				PlayerData.preferences.wheelGlory = newGlory;
				
				// If the first of two rolls already happened, the wheel resumes on the one_more
				// slot; otherwise it starts from its initial position.
				if(state == (int) LayerStates.WHEEL_SCREEN_APPLY_AWARD) { // player worn and need to spin
					backButton.SetActive(false);
					if(isFirstTimeRolled) {
						wheelScript.SetToTargetPrize(twiceRollId);
					}
					else {
						wheelScript.SetWheelToInitialPosition();
					}
					avatarRollingTransform.anchoredPosition = new Vector2(240.0f, 0.0f); // move somewhere
					wheelMainObject.transform.localPosition = new Vector3(0.0f, -0.085f, 0.0f); // show
				}
				else { // player lost and need to rejoin
					opponentFindLabel.gameObject.SetActive(false);
					backButton.SetActive(true);
					PrepareAnimationList();
				}
				
				// Called directly to set the buttons for the restored state, since no glory bar
				// animation runs here.
				OnEndGloryBarAnimation();
			}
			else if(state == (int) LayerStates.WHEEL_SCREEN_AWARD_VIEWED) { // already viewed award
				
				avatarRollingTransform.anchoredPosition = new Vector2(240.0f, 0.0f); // move somewhere
				wheelScript.SetToTargetPrize(targetAward);
				startNextBattleButton.SetActive(false);
				backButton.SetActive(false);
				getAwardButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -590.0f); // move to final position
				
				// After a second, the award reveal replays without a new spin.
				Timer.Add(1.0f, delegate {
					OnAwardViewed();
				});
			}
		}
		GoogleAnalytics.SetScreen("random");
	}
	
	/// <summary>
	/// Ends the post-battle phase. In APPLY_AWARD it enables the arm, its hint label and the idle
	/// hand timer; in every other state it offers the next battle.
	/// </summary>
	public void OnEndGloryBarAnimation() {
		if(state == (int) LayerStates.WHEEL_SCREEN_APPLY_AWARD) {
			armCollider.SetActive(true);
			annotationLabel.SetActive(true);
			isCanShowHand = true;
		}
		else {
			startNextBattleButton.SetActive(true);
		}
	}
	
	/// <summary>
	/// Rolling starts after a one-second delay; from then on RandomizeFlag keeps itself going via
	/// Timer.
	/// </summary>
	public void StartFindingOpponent() {
		startNextBattleButton.SetActive(false);
		opponentFindLabel.gameObject.SetActive(true);
		delayTime = 0.15f;
		
		Timer.Add(1, delegate {
			isNeedAnimateAvatars = true;
			RandomizeFlag();
		});
	}

	/// <summary>
	/// Clearing isNeedAnimateAvatars makes pending RandomizeFlag timers return early; destroying
	/// the wheel makes the next OnShow rebuild it.
	/// </summary>
	protected override void OnFinishHiding ()
	{
		isNeedAnimateAvatars = false;
		GameObject.Destroy(wheelMainObject);
		wheelScript.rotateSound.Stop();
	}

	/// <summary>
	/// Sends apply_award, hides both exit buttons and resets local wheel glory to 0; battle prizes
	/// also play a horn.
	/// </summary>
	public void OnGetAwardClick ()
	{
		GameActivity.SendMessageToGameActivity("apply_award", string.Empty);
		getAwardButton.SetActive(false);
		backButton.SetActive(false);
		
		PlayerData.preferences.wheelGlory = 0;
		
		if(awardData[targetAward].type == RewardTypeImage.battle_1) {
			PlaySound.playSound("Horn");
		}
	}

	/// <summary>
	/// Always returns true, consuming the back action, but leaves the screen only while the back
	/// button is visible.
	/// </summary>
	public override bool OnBackActionApply ()
	{
		if(backButton.activeSelf) {
			OnBackButtonClick();
		}
		return true;
	}

	/// <summary>
	/// Clears the ready flag, notifies the host, unloads bundles and replaces the whole menu stack
	/// with the battle map.
	/// </summary>
	public void OnBackButtonClick ()
	{
		Battle.isReadyToFight = false;
		GameActivity.SendMessageToGameActivity("on_exit_from_activity_layer", string.Empty);
		BundleManager.ForceUnloadAllBundlesForLow();
		BaseMenu.ClearStack();
		BaseMenu.Show<BattleMapMenu>();
	}

	public void OnStartNextBattleClick ()
	{
		// Needs a life or an active health subscription. Otherwise the button is hidden while the
		// not-enough-battles dialog is up and restored by the dialog's callback, and a ShowNoLives
		// stat is sent.
		if(PlayerData.preferences.LivesCount > 0 || PlayerData.preferences.healthSubscription > 0) {
			GameActivity.SendMessageToGameActivity("on_player_want_next_battle", string.Empty);
			startNextBattleButton.gameObject.SetActive(false);
		}
		else {
			startNextBattleButton.gameObject.SetActive(false);
			NotEnoughBattlesDialogLayer.ShowDialog(delegate {
				startNextBattleButton.gameObject.SetActive(true);
			});
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowNoLives, 3);
		}
	}

	public void OnStartDrag ()
	{
		touched = true;
	}

	/// <summary>
	/// In a double roll, the first spin targets the one_more slot instead of targetAward. OnDragArm
	/// returns whether the drag started a spin and calls back when the wheel stops. On a failed
	/// drag, the hint label stays visible and the arm stays active.
	/// </summary>
	public void OnEndDrag ()
	{
		touched = false;
		int awardIdReturnFirst = targetAward;
		if(isNeedRollTwice) {
			awardIdReturnFirst = twiceRollId;
		}
		
		bool isSpin = wheelScript.OnDragArm(awardIdReturnFirst, delegate {
			// After the first of two spins: report twice_roll, then re-enable the arm and hint for
			// the second spin. isFirstTimeRolled lets a reconnect resume at this point.
			if(isNeedRollTwice) {
				isNeedRollTwice = false;
				isFirstTimeRolled = true;
				GameActivity.SendMessageToGameActivity("twice_roll", string.Empty);
				annotationLabel.SetActive(true);
				annotationLabel.GetComponent<Text>().text = Localizations.GetString(LocalizationEnum.HereToRoll);
				wheelScript.isNeedRotate = false;
				armCollider.SetActive(true);
			}
			else {
				GameActivity.SendMessageToGameActivity("award_viewed", string.Empty);
				OnAwardViewed();
			}
		});
		
		annotationLabel.SetActive(!isSpin);
		
		if(isSpin) {
			armCollider.SetActive(false);
			// A spin ends any guide hand and stops it from appearing later.
			if(isHandShowed) {
				handScript.StartHidingAnimation(null);
			}
			isCanShowHand = false;
		}
	}

	/// <summary>
	/// Builds the award panel at zero scale. Over 0.5 s it slides the wheel right, raises the
	/// get-award button, and grows the panel to full size while moving it left.
	/// </summary>
	public void OnAwardViewed ()
	{
		getAwardButton.SetActive(true);
		armCollider.SetActive(false);
		annotationLabel.SetActive(false);
		startNextBattleButton.SetActive(false);
		
		PrepareAwardObject(awardData[targetAward].type, awardData[targetAward].count);
		mainAwardObject.transform.localScale = Vector3.zero;
		PlaySound.playSound("menu/CHest/AwardAppear");
		
		Timer.Add(0.5f, delegate(float animationTime) {
			wheelMainObject.transform.localPosition = new Vector3(Mathf.SmoothStep(0.0f, 0.65f, animationTime), -0.085f, 0.0f);
			getAwardButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, Mathf.SmoothStep(-590.0f, -450.0f, animationTime));
			mainAwardObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Lerp(0.0f, -400.0f, animationTime), 85.0f);
			mainAwardObject.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, animationTime);
		}, delegate {
			
			// genertating fireworks on result
			GameObject starPrefabInstance = GameObject.Instantiate(Resources.Load("Prefabs/star_emitter")) as GameObject;
			// Fireworks burst just in front of the award; the emitter object is destroyed after 3
			// seconds.
			EmitterController emitterController = starPrefabInstance.GetComponent<EmitterController>();
			emitterController.Emit(mainAwardObject.transform.position + new Vector3(0.0f, 0.0f, 0.1f), 25, 2.4f, 1.0f, 1.0f);
			GameObject.Destroy(starPrefabInstance, 3.0f);
			
			// The X scale shrinks as 1 − t² to zero, the skill picture is swapped in while the
			// panel is invisible, then it widens back as 1 − (1 − t)²; e.g. at t = 0.5 the first
			// phase is 0.75 wide.
			if(awardData[targetAward].type == RewardTypeImage.free_skill) { // anamation with changing skill picture in a middle of an animation
				Timer.Add(0.35f, delegate(float animationTime) {
					mainAwardObject.transform.localScale = new Vector3(1.0f - animationTime * animationTime, 1.0f, 1.0f);
				}, delegate {
					skillPicture.gameObject.SetActive(true);
					skillPicture.skillId = awardData[targetAward].id;
					skillPicture.InitSkill();
					Timer.Add(0.35f, delegate(float animationTime2) {
						mainAwardObject.transform.localScale = new Vector3(1.0f - (1.0f - animationTime2) * (1.0f - animationTime2), 1.0f, 1.0f);
					}, null);
				});
			}
		});
	}

	/// <summary>
	/// Activates exactly one of three panels. battle_1 and free_skill have their own; every other
	/// type is a resource whose icon name comes from the enum value.
	/// </summary>
	public void PrepareAwardObject (RewardTypeImage awardType, int count)
	{
		mainAwardObject.SetActive(true);
		if(awardType == RewardTypeImage.battle_1) {
			resourceAwardObject.SetActive(false);
			skillsAwardObject.SetActive(false);
			battlesAwardObject.SetActive(true);
			
			battlesCountComponent.number = count;
			battlesCountComponent.Create();
		}
		else if(awardType == RewardTypeImage.free_skill) {
			resourceAwardObject.SetActive(false);
			battlesAwardObject.SetActive(false);
			skillsAwardObject.SetActive(true);
			
			skillCountComponent.number = count;
			skillCountComponent.Create();
		}
		else {
			skillsAwardObject.SetActive(false);
			resourceAwardObject.SetActive(true);
			battlesAwardObject.SetActive(false);
			
			// Values 0–3 map to gold_1 through gold_4; higher values map to crystals_ starting at
			// 1, e.g. value 5 gives crystals_2.
			if((int) awardType >= 0 && (int) awardType <= 3) {
				resourceIcon.imageName = "gold_" + (1 + (int) awardType);
			}
			else {
				resourceIcon.imageName = "crystals_" + (1 + (int) awardType - 4);
			}
			resourceIcon.assetName = resourceIcon.imageName;
			resourceIcon.ShowImage(delegate {
				resourceIcon.SetImageComponentNativeSize();
			});
			
			resourcesCountComponent.number = count;
			resourcesCountComponent.Create();
		}
	}
	
	private void Awake ()
	{
		instance = this;
	}
	
	/// <summary>
	/// Shows a blank avatar and an empty name before a roll or rejoin.
	/// </summary>
	private void PrepareAnimationList ()
	{
		flagComponent2.avatarData = new AvatarData();
		flagComponent2.avatarComponent.avatarData = flagComponent2.avatarData;
		flagComponent2.avatarComponent.UpdateImages();
		flagComponent2.playerNameText.text = string.Empty;
	}
	
	/// <summary>
	/// Returns the opponent once when asked. Otherwise it picks a bot or Facebook avatar with index
	/// 0–18 (the int Range excludes 19). It repeats until the id differs from the previous pick, so
	/// the same id never shows twice in a row.
	/// </summary>
	private AvatarData GetNextAvatar ()
	{
		if(isNeedGenerateTargetAvatar) {
			isNeedGenerateTargetAvatar = false;
			return targetAvatarData;
		}
		
		AvatarData avatarData = new AvatarData();
		while(true) {
			avatarData = new AvatarData((UnityEngine.Random.value > 0.5f ? AvatarData.Type.BOT : AvatarData.Type.FACEBOOK), UnityEngine.Random.Range(0, 19), 0);
			if(avatarData.id != lastAvatar.id) {
				break;
			}
		}
		lastAvatar = avatarData;
		return avatarData;
	}
	
	/// <summary>
	/// One wheel prize: type and count are cast from doubles, and id is filled in afterwards only
	/// for free_skill. With null data, all fields keep their defaults.
	/// </summary>
	public class AwardConstruct{
		public RewardTypeImage type;
		public int count;
		public int id;
		
		public AwardConstruct(IDictionary data) {
			if(data != null) {
				type = (RewardTypeImage) (int) (double) data["type"];
				count = (int) (double) data["count"];
			}
		}
	}
	
	/// <summary>
	/// Each call shows one random flag with form 0–3 and a random name, then reschedules itself
	/// after delayTime until the end flag is set. The final call shows the opponent and runs the
	/// reveal chain that ends with ready_to_start_battle.
	/// </summary>
	public void RandomizeFlag ()
	{
		if(!isNeedAnimateAvatars) {
			return;
		}
		
		flagComponent2.avatarData = GetNextAvatar();
		flagComponent2.avatarComponent.avatarData = flagComponent2.avatarData;
		flagComponent2.avatarComponent.UpdateImages();
		flagComponent2.flagFormId = UnityEngine.Random.Range(0, 4);
		flagComponent2.UpdateFlagForm();
		flagComponent2.playerNameText.text = BotNames.GetRandomName(flagComponent2.avatarData.type);
		
		if(!isNeedEndAvatarRolling) {
			PlaySound.playSound("menu/SettingChange", 1.0f, false, 0.3f);
			Timer.Add(delayTime, RandomizeFlag);
		}
		else {
			PlaySound.playSound("menu/OpponentFind");
			// The opponent's stats, colour, form and name overwrite the random ones. The avatar
			// already came from GetNextAvatar, because isNeedGenerateTargetAvatar was set together
			// with the end flag.
			flagComponent2.SetNewScoreData(flagData[0], flagData[1], flagData[2], flagData[3], flagData[4], flagData[5]);
			flagComponent2.LerpFlagColor(targetFlagColor);
			flagComponent2.flagFormId = targetFlagFormId;
			flagComponent2.UpdateFlagForm();
			flagComponent2.playerNameText.text = targetName;
			
			Timer.Add(0.25f, delegate(float animationTime3) { // fade "Opponent finding" label
				opponentFindLabel.color = Color.Lerp(Color.white, new Color(1.0f, 1.0f, 1.0f, 0.0f), animationTime3);
			}, null);
			
			// The nested timers run in sequence: a 0.5 s wait, avatar and crown move up and
			// shrink, a bounce, a stats fade-in, then a 1 s wait before the ready message.
			Timer.Add(0.5f, delegate {
				Timer.Add(0.25f, delegate(float animationTime) { // move avatar to up
					flagComponent2.avatarComponent.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(new Vector2(0.0f, -400.0f), new Vector2(0.0f, -200.0f), animationTime);
					flagComponent2.crownComponent.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(new Vector2(0.0f, -217.3f), new Vector2(0.0f, -77.3f), animationTime);
					flagComponent2.avatarComponent.GetComponent<RectTransform>().transform.localScale = Vector3.Lerp(Vector3.one * 1.5f, Vector3.one, animationTime);
					flagComponent2.crownComponent.transform.localScale = Vector3.Lerp(Vector3.one * 1.5f, Vector3.one, animationTime);
				}, delegate {
					Timer.Add(0.35f, delegate (float animationTime2) { // bounce animation
						// sin(π + πt) is never positive on 0..1, so scale dips below 1 and
						// returns: 0.8 at t = 0.5, 1 at both ends.
						float scale = 1.0f + 0.2f * Mathf.Sin(Mathf.PI + Mathf.PI * animationTime2);
						flagComponent2.avatarComponent.GetComponent<RectTransform>().transform.localScale = Vector3.one * scale;
						flagComponent2.crownComponent.transform.localScale = Vector3.one * scale;
					}, delegate {
						Timer.Add(0.25f, delegate(float animationTime2) { // fade in all statistics
							for(int i = 0; i < flagStatistics.Length; i++) {
								flagStatistics[i].SetAlpha(Mathf.Lerp(0.0f, 1.0f, animationTime2));
							}
						}, delegate { // allow start battle
							Timer.Add(1.0f, delegate {
								GameActivity.SendMessageToGameActivity("ready_to_start_battle", string.Empty);
							});
						});
					});
				});
			});
		}
	}
	
	void Update ()
	{
		// The idle rotation runs in every state except APPLY_AWARD and AWARD_VIEWED, where the
		// wheel shows a spin or its result.
		if(wheelScript != null && state != (int) LayerStates.WHEEL_SCREEN_APPLY_AWARD && state != (int) LayerStates.WHEEL_SCREEN_AWARD_VIEWED) {
			wheelScript.SetWheelAngle(new Vector3(0.0f, 0.0f, angle));
			angle += Time.deltaTime * 12.0f;
		}
		
		// In APPLY_AWARD, once the arm is available, the guide hand appears once after more than
		// 10 seconds without a spin.
		if(state == (int) LayerStates.WHEEL_SCREEN_APPLY_AWARD && !isHandShowed && isCanShowHand) {
			idleTimer += Time.deltaTime;
			if(idleTimer > 10.0f) {
				handScript.gameObject.SetActive(true);
				handScript.StartSwipeAnimation(new Vector3(600.0f, 175.0f, 0.0f), new Vector3(600.0f, -50.0f, 0.0f));
				isHandShowed = true;
			}
		}
		
		// An upward drag keeps the arm at 0. A downward drag is scaled by screen height so that
		// pulling 30% of the screen reaches 1; e.g. −150 px on a 1000 px screen gives 0.5.
		if(touched) {
			if(MouseInput.clickInfo[0].deltaClickMousePositionY >= 0) {
				wheelScript.SetArmPosition(0.0f);
			}
			else {
				wheelScript.SetArmPosition(Mathf.Min(MouseInput.clickInfo[0].deltaClickMousePositionY / Screen.height / -0.3f, 1.0f));
			}
		}
	}
}
