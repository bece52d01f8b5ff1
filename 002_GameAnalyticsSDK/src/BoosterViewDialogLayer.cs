/*
 * Shows a dialog about one booster, picked by id, level and slot index, and lets the player
 * request it from the server. ShowDialog stores the three values in static fields before showing
 * the layer, and OnShow copies them into the booster image component and fills the labels and
 * buttons. SetButtons decides between a view-only state and an add state. The add button sends a
 * server command; its callback refreshes the player's boosters and the boosters list, then closes
 * the dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BoosterViewDialogLayer : BaseLayer
{
  public DialogComponent contentScript;
  public BoosterComponent boosterComponent;
  public Text titleLabel;
  public Text descriptionLabel;
  public Text attentionLabel;
  public GameObject cancelButton;
  public GameObject addButton;
  public GameObject nextButton;
  public QuadProcessBar processBar;
  /// <summary>
  /// Static so ShowDialog can set them before the layer instance exists or is shown; OnShow and the
  /// other methods read them from here.
  /// </summary>
  public static int boosterId;
  public static int boosterLevel;
  public static int boosterIndex;
  
  public static void ShowDialog(int id, int level, int index)
  {
    BoosterViewDialogLayer.boosterId = id;
    BoosterViewDialogLayer.boosterLevel = level;
    BoosterViewDialogLayer.boosterIndex = index;
    BaseLayer.Show<BoosterViewDialogLayer>();
  }

  private void Awake()
  {
    this.HandleBackAction();
  }

  protected override void Init()
  {
    // Draw order of this layer among others; ChooseAccountDialogLayer and
    // ClanQuestResultDialogLayer use the same 30.
    this.depth_level = 30;
  }

  protected override void OnShow()
  {
    this.boosterComponent.boosterId = BoosterViewDialogLayer.boosterId;
    this.boosterComponent.boosterLevel = BoosterViewDialogLayer.boosterLevel;
    this.boosterComponent.boosterIndex = BoosterViewDialogLayer.boosterIndex;
    // The three booster fields must be assigned before UpdateImage so it draws the requested
    // booster.
    this.boosterComponent.UpdateImage();
    this.SetText();
    this.SetButtons();
    this.contentScript.ShowContent((Action) null);
  }

  public override bool OnBackActionApply()
  {
    this.CloseDialog();
    return true;
  }

  public void CloseDialog()
  {
    // Hide runs only after the content's hide animation calls back.
    this.contentScript.HideContent((Action) (() => this.Hide()));
  }

  public void SetText()
  {
    this.titleLabel.text = Localizations.GetString(BoostersCatalog.boosters[BoosterViewDialogLayer.boosterId].nameLocalizationKey, 0, true);
    this.descriptionLabel.text = Localizations.GetString(BoostersCatalog.boosters[BoosterViewDialogLayer.boosterId].descriptionLocalizationKey, 0, true);
  }

  public void SetButtons()
  {
    this.processBar.gameObject.SetActive(false);
    // View-only when the player already owns this slot, every booster of that level is taken, or
    // the player level is not above the booster level. Example: level 5 and boosterLevel 5 gives 5
    // <= 5, so only Next shows; level 6 with the slot free and not all taken offers Add.
    if (PlayerData.preferences.IsHaveBooster(BoosterViewDialogLayer.boosterLevel, BoosterViewDialogLayer.boosterIndex) || PlayerData.preferences.IsAllBoostersTaken(BoosterViewDialogLayer.boosterLevel) || PlayerData.preferences.level <= BoosterViewDialogLayer.boosterLevel)
    {
      this.nextButton.SetActive(true);
      this.attentionLabel.gameObject.SetActive(false);
      this.cancelButton.SetActive(false);
      this.addButton.SetActive(false);
    }
    else
    {
      this.nextButton.SetActive(false);
      this.attentionLabel.gameObject.SetActive(true);
      this.cancelButton.SetActive(true);
      this.addButton.SetActive(true);
    }
  }

  public void OnAddBoosterButtonClick()
  {
    // All buttons are hidden while the request is pending, so the player sees only the progress
    // bar and cannot send a second request.
    this.cancelButton.SetActive(false);
    this.addButton.SetActive(false);
    this.nextButton.SetActive(false);
    this.processBar.gameObject.SetActive(true);
    ServerOperations.CallUniversallCommand("try_add_booster", new string[2]{ "booster_level", "boster_index" }, new string[2]{ BoosterViewDialogLayer.boosterLevel.ToString(), BoosterViewDialogLayer.boosterIndex.ToString() }, (ServerResponseDelegate) (responseJson =>
    {
      IDictionary data = (IDictionary) MiniJSON_dortador.jsonDecode(responseJson);
      // The decoded server reply updates the stored boosters before the boosters list re-reads its
      // enabled state.
      PlayerData.preferences.GetBoosters(data);
      BoostersLayer.instance.UpdateEnableStatus();
      this.CloseDialog();
    }));
  }
}
