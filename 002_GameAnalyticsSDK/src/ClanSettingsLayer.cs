/*
 * Drives one form for both creating a clan and editing the player's clan. CreateNewClan or
 * ChangeClanSettings must be called to choose the mode: a null clanInfo means creation, and each
 * method switches which name field and which action button are visible. Every flag control edits
 * the shared workFlagData, and UpdateFlags pushes it to both flag previews. The create path checks
 * the name, player level and crystals, asks the server whether the name is free, then confirms and
 * sends create_clan; the edit path sends change_clan_info. Both serialize the flag with JsonData,
 * and Update refreshes the bonus timer and creation cost every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClanSettingsLayer : BaseLayer {
	public InputField clanName;
	public InputField clanCountry;
	public InputField clanDescription;
	public Text errorMessageText;
	public Text clanNameText;
	public ClanLeagueComponent leagueComponent;
	public Text clanPoints;
	public Text clanLeaderNickname;
	public Text clanLeaderTitle;
	public AvatarComponent leaderAvatar;
	public CrownComponent leaderCrown;
	public Button createClanButton;
	public Button saveClanSettingsButton;
	public ColorSelectorComponent flagColorSelector;
	public ColorSelectorComponent symbolColorSelector;
	public RectTransform selectionStripes;
	public ClanFlagComponent mainFlag;
	public ClanFlagComponent selectColorFlag;
	public RectTransform selectColorFlagRect;
	public Text startBonusLabel;
	public Text currentBonusLabel;
	public Text bonusTime;
	public Text attackBonus;
	public Text defenceBonus;
	public Text battlesBonus;
    /// <summary>
    /// Clan being edited; null while creating, which UpdateClanStatistics uses to skip the bonus
    /// timer.
    /// </summary>
    private Clan clanInfo;
    public Image[] stripeButtonSymbols = new Image[7];
	public ImageLoader[] stripeButtonSymbolLoaders = new ImageLoader[7];
	public Image[] coloredButtonSymbols = new Image[5];
	public ImageLoader[] coloredButtonSymbolLoaders = new ImageLoader[5];
	public Image[] coloredSymbolButtons = new Image[6];
	public ImageLoader[] coloredSymbolButtonLoaders = new ImageLoader[6];
	public GraphicAligner rewardAligner;
	public Text creationCost;
	/// <summary>
	/// Crystal count at the last cost refresh; UpdateCost restyles the create button only when the
	/// current count differs.
	/// </summary>
	private int lastCryastalsCount;
	/// <summary>
	/// Flag being built or edited; every flag handler writes into it, and its JSON is what the
	/// create and change commands send.
	/// </summary>
	private ClanFlagData workFlagData = new ClanFlagData();
    /// <summary>
    /// Index of the stripe whose color is being picked, kept between 0 and stripeCount - 1 by
    /// OnSetStripeCountClick.
    /// </summary>
    private int stripeNumber = 1;
    private const string CREATE_CLAN = "create_clan";
	private const string CHECK_NAME = "check_clan_name_is_free";
	private const string CHANGE_CLAN_INFO = "change_clan_info";

	protected override void Init() {
		
	}
	
	protected override void OnShow() {
		// Both selectors get the same palette, and each color id is its index in
		// ClanFlagData.colorList.
		flagColorSelector.select_action = OnSetStripeColorClick;
		flagColorSelector.SetColors(this.GetColorList());

		symbolColorSelector.select_action = OnSetSymbolColorClick;
		symbolColorSelector.SetColors(this.GetColorList());
	}

	public void OnChangeClanName(){
		ShowErrorNameMessage(string.Empty);
	}

	public void CreateNewClan(){
		// Clearing clanInfo puts the layer in creation mode, so no bonus timer is shown.
		clanInfo = null;
		createClanButton.gameObject.SetActive(true);
		saveClanSettingsButton.gameObject.SetActive(false);
		clanNameText.gameObject.SetActive(false);
		clanName.gameObject.SetActive(true);
		leagueComponent.gameObject.SetActive(false);
		clanLeaderNickname.text = PlayerData.preferences.playerName;
		// Title names are assumed to be consecutive enum entries starting at TitleName0, with level
		// 1 mapping to TitleName0. For example, level 3 maps to TitleName0 + 2.
		clanLeaderTitle.text = Localizations.GetString((LocalizationEnum)((int)LocalizationEnum.TitleName0 + PlayerData.preferences.level - 1));
		leaderAvatar.titleId = PlayerData.preferences.level;
		leaderAvatar.avatarData = PlayerData.preferences.avatarData;
		leaderAvatar.UpdateImages();
		leaderCrown.titleId = PlayerData.preferences.level;
		leaderCrown.UpdateImages();
		leagueComponent.clanLeague = (int)ClanCatalog.ClanLeagueType.bronze;
		leagueComponent.clanRank = 0;
		leagueComponent.UpdateImages();
		stripeNumber = 0;
		// A new clan starts with a random flag and its first stripe selected.
		workFlagData = new ClanFlagData().SetRandomParams();
		ShowErrorNameMessage(string.Empty);
		SetFlagInfo();
		UpdateCost();

		rewardAligner.Align();
		clanPoints.text = "0";
		startBonusLabel.gameObject.SetActive(true);
		currentBonusLabel.gameObject.SetActive(false);
		attackBonus.text = "0";
		defenceBonus.text = "0";
		battlesBonus.text = "+" + ClanCatalog.defaultBattlesBonus.ToString();
		bonusTime.text = string.Empty;
	}

	public void ChangeClanSettings(Clan clan){
		clanInfo = clan;
		// Edits go to a new ClanFlagData built from the clan's flag, so canceling leaves
		// clanInfo.flag as it was.
		workFlagData = new ClanFlagData(clanInfo.flag);
		stripeNumber = 0;
		createClanButton.gameObject.SetActive(false);
		saveClanSettingsButton.gameObject.SetActive(true);
		clanNameText.gameObject.SetActive(true);
		clanNameText.text = clanInfo.name;
		// The name can't be changed here: the input is hidden and OnChangeClanSettingsClick sends
		// no name.
		clanName.gameObject.SetActive(false);
		clanDescription.text = clanInfo.description;
		clanCountry.text = clanInfo.country;
		leagueComponent.gameObject.SetActive(true);
		leagueComponent.clanLeague = (int)clanInfo.league;
		leagueComponent.clanRank = clanInfo.rank;
		leagueComponent.UpdateImages();
		this.clanPoints.text = clanInfo.gloryPoints.ToString();
		// Zero bonuses show "0" and others get a plus sign, e.g. 5 shows "+5".
		this.attackBonus.text = clanInfo.attackBonus == 0 ? "0" : "+" + clanInfo.attackBonus.ToString();
		this.defenceBonus.text = clanInfo.defenceBonus == 0 ? "0" : "+" + clanInfo.defenceBonus.ToString();
		this.battlesBonus.text = "+" + clanInfo.battlesBonus.ToString();
		startBonusLabel.gameObject.SetActive(false);
		currentBonusLabel.gameObject.SetActive(true);
		UpdateClanStatistics();
		SetFlagInfo();

		ClanMember clanLeader = clanInfo.ClanLeader;
		// Without a leader the leader fields keep their earlier values.
		if(clanLeader != null) {
			clanLeaderNickname.text = clanLeader.nickname;
			// Uses the leader's titleId with the same title mapping as CreateNewClan.
			clanLeaderTitle.text = Localizations.GetString((LocalizationEnum)((int)LocalizationEnum.TitleName0 + clanLeader.titleId - 1), 0);
			leaderAvatar.titleId = clanLeader.titleId;
			leaderAvatar.avatarData = clanLeader.avatar;
			leaderAvatar.UpdateImages();
			leaderCrown.titleId = clanLeader.titleId;
			leaderCrown.UpdateImages();
		}
	}
 
	public void OnSetStripeCountClick(int count){
		workFlagData.stripeCount = count;
		SetSelectedStripeButton(count);
        // Keeps the selected stripe within the new count, e.g. stripe 4 selected and count lowered
        // to 3 gives min(2, 4) = 2.
        stripeNumber = Mathf.Min(workFlagData.stripeCount - 1, Mathf.Max(0, stripeNumber));
        SetStripesPosition(stripeNumber, workFlagData.stripeCount);
		UpdateFlags();
	}

    public void OnStripeSelectClick() {
        Vector2 localMousePosition;
        if(RectTransformUtility.ScreenPointToLocalPointInRectangle(selectColorFlagRect, Input.mousePosition, BaseLayer.mainCanvas.GetComponent<Canvas>().worldCamera, out localMousePosition)) {
            // Takes the flag rect as 300 units wide centered on 0, so x + 150 runs from 0 to 300;
            // with 3 stripes, x = 0 gives floor(1.5) = 1 and x = -100 gives floor(0.5) = 0.
            stripeNumber = (int)Mathf.Floor((localMousePosition.x + 150) / 300 * workFlagData.stripeCount);
        }
        // The highlight is moved even when the click misses the rect, in which case the stripe
        // keeps its old index.
        SetStripesPosition(stripeNumber, workFlagData.stripeCount);
    }

	public void OnSetStripeColorClick(int colorId){
        // Only the selected stripe is recolored, using the index set by OnStripeSelectClick or
        // clamped by OnSetStripeCountClick.
        workFlagData.stripeColorIds[stripeNumber] = colorId;
        UpdateFlags();
    }

	public void OnSetSymbolClick(int symbolId){
		workFlagData.symbol = (ClanFlagData.SymbolType)symbolId;
		SetSelectedSymbolButton(symbolId);
		UpdateFlags();
	}

	public void OnSetSymbolColorClick(int colorId){
		workFlagData.symbolColorId = colorId;
		SetSymbolColorId(colorId);
		UpdateFlags();
	}
	

	public void OnCancelClick(){
		ClanMenu.ShowClan(PlayerData.preferences.clan, true);
	}

	public void OnCreateClanClick(){
		// The create checks run in order: empty name, then player level, then crystals; the server
		// name check is sent only when all three pass.
		if(clanName.text == string.Empty){
			ShowErrorNameMessage(Localizations.GetString(LocalizationEnum.menu_clan_error_name));
			return;
		}
		
		if(PlayerData.preferences.level < ClanCatalog.minimalClanCreationTitle){
			DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.menu_clan_level_cond));
			return;
		}
		
		if(PlayerData.preferences.crystallsCount < ClanCatalog.clanCreationCrystallCost){
			Show<NotEnoughCrystalsDialogLayer>();
			return;
		}
		
		ServerOperations.CallUniversallCommand(CHECK_NAME,
			new string[]{"name"}, 
			new string[]{clanName.text}, 
			delegate(string response) {
				IDictionary responseDictionary = (IDictionary)MiniJSON_dortador.jsonDecode(response);
				// A response without "result" counts as "Failed", and only the "NameIsBusy" reason
				// produces a visible message.
				switch(Catalogs.GetStringField(responseDictionary, "result", "Failed")){
					case "Success":
						// The clan is created only after the player accepts this dialog;
						// "#clan_name" is replaced with the typed name.
						DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.menu_clan_confirm_create).Replace("#clan_name", clanName.text), CreateClan);
						break;
					case "Failed":
						string reason = Catalogs.GetStringField(responseDictionary, "reason", string.Empty);
						if(reason == "NameIsBusy"){
							ShowErrorNameMessage(Localizations.GetString(LocalizationEnum.menu_user_preferences_name_busy));
						}
						break;
					default:
						break;
				}
			}
		);
	}

	private void CreateClan(){
		ServerOperations.CallUniversallCommand(CREATE_CLAN, 
			new string[]{"name", "description", "country", "flag"}, 
			new string[]{clanName.text, clanDescription.text, clanCountry.text, workFlagData.JsonData()},
			delegate(string resultString) {
				IDictionary responseDictionary = (IDictionary)MiniJSON_dortador.jsonDecode(resultString);
				switch(Catalogs.GetStringField(responseDictionary, "result", "Failed")){
					case "Success":
						// The new clan id is stored before ClanManager.SetPlayerClanData runs; -1
						// is used when the response has no "clan_id".
						PlayerData.preferences.clanId = Catalogs.GetIntField(responseDictionary, "clan_id", -1);
						ClanManager.SetPlayerClanData(responseDictionary);
						// Gold and crystals are reparsed from the same response, so the balance
						// after paying the creation cost comes from the server.
						PlayerData.preferences.ParseGoldAndCrystals(responseDictionary);
						ClanMenu.ShowClan(PlayerData.preferences.clan, true);
						break;
					case "Failed":
						string reason = Catalogs.GetStringField(responseDictionary, "reason", string.Empty);
						if(reason == "NameIsBusy"){
							ShowErrorNameMessage(Localizations.GetString(LocalizationEnum.menu_user_preferences_name_busy));
						}
						break;
                    default:
                        break;
				}
			}
		);
	}

	public void OnChangeClanSettingsClick(){
		ServerOperations.CallUniversallCommand(CHANGE_CLAN_INFO, 
			new string[]{"description", "country", "flag"}, 
			new string[]{clanDescription.text, clanCountry.text, workFlagData.JsonData()},
			delegate(string resultString) {
				IDictionary responseDictionary = (IDictionary)MiniJSON_dortador.jsonDecode(resultString);
				switch(Catalogs.GetStringField(responseDictionary, "result", "Failed")){
					case "Success":
						// On success the clan view is rebuilt from the returned clan info instead
						// of from clanInfo.
						ClanMenu.ShowClan(new Clan().SetInfo(responseDictionary), true);
						break;
					case "Failed":
						Debug.LogError("clan edit error");
						break;
                    default:
                        break;
				}
			}
		);
	}

	private void UpdateFlags(){
		// Both previews get the same workFlagData instance, so each edit reaches both when
		// UpdateImages is called.
		mainFlag.flagData = workFlagData;
		mainFlag.UpdateImages();
		selectColorFlag.flagData = workFlagData;
		selectColorFlag.UpdateImages();
	}

	private void SetSelectedSymbolButton(int selectedButtonId){
		for(int i=0; i<coloredSymbolButtons.Length; i++){
			// The chosen symbol button is light grey (0.8) and the rest dark grey (0.24); the
			// index is the SymbolType value.
			if(selectedButtonId == i){
				coloredSymbolButtons[i].color = new Color(0.8f, 0.8f, 0.8f);
				coloredSymbolButtonLoaders[i].SetImageColor(new Color(0.8f, 0.8f, 0.8f));
			}else{
				coloredSymbolButtons[i].color = new Color(0.24f, 0.24f, 0.24f);
				coloredSymbolButtonLoaders[i].SetImageColor(new Color(0.24f, 0.24f, 0.24f));
			}
		}
	}

	private void SetSymbolColorId(int symbolId){
		for(int i=0; i<coloredButtonSymbols.Length; i++){
			// Every colored symbol button gets the chosen color, so the symbol buttons preview the
			// selected symbol color.
			coloredButtonSymbols[i].color = ClanFlagData.colorList[symbolId];
			coloredButtonSymbolLoaders[i].SetImageColor(ClanFlagData.colorList[symbolId]);
		}    
	}

    private void SetStripesPosition(int stripe, int stripesCount) {
        flagColorSelector.SelectColor(workFlagData.stripeColorIds[stripe]);
        // Inverts the mapping in OnStripeSelectClick and centers the highlight on the stripe: with
        // 3 stripes, stripe 1 gives 0.5 and x = 0, stripe 0 gives 2.5 / 3 and x = -100.
        float position = (stripesCount - stripe - 0.5f) / stripesCount;
        selectionStripes.anchoredPosition = new Vector2(150 - 300 * position, 0);
    }

	private ColorsMeta.PickerColor[] GetColorList(){
		ColorsMeta.PickerColor[] colorsList = new ColorsMeta.PickerColor[ClanFlagData.colorList.Length];
		for(int i=0; i < ClanFlagData.colorList.Length; i++){
			colorsList[i] =  new ColorsMeta.PickerColor(i, ClanFlagData.colorList[i]);
		}
		return colorsList;
	}

	private void SetFlagInfo(){
        // Syncs every control with workFlagData; run after CreateNewClan or ChangeClanSettings
        // replaces it.
        flagColorSelector.SelectColor(workFlagData.stripeColorIds[stripeNumber]);
        symbolColorSelector.SelectColor(workFlagData.symbolColorId);
		SetSymbolColorId(workFlagData.symbolColorId);
		SetSelectedStripeButton(workFlagData.stripeCount);
		SetSelectedSymbolButton((int)workFlagData.symbol);
        SetStripesPosition(stripeNumber, workFlagData.stripeCount);
		UpdateFlags();
    }

	private void UpdateClanStatistics(){
		if(clanInfo != null){
			if(clanInfo.bonus == ClanCatalog.ClanActiveBonusType.none_bonus){
				bonusTime.text = string.Empty;
			}else{
				bonusTime.text = clanInfo.TimeToBonusEnd;
			}
		}
	}

	private void SetSelectedStripeButton(int selectedButtonId){
		for(int i=0; i<stripeButtonSymbols.Length; i++){
			// Stripe counts start at 1 and buttons at 0, so a count of 3 makes button 2 white.
			if(selectedButtonId-1 == i){
				stripeButtonSymbols[i].color = Color.white;
				stripeButtonSymbolLoaders[i].SetImageColor(Color.white);
			}else{
				stripeButtonSymbols[i].color = new Color(0.24f, 0.24f, 0.24f);
				stripeButtonSymbolLoaders[i].SetImageColor(new Color(0.24f, 0.24f, 0.24f));
			}
		}
	}

	private void ShowErrorNameMessage(string errorText = ""){
		if(errorText == string.Empty){
			// Empty text puts the field text and placeholder back at 0; any error raises both by
			// 10 units.
			clanName.textComponent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			clanName.placeholder.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		}else{
			clanName.textComponent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 10);
			clanName.placeholder.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 10);
		}
		errorMessageText.text = errorText;
	}

	private void UpdateCost(){
		if(lastCryastalsCount != PlayerData.preferences.crystallsCount){
			lastCryastalsCount = PlayerData.preferences.crystallsCount;
			creationCost.text = ClanCatalog.clanCreationCrystallCost.ToString();
			// Lacking crystals draws the create button text in bold red, otherwise white and
			// black.
			if(PlayerData.preferences.crystallsCount < ClanCatalog.clanCreationCrystallCost){
				createClanButton.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.red, Color.red, FontStyle.Bold);
			}else{
				createClanButton.GetComponent<WhiteButton>().SetDefaultTextStyle(Color.white, Color.black);
			}
		}
	}

    private void Update() {
		// Runs every frame so the bonus countdown and the affordability style follow the timer and
		// crystal changes while the layer is active.
		UpdateClanStatistics();
		UpdateCost();
	}
}
