/*
 * Shows the screen for a player without a clan: creation conditions with the crystal cost, a clan
 * guide when needed, and buttons to create a clan or open the clan leaderboards. OnShow and
 * OnResize set the generated flag, and the next Update places the crystal icon after the first
 * period of the conditions text, then clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoClanLayer : BaseLayer {
    public Text conditionsText;
    public RectTransform crystalsImage;
    public Text clansLabel;
    public Text[] resizedTexts;
    public Text[] resizedButtonTexts;

    /// <summary>
    /// Set when the conditions text or font sizes change; Update then moves the crystal icon once.
    /// </summary>
    private bool generated;
    
    protected override void OnShow() {
        // "#cost" in the localized text is replaced with the creation cost in crystals.
        conditionsText.text = Localizations.GetString(LocalizationEnum.menu_clan_condition_clan_cost).Replace("#cost", ClanCatalog.clanCreationCrystallCost.ToString());
        generated = true;

        if(GuideClanLayer.IsNeedShowClanGuide()){
            Show<GuideClanLayer>();
        }

        OnResize();
    }
    
    private void SetCrystalsToRigtPlace(){
        // The icon moves only when the text has a period; otherwise it stays where it was.
        int positon = conditionsText.text.IndexOf(".");
        if(positon >= 0){
            // Converts the period's cursor position from pixels to units with pixelsPerUnit and
            // adds a (5, -30) offset.
            crystalsImage.anchoredPosition = conditionsText.cachedTextGenerator.characters[conditionsText.text.IndexOf(".")].cursorPos * 1.0f / conditionsText.pixelsPerUnit + new Vector2(5, -30);
        }
    }
    
    public void OnCreateClanClick(){
        // Only the level is checked here; ClanSettingsLayer.OnCreateClanClick checks the crystal
        // cost again before creating.
        if(PlayerData.preferences.level < ClanCatalog.minimalClanCreationTitle){
            DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.menu_clan_level_cond));
            return;
        }

        BaseMenu.Show<CreateClanMenu>();
    }
    
    public void OnClanLeaderboardClick() {
        BaseMenu.Show<ClanLeaderboardsMenu>();
    }

    private void Update() {
		// Positioning happens in Update, not in OnShow or OnResize, so cachedTextGenerator is read
		// after the new text and font sizes are set.
		if(generated){
			SetCrystalsToRigtPlace();
			generated = false;
		}
	}

    protected override void OnResize() {
        generated = true;
        // Each font size comes from DynamicFont for the screen aspect, between the two given
        // sizes.
        clansLabel.fontSize = DynamicFont.GetFontSizeByAspect(64.0f, 84.0f);
        for(int i = 0; i < resizedTexts.Length; i ++){
            resizedTexts[i].fontSize = DynamicFont.GetFontSizeByAspect(36.0f, 46.0f);
        }
        for(int i=0; i<resizedButtonTexts.Length; i++){
            resizedButtonTexts[i].fontSize = DynamicFont.GetFontSizeByAspect((float)DialogContent.FONTSIZE_BUTTONS[0], (float)DialogContent.FONTSIZE_BUTTONS[1]);
        }
    }
}
