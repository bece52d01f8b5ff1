/*
 * Shows the results of the clan's last quest once: completion percent, the three bonuses and the
 * clan points gained. Show checks that a clan exists and has fresh quest data, shows the layer and
 * stores the action to run after closing. OnShow fills the progress bar and digit counters from
 * the clan data, then clears the fresh-data flag. CloseDialog hides the content and then runs the
 * stored action, if any.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClanQuestResultDialogLayer : BaseLayer
{
  /// <summary>
  /// Set in Init; Show relies on it to store the finish action after BaseLayer.Show returns.
  /// </summary>
  public static ClanQuestResultDialogLayer instance;
  public DialogComponent contentScript;
  public Text titleText;
  public Text[] descriptionTexts;
  public ProgressBar completeProgressBar;
  public GoldDigitsComponent attackBonusDigits;
  public GoldDigitsComponent defenceBonusDigits;
  public GoldDigitsComponent battlesBonusDigits;
  public GoldDigitsComponent clanPointsDigits;
  private Action finish_action;
  
  /// <summary>
  /// Returns false without showing anything when there is no clan or no unseen quest result, so the
  /// caller must then go on by itself; the action is run only if the dialog was shown.
  /// </summary>
  public static bool Show(Action _finish_action_if_dialog_showed)
  {
    if (PlayerData.preferences.clan == null || !PlayerData.preferences.clan.isLastQuestDataExist)
      return false;
    BaseLayer.Show<ClanQuestResultDialogLayer>();
    ClanQuestResultDialogLayer.instance.finish_action = _finish_action_if_dialog_showed;
    return true;
  }

  protected override void Init()
  {
    this.depth_level = 30;
    ClanQuestResultDialogLayer.instance = this;
  }

  protected override void OnShow()
  {
    this.HandleBackAction();
    // The percent is scaled to 0..1 for the bar and shown as text, for example 75 gives 0.75 and
    // "75%".
    this.completeProgressBar.SetProgressValue((float) PlayerData.preferences.clan.lastQuestCompletePercent / 100f, string.Format("{0}%", (object) PlayerData.preferences.clan.lastQuestCompletePercent), 0.0f, 0.0f);
    this.attackBonusDigits.number = PlayerData.preferences.clan.attackBonus;
    // Each counter's number is set before Create builds its digits.
    this.attackBonusDigits.Create();
    this.defenceBonusDigits.number = PlayerData.preferences.clan.defenceBonus;
    this.defenceBonusDigits.Create();
    this.battlesBonusDigits.number = PlayerData.preferences.clan.battlesBonus;
    this.battlesBonusDigits.Create();
    this.clanPointsDigits.number = PlayerData.preferences.clan.lastQuestGainedClanPoints;
    this.clanPointsDigits.Create();
    this.contentScript.ShowContent((Action) null);
    this.OnResize();
    // Cleared after display so the same quest result is not shown again by a later Show.
    PlayerData.preferences.clan.isLastQuestDataExist = false;
  }

  public override bool OnBackActionApply()
  {
    this.CloseDialog();
    return true;
  }

  protected override void OnResize()
  {
    this.titleText.fontSize = DynamicFont.GetFontSizeByAspect(52f, 62f);
    for (int index = 0; index < this.descriptionTexts.Length; ++index)
      this.descriptionTexts[index].fontSize = DynamicFont.GetFontSizeByAspect(36f, 42f);
  }

  public void CloseDialog()
  {
    // Tracked renderers are reset before the hide animation starts.
    this.contentScript.ResetTrackedRenderers();
    this.contentScript.HideContent((Action) (() =>
    {
      this.Hide();
      if (this.finish_action == null)
        return;
      this.finish_action();
    }));
  }
}
