using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class CustomDialogLayer : BaseLayer
{
	public static CustomDialogLayer instance;
	public DialogComponent contentScript;

	public Image customImage;
	public Image customImageBack;

	public AvatarComponent avatarComponent;

	public RectTransform Shield;

	public ConditionsBlockComponent questComponent;
	public Text title;
	public Text requirementsLabel;
	public Text allQuestsCompleteLabel;
	public Text titleMismatchlabel;
	public Text winCountLabel;
	public Text loseCountLabel;
	public Text difficultyLabel;
	public Text difficulty;
	public Text quest1Text;
	public Text quest2Text;
	public Text quest3Text;
	public Text buttonOK;
	public Text buttonCancel;

	public bool is_block_exit = false;

	public GameObject closeButtonObject;
	public GameObject questCompleteObject;
	public GameObject battleButtonObject;
	public GameObject cancelButtonObject;

	public GameObject LivesZero;
	public ContentLivesZero livesZeroContent;
	public GameObject waitRivalLabel;
	public QuadProcessBar processBarScript;

	public FastSkillsPanel fastSkillPanel;

	protected MapCatalog.MapPoint currentPoint = null;

	protected BaseMapDialog.DialogState dialogState = BaseMapDialog.DialogState.ChooseAction;

	#region implemented abstract members of BaseLayer

	protected override void Init ()
	{	
		depth_level = 30;
	}

	protected override void OnShow ()
	{
		OnResize();
		
		fastSkillPanel.gameObject.SetActive(false);
	}

	#endregion

	public static void SetMapPoint(MapCatalog.MapPoint point, BaseMapDialog.DialogState newState)
	{
		if (instance != null)
		{
			instance.currentPoint = point;
			instance.dialogState = newState;
			
			instance.SetContentValues();
			instance.SetContentVisibleState();

			if (PlayerData.preferences.guides.SkillsGuide == Guides.SkillState.Ended && 
				instance.dialogState == BaseMapDialog.DialogState.ChooseAction && 
				instance.currentPoint.PlayerSatisfiesTheConditions())
			{
				instance.fastSkillPanel.gameObject.SetActive(true);
				instance.fastSkillPanel.SetSkillsData(true);
			}

			instance.contentScript.ResetTrackedRenderers();
			instance.contentScript.ShowContent(() => { });

			instance.difficulty.text = PlayerData.GetDifficultyLevelText(point);
			instance.difficulty.color = PlayerData.GetDifficultyLevelColor(point);
		}
	}

	public void SetContentValues()
	{
		MapCatalog.MapPoint checkOnBattleMapPoint = MapCatalog.GetPoint("Master_" + currentPoint.level);

		questComponent.UpdateConditionsListText(currentPoint.conditions, currentPoint.PlayerSatisfiesTheConditions());

		SetTextLabel();
		SetDialogImage();
	}

	private void SetTextLabel()
	{
		switch (currentPoint.icon)
		{
			case MapCatalog.IconType.Lord:
			{
				title.text = GetTitle();
				requirementsLabel.text = Localizations.GetStringOrDefault("LordBattleConditions" + (currentPoint.titleNeeded - 1), "LordBattleConditions0");
				allQuestsCompleteLabel.text = Localizations.GetStringOrDefault("LordDescription" + (currentPoint.titleNeeded - 1), "LordDescription0");
				titleMismatchlabel.text = Localizations.GetStringOrDefault("LordBattleTitleMismatch" + (currentPoint.titleNeeded - 2), "LordBattleTitleMismatch0");

				break;
			}

			case MapCatalog.IconType.Knight:
			{
				title.text = GetTitle();
				requirementsLabel.text = Localizations.GetStringOrDefault("KnightBattleCondition" + (currentPoint.titleNeeded - 1), "KnightBattleCondition0");
				allQuestsCompleteLabel.text = Localizations.GetStringOrDefault("KnightBattleDescription" + (currentPoint.titleNeeded - 1), "KnightBattleDescription0");
				titleMismatchlabel.text = Localizations.GetStringOrDefault("KnightBattleTitleMismatch" + (currentPoint.titleNeeded - 2), "KnightBattleTitleMismatch0");
				break;
			}

			case MapCatalog.IconType.GuardianBattle:
			{
				title.text = GetTitle();
				requirementsLabel.text = Localizations.GetStringOrDefault("KnightBattleCondition" + (currentPoint.titleNeeded - 1), "KnightBattleCondition0");
				allQuestsCompleteLabel.text = Localizations.GetStringOrDefault("KnightBattleDescription" + (currentPoint.titleNeeded - 1), "KnightBattleDescription0");
				titleMismatchlabel.text = Localizations.GetStringOrDefault("KnightBattleTitleMismatch" + (currentPoint.titleNeeded - 2), "KnightBattleTitleMismatch0");
				break;
			}

			case MapCatalog.IconType.Monster:
			{
				title.text = GetTitle();
				requirementsLabel.text = Localizations.GetStringOrDefault("MonsterBattleCondition" + (currentPoint.titleNeeded - 1), "MonsterBattleCondition0");
				allQuestsCompleteLabel.text = Localizations.GetStringOrDefault("MonsterBattleDescription" + (currentPoint.titleNeeded - 1), "MonsterBattleDescription0");
				titleMismatchlabel.text = Localizations.GetStringOrDefault("MonsterBattleTitleMismatch" + (currentPoint.titleNeeded - 2), "MonsterBattleTitleMismatch0");
				break;
			}

			case MapCatalog.IconType.Tournament:
			{
				title.text = GetTitle();
				requirementsLabel.text = Localizations.GetStringOrDefault("TournamentCondition" + (currentPoint.titleNeeded - 1), "TournamentCondition0");
				allQuestsCompleteLabel.text = Localizations.GetStringOrDefault("TournamentDescription" + (currentPoint.titleNeeded - 1), "TournamentDescription0");
				titleMismatchlabel.text = Localizations.GetStringOrDefault("TournamentBattleTitleMismatch" + (currentPoint.titleNeeded - 2), "TournamentBattleTitleMismatch0");
				break;
			}

			case MapCatalog.IconType.Chest:
			{
				title.text = String.Empty;
				requirementsLabel.text = Localizations.GetString(LocalizationEnum.Chests, 0);
				allQuestsCompleteLabel.text = Localizations.GetString(LocalizationEnum.Chests, 0);
				titleMismatchlabel.text = Localizations.GetString(LocalizationEnum.ChestTitleMismatch0, currentPoint.titleNeeded - 2);
				break;
			}
		}
	}

	private string GetTitle()
	{
		if (currentPoint.nameKey != string.Empty)
		{
			if (currentPoint.icon == MapCatalog.IconType.Lord)
				return Localizations.GetString(currentPoint.nameKey + "_title_GOS", 0, true);
			else
				return Localizations.GetString(currentPoint.nameKey, 0, true);
		}
		else
		{
			return Localizations.GetString(currentPoint.id, 0, true);
		}
	}

	private void SetDialogImage()
	{
		avatarComponent.gameObject.SetActive(false);
		customImage.gameObject.SetActive(false);
		customImageBack.gameObject.SetActive(false);
		
		if (dialogState != BaseMapDialog.DialogState.LivesEnded)
		{
			if (currentPoint.icon == MapCatalog.IconType.Lord)
			{
				avatarComponent.gameObject.SetActive(true);
				avatarComponent.titleId = currentPoint.titleNeeded + 1;
				avatarComponent.avatarData = new AvatarData(AvatarData.Type.Title, avatarComponent.titleId - 2, 0);
				avatarComponent.isNeedUseMonsterShields = false;
				avatarComponent.isLeftSide = false;
			}

			if (currentPoint.icon == MapCatalog.IconType.Monster)
			{
				avatarComponent.gameObject.SetActive(true);
				avatarComponent.titleId = currentPoint.level;
				avatarComponent.avatarData = new AvatarData(AvatarData.Type.Monster, currentPoint.level, currentPoint.sublevel);
				avatarComponent.isNeedUseMonsterShields = true;
				avatarComponent.isLeftSide = false;
			}
			
			if (currentPoint.icon == MapCatalog.IconType.Tournament)
			{
				BundleSprite.GetSpriteFromAsset(
					"newui_navigation_panel_atlas", 
					"NavigationPanel", 
					"tournament", (Sprite sprite) =>
				{
					BundleSprite.GetSpriteFromAsset(
						"newui_navigation_panel_atlas", 
						"NavigationPanel", 
						"tournament_alpha8", (Sprite sprite2) =>
						{
							customImage.gameObject.SetActive(true); 
							customImage.sprite = sprite;
							customImage.material = BundleSprite.SetSeparateMaterial(sprite, sprite2, true);
						});
				});

				BundleSprite.GetSpriteFromAsset(
					"newui_navigation_panel_atlas", 
					"NavigationPanel", 
					"tournament_back_50", (Sprite sprite) =>
					{
						BundleSprite.GetSpriteFromAsset(
							"newui_navigation_panel_atlas", 
							"NavigationPanel", 
							"tournament_back_50_alpha8", (Sprite sprite2) =>
							{
								customImageBack.gameObject.SetActive(true); 
								customImageBack.sprite = sprite;
								customImageBack.color = currentPoint.iconColor;
								customImageBack.material = BundleSprite.SetSeparateMaterial(sprite, sprite2, true);
							});
					});
			}

			if (currentPoint.icon == MapCatalog.IconType.Battle)
			{
				BundleSprite.GetSpriteFromAsset(
					"newui_navigation_panel_atlas", 
					"NavigationPanel", 
					"battle_icon", (Sprite sprite) =>
				{
					BundleSprite.GetSpriteFromAsset(
						"newui_navigation_panel_atlas", 
						"NavigationPanel", 
						"battle_icon_alpha8", (Sprite sprite2) =>
						{
							customImage.gameObject.SetActive(true); 
							customImage.sprite = sprite;
							customImage.material = BundleSprite.SetSeparateMaterial(sprite, sprite2, true);
						});
				});

				BundleSprite.GetSpriteFromAsset(
					"newui_navigation_panel_atlas", 
					"NavigationPanel", 
					"battle_icon_color_50", (Sprite sprite) =>
					{
						BundleSprite.GetSpriteFromAsset(
							"newui_navigation_panel_atlas", 
							"NavigationPanel", 
							"battle_icon_color_50_alpha8", (Sprite sprite2) =>
							{
								customImageBack.gameObject.SetActive(true); 
								customImageBack.sprite = sprite;
								customImageBack.material = BundleSprite.SetSeparateMaterial(sprite, sprite2, true);
								customImageBack.color = currentPoint.iconColor;
							});
					});
			}
			
			if (currentPoint.icon == MapCatalog.IconType.Chest)
			{
				BundleSprite.GetSpriteFromAsset(
					"newui_mapatlas", 
					"MapAtlas", "icon_chest", (Sprite sprite) =>
				{
					BundleSprite.GetSpriteFromAsset(
						"newui_mapatlas", 
						"MapAtlas", "icon_chest_alpha8", (Sprite sprite2) =>
						{
							customImage.gameObject.SetActive(true); 
							customImage.sprite = sprite;
							customImage.material = BundleSprite.SetSeparateMaterial(sprite, sprite2, true);
						});
				});
			}
			
			if (currentPoint.avatar != null)
			{
				avatarComponent.gameObject.SetActive(true);
				avatarComponent.titleId = currentPoint.titleNeeded + 1;
				avatarComponent.avatarData = currentPoint.avatar.Value;
				avatarComponent.isNeedUseMonsterShields = currentPoint.avatar.Value.type == AvatarData.Type.Monster;
				avatarComponent.isLeftSide = false;
				
				customImage.gameObject.SetActive(false);
				customImageBack.gameObject.SetActive(false);
			}

			avatarComponent.UpdateImages();
		}
	}

	private void SetContentVisibleState()
	{
		contentScript.is_bg_exit_enabled = false;
		is_block_exit = false;

		battleButtonObject.SetActive(false);
		cancelButtonObject.SetActive(false);
		requirementsLabel.gameObject.SetActive(false);
		allQuestsCompleteLabel.gameObject.SetActive(false);
		questComponent.gameObject.SetActive(false);
		
		for (int i = 0; i < questComponent.questProgressBars.Length; i++)
		{
			questComponent.questProgressBars[i].effector_transform.gameObject.SetActive(false);
		}

		titleMismatchlabel.gameObject.SetActive(false);
		waitRivalLabel.SetActive(false);
		LivesZero.SetActive(false);
		processBarScript.gameObject.SetActive(false);
		questCompleteObject.gameObject.SetActive(false);

		closeButtonObject.SetActive(true);
		title.gameObject.SetActive(true);
		difficultyLabel.gameObject.SetActive(true);
		difficulty.gameObject.SetActive(true);
			
		MooveAvatarToDefault();
		MooveCustomImageToDefault();

		if (dialogState == BaseMapDialog.DialogState.ChooseAction)
		{
			if (currentPoint.PlayerSatisfiesTheConditions())
			{
				battleButtonObject.SetActive(true);
				if (PlayerData.preferences.activeSkills[0] == 0 || PlayerData.preferences.activeSkills[1] == 0 || PlayerData.preferences.activeSkills[2] == 0)
				{
					battleButtonObject.GetComponent<WhiteButton>().SetColoredType(WhiteButton.ButtonTypes.NewType);
				}
				else
				{
					battleButtonObject.GetComponent<WhiteButton>().SetColoredType(WhiteButton.ButtonTypes.Default);
				}
				cancelButtonObject.SetActive(true);
				allQuestsCompleteLabel.gameObject.SetActive(true);
				
				int taskCount = GetTaskCount();
				if (currentPoint.haveConditions() && taskCount == 0)
				{
					questComponent.gameObject.SetActive(true);
				}
				else
				{
					int winCount = PlayerData.preferences.MapPointProgress(currentPoint.id).winCount;
					if (currentPoint.icon != MapCatalog.IconType.Chest)
					{
						questCompleteObject.gameObject.SetActive(true);
						winCountLabel.text = PlayerData.preferences.MapPointProgress(currentPoint.id).winCount.ToString();
						loseCountLabel.text = PlayerData.preferences.MapPointProgress(currentPoint.id).loseCount.ToString();
					}
				}
			}
			else
			{
				requirementsLabel.gameObject.SetActive(true);
				questComponent.gameObject.SetActive(true);
				
				contentScript.is_bg_exit_enabled = true;
			}
		}
		else if (dialogState == BaseMapDialog.DialogState.TitleMismatch)
		{
			titleMismatchlabel.gameObject.SetActive(true);
			
			contentScript.is_bg_exit_enabled = true;
		}
		else if (dialogState == BaseMapDialog.DialogState.ProcessingOnServer)
		{
			is_block_exit = true;
			
			Timer.Add(0.25f, delegate(float animationTime) 
			{
				contentScript.SetAlphaForContent(1 - animationTime);
			},
			delegate 
			{
				battleButtonObject.SetActive(false);
				cancelButtonObject.SetActive(false);
				difficultyLabel.gameObject.SetActive(false);
				difficulty.gameObject.SetActive(false);
				title.gameObject.SetActive(false);

				MooveAvatarForWaitDialog();
				MooveCustomImageForWaitDialog();

				waitRivalLabel.SetActive(true);
				closeButtonObject.SetActive(false);
				processBarScript.gameObject.SetActive(true);

				Timer.Add(0.25f, delegate(float animationTime)
				{
					contentScript.SetAlphaForContent(animationTime);
				}, delegate
				{
					Timer.Add(1f, delegate
					{
						MapInfo.ProcessMapPoint(currentPoint.id, new ResultAction(
							delegate
							{
								is_block_exit = false;
								CloseDialog();
							}
						));
					});
				});
			});
		}
	}

	private int GetTaskCount()
	{
		int taskCount = -1;
		
		foreach (MapCatalog.MapPoint point in MapCatalog.points)
		{
			if (point != null && point.conditions != null)
			{
				foreach (MapCatalog.Condition condition in point.conditions.Values)
				{
					if (condition.id == currentPoint.id)
					{
						taskCount = condition.needWinCount;
						break;
					}
				}
			}
		}
		
		return taskCount;
	}

	public void FindMapPositionForQuest(int questId)
	{
		if (questId >= currentPoint.conditions.Count)
			questId = currentPoint.conditions.Count - 1;

		int i = 0;
		foreach (MapCatalog.Condition condition in currentPoint.conditions.Values)
		{
			if (questId == i)
			{
				contentScript.HideContent(()=> 
				{
					Hide();
					MapController.RotateMap(MapController.angle, MapCatalog.GetPoint(condition.id).position.y - 0.6f, 
						new ResultAction(delegate
							{
								GameObject marker = MapController.GetMarkerObject(condition.id);
								Vector3 originalScale = marker.transform.localScale;
							
								Timer.Add(0.4f, delegate(float animationTime)
								{
									if (marker != null) marker.transform.localScale = originalScale * (1 + 0.2f * Mathf.Sin(animationTime * Mathf.PI));
								},
								delegate
								{
									Timer.Add(0.4f, delegate(float animationTime)
									{
										if (marker != null) marker.transform.localScale = originalScale * (1 + 0.2f * Mathf.Sin(animationTime * Mathf.PI));
									});
								});
							})
					);
				});
				
				break;
			}
						
			++i;
		}
	}
	
	public void OnBattlePressed()
	{
		if (dialogState == BaseMapDialog.DialogState.ProcessingOnServer) return;

		if (PlayerData.preferences.LivesCount <= 0 && PlayerData.preferences.healthSubscription <= 0)
		{
			NotEnoughBattlesDialogLayer.ShowDialog(null);

			switch (currentPoint.icon)
			{
				case MapCatalog.IconType.Lord:
					ServerOperations.SendStatisticsEvent(
						ServerOperations.ServerStatEvents.ShowNoLives, 
						(int)ServerOperations.ServerTutorialEvents.NoLivesLord);
						break;

				case MapCatalog.IconType.Knight:
					ServerOperations.SendStatisticsEvent(
						ServerOperations.ServerStatEvents.ShowNoLives, 
						(int)ServerOperations.ServerTutorialEvents.NoLivesKnight);
						break;

				case MapCatalog.IconType.Monster:
					ServerOperations.SendStatisticsEvent(
						ServerOperations.ServerStatEvents.ShowNoLives, 
						(int)ServerOperations.ServerTutorialEvents.NoLivesMonster);
						break;

				case MapCatalog.IconType.Tournament:
					ServerOperations.SendStatisticsEvent(
						ServerOperations.ServerStatEvents.ShowNoLives, 
						(int)ServerOperations.ServerTutorialEvents.NoLivesTournament);
						break;
				case MapCatalog.IconType.Chest:
					ServerOperations.SendStatisticsEvent(
					ServerOperations.ServerStatEvents.ShowNoLives, 
					(int)ServerOperations.ServerTutorialEvents.NoLivesChest);
						break;
			}
		}
		else
		{
			dialogState = BaseMapDialog.DialogState.ProcessingOnServer;
			fastSkillPanel.gameObject.SetActive(false);
			
			SetContentVisibleState();
		}
	}

	public static void FakeBattleStart()
	{
		if (instance != null)
		{
			instance.dialogState = BaseMapDialog.DialogState.ProcessingOnServer;
			instance.SetContentVisibleState();
		}
	}
	
	public void OnBackPressed()
	{
		if (dialogState == BaseMapDialog.DialogState.TitleMismatch || dialogState == BaseMapDialog.DialogState.LivesEnded || !currentPoint.PlayerSatisfiesTheConditions())
		{
			CloseDialog();
		}
	}

	public override bool OnBackActionApply()
	{
		CloseDialog();
		
		return true;
	}
	
	public void OnCloseButton()
	{
		CloseDialog();
	}

	public void CloseDialog(System.Action onClose = null)
	{
		if (dialogState == BaseMapDialog.DialogState.LivesEnded)
		{
			ServerOperations.SendStatisticsEvent(
				ServerOperations.ServerStatEvents.CancelNoLives, 
				(int)ServerOperations.ServerTutorialEvents.CancelNoLivesMapPoint);
		}

		if (is_block_exit)
			return;

		contentScript.ResetTrackedRenderers();
		contentScript.HideContent(() =>
			{
				Hide();

				if (onClose != null)
				{
					onClose();
				}
			});
	}

	public void Repeat()
	{
		SetMapPoint(currentPoint, BaseMapDialog.DialogState.ChooseAction);
	}
	
	private void Awake()
	{
		instance = this;
		contentScript.button_close.onClick.AddListener(() => 	{ CloseDialog(); });
		
		HandleBackAction();
	}
	
	protected override void OnResize()
	{
		requirementsLabel.fontSize = DynamicFont.GetFontSizeByAspect(35, 45);
		title.fontSize = DynamicFont.GetFontSizeByAspect(55, 65);
		quest1Text.fontSize = DynamicFont.GetFontSizeByAspect(33, 35);
		quest2Text.fontSize = DynamicFont.GetFontSizeByAspect(33, 35);
		quest3Text.fontSize = DynamicFont.GetFontSizeByAspect(33, 35);
		titleMismatchlabel.fontSize = DynamicFont.GetFontSizeByAspect(35, 45);
		allQuestsCompleteLabel.fontSize = DynamicFont.GetFontSizeByAspect(35, 45);
		
		buttonOK.fontSize = DynamicFont.GetFontSizeByAspect(
			DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);

		buttonCancel.fontSize = DynamicFont.GetFontSizeByAspect(
			DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);

		livesZeroContent.Resize();
	}
	
	private void MooveAvatarToDefault()
	{
		((RectTransform)avatarComponent.transform).anchorMin = new Vector2(0, 0.5f);
		((RectTransform)avatarComponent.transform).anchorMax = new Vector2(0, 0.5f);
		((RectTransform)avatarComponent.transform).offsetMin = Vector2.zero;
		((RectTransform)avatarComponent.transform).offsetMax = new Vector2(500, 0);

		avatarComponent.transform.localScale = Vector3.one * (avatarComponent.isNeedUseMonsterShields ? 1.2f : 1f);
		((RectTransform)avatarComponent.transform).anchoredPosition = new Vector2(250, 60);
	}

	private void MooveCustomImageToDefault()
	{
		int fixH = 0;
		
		if (currentPoint.icon == MapCatalog.IconType.Tournament)
		{
			fixH = 30;
		}
		
		if (currentPoint.icon == MapCatalog.IconType.Battle)
		{
			fixH = 20;
		}
		
		((RectTransform)customImage.transform).anchorMin = new Vector2(0, 0.5f);
		((RectTransform)customImage.transform).anchorMax = new Vector2(0, 0.5f);
		((RectTransform)customImage.transform).offsetMin = new Vector2(50, 0);
		((RectTransform)customImage.transform).offsetMax = new Vector2(450, 0);
		customImage.transform.localScale = Vector3.one;
		((RectTransform)customImage.transform).sizeDelta = new Vector2(330, 600);
		((RectTransform)customImage.transform).anchoredPosition = new Vector2(250, 50 + fixH);
		
		((RectTransform)customImageBack.transform).anchorMin = new Vector2(0, 0.5f);
		((RectTransform)customImageBack.transform).anchorMax = new Vector2(0, 0.5f);
		((RectTransform)customImageBack.transform).offsetMin = new Vector2(50, 0);
		((RectTransform)customImageBack.transform).offsetMax = new Vector2(450, 0);
		customImageBack.transform.localScale = Vector3.one;
		((RectTransform)customImageBack.transform).sizeDelta = new Vector2(330, 600);
		((RectTransform)customImageBack.transform).anchoredPosition = new Vector2(250, 50 + fixH);
	}

	private void MooveAvatarForWaitDialog()
	{
		((RectTransform)avatarComponent.transform).anchorMin = new Vector2(0.5f, 0.5f);
		((RectTransform)avatarComponent.transform).anchorMax = new Vector2(0.5f, 0.5f);
		((RectTransform)avatarComponent.transform).offsetMin = Vector2.zero;
		((RectTransform)avatarComponent.transform).offsetMax = Vector2.zero;

		avatarComponent.transform.localScale = Vector3.one * (avatarComponent.isNeedUseMonsterShields ? 1.3f : 0.8f);
		((RectTransform)avatarComponent.transform).anchoredPosition = new Vector2(0, 70);
	}

	private void MooveCustomImageForWaitDialog()
	{
		((RectTransform)customImage.transform).anchorMin = new Vector2(0.5f, 0.5f);
		((RectTransform)customImage.transform).anchorMax = new Vector2(0.5f, 0.5f);
		((RectTransform)customImage.transform).offsetMin = Vector2.zero;
		((RectTransform)customImage.transform).offsetMax = Vector2.zero;
		customImage.transform.localScale = Vector3.one;
		((RectTransform)customImage.transform).sizeDelta = new Vector2(330, 600);
		((RectTransform)customImage.transform).anchoredPosition = new Vector2(0, 70);
		
		((RectTransform)customImageBack.transform).anchorMin = new Vector2(0.5f, 0.5f);
		((RectTransform)customImageBack.transform).anchorMax = new Vector2(0.5f, 0.5f);
		((RectTransform)customImageBack.transform).offsetMin = Vector2.zero;
		((RectTransform)customImageBack.transform).offsetMax = Vector2.zero;
		customImageBack.transform.localScale = Vector3.one;
		((RectTransform)customImageBack.transform).sizeDelta = new Vector2(330, 600);
		((RectTransform)customImageBack.transform).anchoredPosition = new Vector2(0, 70);
	}
}
