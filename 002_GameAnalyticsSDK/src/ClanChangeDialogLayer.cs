/*
 * Tells the player why their clan changed, based on a numeric cause code. ProcessChangeClanId
 * ignores a code of 0 and otherwise stores it and shows the layer. OnShow shows a progress bar;
 * for cause 2 with a clan set it fetches the clan's name, flag, league and rank from the server
 * before laying out the content, while other causes are laid out at once. Both close buttons reset
 * the "clan_id_change_cause" guide state to 0, and the profile button also opens the clan's menu
 * after the dialog hides.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ClanChangeDialogLayer : BaseLayer
{
  public DialogComponent dialog;
  public Text descriptionText;
  public GameObject clanProfileButton;
  public QuadProcessBar processBar;
  public Text clanName;
  public ClanFlagComponent clanFlagComponent;
  public ClanLeagueComponent leagueComponent;
  public RectTransform rightBlock;
  public Text textOnButton;
  private static int clanIdChangeCause;
  
  /// <summary>
  /// Returns whether the dialog was shown, so a caller can tell that a cause of 0 showed nothing.
  /// </summary>
  public static bool ProcessChangeClanId(int _clanIdChangeCause)
  {
    if (_clanIdChangeCause == 0)
      return false;
    ClanChangeDialogLayer.clanIdChangeCause = _clanIdChangeCause;
    BaseLayer.Show<ClanChangeDialogLayer>();
    return true;
  }

  protected override void Init()
  {
    // Drawn at depth 60, above the 30 used by the other dialogs here.
    this.depth_level = 60;
  }

  private void HideAll()
  {
    this.processBar.gameObject.SetActive(false);
    this.descriptionText.gameObject.SetActive(false);
    this.clanName.gameObject.SetActive(false);
    this.clanFlagComponent.gameObject.SetActive(false);
    this.leagueComponent.gameObject.SetActive(false);
    this.clanProfileButton.SetActive(false);
  }

  protected override void OnShow()
  {
    this.HandleBackAction();
    this.HideAll();
    this.processBar.gameObject.SetActive(true);
    this.processBar.StartAnimation();
    // Only cause 2 needs the current clan's details; a clanId of -1 skips the request.
    if (PlayerData.preferences.clanId != -1 && ClanChangeDialogLayer.clanIdChangeCause == 2)
    {
      ServerOperations.CallUniversallCommand("get_minimal_clans_info", new string[1]{ "clans_ids" }, new string[1]{ PlayerData.preferences.clanId.ToString() }, (ServerResponseDelegate) (response =>
      {
        Debug.Log((object) response);
        IDictionary data = (IDictionary) MiniJSON_dortador.jsonDecode(response);
        IDictionary clanData = (IDictionary) data[(object) "clans_data"];
        // clans_data is keyed by the clan id as a string; anything other than exactly one entry
        // closes the dialog through OnCancelClick instead of showing details.
        if (clanData.Count == 1)
        {
          IDictionary clanInfo = (IDictionary) clanData[(object) PlayerData.preferences.clanId.ToString()];
          this.clanName.text = (string) clanInfo[(object) "name"];
          this.clanFlagComponent.flagData = new ClanFlagData((IDictionary) clanInfo[(object) "flag"]);
          this.leagueComponent.clanLeague = (int) (double) clanInfo[(object) "league"];
          this.leagueComponent.clanRank = (int) (double) clanInfo[(object) "rank"];
          this.SetContentState(ClanChangeDialogLayer.clanIdChangeCause);
        }
        else
          this.OnCancelClick();
      }));
    }
    else
      this.SetContentState(ClanChangeDialogLayer.clanIdChangeCause);
    // The content opens at once, with the progress bar showing while the request is pending.
    this.dialog.ShowContent((Action) null);
    this.OnResize();
  }

  private void SetContentState(int clanIdChangeCause)
  {
    this.processBar.gameObject.SetActive(false);
    // Causes 1, 3 and 4 show only text: the right block is reset to zero size and position, and
    // each cause picks its own localized message.
    if (clanIdChangeCause == 1 || clanIdChangeCause == 3 || clanIdChangeCause == 4)
    {
      this.descriptionText.gameObject.SetActive(true);
      this.rightBlock.sizeDelta = Vector2.zero;
      this.rightBlock.anchoredPosition = (Vector2) Vector3.zero;
      if (clanIdChangeCause == 1)
        this.descriptionText.text = Localizations.GetString(LocalizationEnum.clan_replace_change_cause_1);
      else if (clanIdChangeCause == 3)
        this.descriptionText.text = Localizations.GetString(LocalizationEnum.clan_replace_change_cause_2);
      else
        this.descriptionText.text = Localizations.GetString(LocalizationEnum.clan_replace_change_cause_3);
    }
    else
    {
      // Codes outside 1 to 4 leave every element hidden, since HideAll ran in OnShow and the
      // progress bar was just turned off.
      if (clanIdChangeCause != 2)
        return;
      // For cause 2 the right block shrinks by 490 units and moves right by 165, making room for
      // the flag and league beside it.
      this.rightBlock.sizeDelta = new Vector2(-490f, 0.0f);
      this.rightBlock.anchoredPosition = new Vector2(165f, 0.0f);
      this.clanProfileButton.SetActive(true);
      this.descriptionText.gameObject.SetActive(true);
      this.descriptionText.text = Localizations.GetString(LocalizationEnum.clan_replace_current_description);
      this.clanName.gameObject.SetActive(true);
      this.clanFlagComponent.gameObject.SetActive(true);
      // Flag data, league and rank were set in the server callback, so images redraw only after
      // they are assigned.
      this.clanFlagComponent.UpdateImages();
      this.leagueComponent.gameObject.SetActive(true);
      this.leagueComponent.UpdateImages();
    }
  }

  public override bool OnBackActionApply()
  {
    this.OnCancelClick();
    return true;
  }

  public void OnCancelClick()
  {
    PlayerData.preferences.guides.SetGuideState("clan_id_change_cause", 0);
    this.dialog.HideContent((Action) (() => this.Hide()));
  }

  public void OnClanProfileClick()
  {
    PlayerData.preferences.guides.SetGuideState("clan_id_change_cause", 0);
    this.dialog.HideContent((Action) (() =>
    {
      this.Hide();
      ClanMenu.ShowClan(PlayerData.preferences.clanId, ClanMenu.MenuType.MainProfile, false);
    }));
  }

  protected override void OnResize()
  {
    // Each element gets a font size between the two given values, chosen by DynamicFont from the
    // screen aspect.
    this.clanName.fontSize = DynamicFont.GetFontSizeByAspect(65f, 75f);
    this.descriptionText.fontSize = DynamicFont.GetFontSizeByAspect(45f, 55f);
    this.textOnButton.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
  }
}
