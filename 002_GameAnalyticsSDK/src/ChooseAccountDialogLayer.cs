/*
 * Lets the player pick which of two linked accounts to keep when the server reports a merge. The
 * static Show fills the right-hand column from the server's account data and the left-hand column
 * from the current PlayerData preferences, and keeps the merge parameters from merge_data on the
 * instance. OnShow opens the content, and only after it has appeared loads the resource icons.
 * Continue and Change each ask for confirmation and then send the same merge_accounts command with
 * "from" and "into" swapped; on reply the player is marked disconnected and auto-login restarts.
 * Cancel and back log the player out instead.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChooseAccountDialogLayer : BaseLayer
{
  public static ChooseAccountDialogLayer instance;
  public DialogComponent dialog;
  public AvatarComponent avatar_1;
  public CrownComponent crown_1;
  public TitleRibbon ribbon_1;
  public AvatarComponent avatar_2;
  public CrownComponent crown_2;
  public TitleRibbon ribbon_2;
  public GameObject btn_continue;
  public GameObject btn_change;
  public Text text_btn_continue;
  public Text text_btn_change;
  public ImageLoader crystals_1;
  public ImageLoader crystals_2;
  public ImageLoader gold_1;
  public ImageLoader gold_2;
  public ImageLoader lives_1;
  public ImageLoader lives_2;
  public ImageLoader subscription_1;
  public ImageLoader subscription_2;
  public GameObject subscription_1_obj;
  public GameObject subscription_2_obj;
  public GameObject lives_1_obj;
  public GameObject lives_2_obj;
  public Text gold_count_1;
  public Text gold_count_2;
  public Text crystals_count_1;
  public Text crystals_count_2;
  public Text lives_count_1;
  public Text lives_count_2;
  public Text subscription_count_1;
  public Text subscription_count_2;
  public Text name_1;
  public Text name_2;
  public ImageLoader fb_icon_1;
  public ImageLoader gp_icon_1;
  public ImageLoader fb_icon_2;
  public ImageLoader gp_icon_2;
  /// <summary>
  /// Merge parameters copied from merge_data in Show and sent back unchanged with merge_accounts.
  /// </summary>
  private string merge_by;
  private string player_id;
  private string other_id;
  private string merge_id;
  
  protected override void Init()
  {
    this.depth_level = 30;
  }

  public static void Show(IDictionary account_data, IDictionary merge_data)
  {
    // Show returns the layer instance, which is kept in the static field and filled in directly
    // below.
    ChooseAccountDialogLayer.instance = BaseLayer.Show<ChooseAccountDialogLayer>();
    ChooseAccountDialogLayer.instance.name_2.text = (string) account_data[(object) "name"];
    // Numbers from the decoded account data are cast via double, the type they arrive in, before
    // narrowing to int.
    int TitleId = (int) (double) account_data[(object) "title_id"];
    ChooseAccountDialogLayer.instance.avatar_2.titleId = TitleId;
    ChooseAccountDialogLayer.instance.crown_2.titleId = TitleId;
    ChooseAccountDialogLayer.instance.ribbon_2.titleId = TitleId;
    ChooseAccountDialogLayer.instance.avatar_2.avatarData = new AvatarData((IDictionary) account_data[(object) "avatar_data"]);
    ChooseAccountDialogLayer.instance.gold_count_2.text = ((double) account_data[(object) "gold_count"]).ToString();
    ChooseAccountDialogLayer.instance.crystals_count_2.text = ((double) account_data[(object) "crystal_count"]).ToString();
    // A positive health_subscription shows the remaining days and hides the lives block; otherwise
    // lives show as current plus additional lives, for example 3 + 2 gives "5".
    if ((int) (double) account_data[(object) "health_subscription"] > 0)
    {
      ChooseAccountDialogLayer.instance.subscription_2_obj.SetActive(true);
      ChooseAccountDialogLayer.instance.lives_2_obj.SetActive(false);
      ChooseAccountDialogLayer.instance.subscription_count_2.text = ((int) (double) account_data[(object) "days_to_end_health"]).ToString();
    }
    else
    {
      ChooseAccountDialogLayer.instance.subscription_2_obj.SetActive(false);
      ChooseAccountDialogLayer.instance.lives_2_obj.SetActive(true);
      IDictionary live_data = account_data[(object) "live_data"] as IDictionary;
      ChooseAccountDialogLayer.instance.lives_count_2.text = ((double) live_data[(object) "current_lives"] + (double) live_data[(object) "additional_lives"]).ToString();
    }
    ChooseAccountDialogLayer.instance.name_1.text = PlayerData.preferences.playerName;
    // The left column uses the player's level as its title id, while the right column uses
    // title_id from the server data.
    ChooseAccountDialogLayer.instance.avatar_1.titleId = PlayerData.preferences.level;
    ChooseAccountDialogLayer.instance.crown_1.titleId = PlayerData.preferences.level;
    ChooseAccountDialogLayer.instance.ribbon_1.titleId = PlayerData.preferences.level;
    ChooseAccountDialogLayer.instance.avatar_1.avatarData = PlayerData.preferences.avatarData;
    ChooseAccountDialogLayer.instance.gold_count_1.text = PlayerData.preferences.goldCount.ToString();
    ChooseAccountDialogLayer.instance.crystals_count_1.text = PlayerData.preferences.crystallsCount.ToString();
    if (PlayerData.preferences.healthSubscription > 0)
    {
      ChooseAccountDialogLayer.instance.subscription_1_obj.SetActive(true);
      ChooseAccountDialogLayer.instance.subscription_count_1.text = PlayerData.preferences.daysToEndHealth.ToString();
      ChooseAccountDialogLayer.instance.lives_1_obj.SetActive(false);
    }
    else
    {
      ChooseAccountDialogLayer.instance.subscription_1_obj.SetActive(false);
      ChooseAccountDialogLayer.instance.lives_1_obj.SetActive(true);
      ChooseAccountDialogLayer.instance.lives_count_1.text = PlayerData.preferences.LivesCount.ToString();
    }
    // Title ids and avatar data are all set above before any component redraws its images.
    ChooseAccountDialogLayer.instance.avatar_1.UpdateImages();
    ChooseAccountDialogLayer.instance.avatar_2.UpdateImages();
    ChooseAccountDialogLayer.instance.crown_1.UpdateImages();
    ChooseAccountDialogLayer.instance.crown_2.UpdateImages();
    ChooseAccountDialogLayer.instance.ribbon_1.UpdateImages();
    ChooseAccountDialogLayer.instance.ribbon_2.UpdateImages();
    ChooseAccountDialogLayer.instance.merge_by = merge_data[(object) "by"] as string;
    ChooseAccountDialogLayer.instance.player_id = merge_data[(object) "id"] as string;
    ChooseAccountDialogLayer.instance.other_id = merge_data[(object) "another_id"] as string;
    ChooseAccountDialogLayer.instance.merge_id = merge_data[(object) "merge"] as string;
    // All four login icons start hidden so only those named by account_1 or account_2 as "fb" or
    // "gp" appear; any other value leaves both hidden.
    ChooseAccountDialogLayer.instance.gp_icon_1.gameObject.SetActive(false);
    ChooseAccountDialogLayer.instance.fb_icon_1.gameObject.SetActive(false);
    ChooseAccountDialogLayer.instance.gp_icon_2.gameObject.SetActive(false);
    ChooseAccountDialogLayer.instance.fb_icon_2.gameObject.SetActive(false);
    if (merge_data.Contains((object) "account_1"))
    {
      if (merge_data[(object) "account_1"] as string == "fb")
      {
        ChooseAccountDialogLayer.instance.fb_icon_1.gameObject.SetActive(true);
        ChooseAccountDialogLayer.instance.fb_icon_1.ShowImage((ImageLoader.OnFinishShowing) null);
      }
      if (merge_data[(object) "account_1"] as string == "gp")
      {
        ChooseAccountDialogLayer.instance.gp_icon_1.gameObject.SetActive(true);
        ChooseAccountDialogLayer.instance.gp_icon_1.ShowImage((ImageLoader.OnFinishShowing) null);
      }
    }
    // With no account_2 entry the right column keeps no login icon.
    if (!merge_data.Contains((object) "account_2"))
      return;
    if (merge_data[(object) "account_2"] as string == "fb")
    {
      ChooseAccountDialogLayer.instance.fb_icon_2.gameObject.SetActive(true);
      ChooseAccountDialogLayer.instance.fb_icon_2.ShowImage((ImageLoader.OnFinishShowing) null);
    }
    if (!(merge_data[(object) "account_2"] as string == "gp"))
      return;
    ChooseAccountDialogLayer.instance.gp_icon_2.gameObject.SetActive(true);
    ChooseAccountDialogLayer.instance.gp_icon_2.ShowImage((ImageLoader.OnFinishShowing) null);
  }

  protected override void OnShow()
  {
    this.HandleBackAction();
    // Content height is set before ShowContent opens the panel.
    this.dialog.contentHeight = 900f;
    // The gold, crystal, lives and subscription icons load only in the callback, once the content
    // is shown; their finish callbacks do nothing.
    this.dialog.ShowContent((Action) (() =>
    {
      this.crystals_1.ShowImage((ImageLoader.OnFinishShowing) (() => { }));
      this.crystals_2.ShowImage((ImageLoader.OnFinishShowing) (() => { }));
      this.gold_1.ShowImage((ImageLoader.OnFinishShowing) (() => { }));
      this.gold_2.ShowImage((ImageLoader.OnFinishShowing) (() => { }));
      this.lives_1.ShowImage((ImageLoader.OnFinishShowing) (() => { }));
      this.lives_2.ShowImage((ImageLoader.OnFinishShowing) (() => { }));
      this.subscription_1.ShowImage((ImageLoader.OnFinishShowing) (() => { }));
      this.subscription_2.ShowImage((ImageLoader.OnFinishShowing) (() => { }));
    }));
  }

  /// <summary>
  /// Keeps the current account: the other account is merged from other_id into player_id, and the
  /// confirmation text puts the current name first.
  /// </summary>
  public void OnButtonContinue()
  {
    // This layer is hidden before the confirmation dialog opens; declining re-shows it through
    // BaseLayer.Show, which does not rerun the static Show that fills its fields.
    this.Hide();
    string message = Localizations.GetString(LocalizationEnum.merge_confirm).Replace("#NAME1", this.name_1.text).Replace("#NAME2", this.name_2.text);
    DialogLayer.ShowWithText2Buttons(message, (Action) (() =>
    {
      BaseLayer.Show<WaitAsyncOperationLayer>();
      ServerOperations.CallUniversallCommand("merge_accounts", new string[4]{ "merge_by", "from", "into", "merge_id" }, new string[4]{ this.merge_by, this.other_id, this.player_id, this.merge_id }, (ServerResponseDelegate) (serverResponce =>
      {
        WaitAsyncOperationLayer.HideIfExist();
        // After the merge reply the connection flag is cleared and auto-login restarts so the
        // player signs in to the merged account.
        LoginManager.isConnectedToServer = false;
        LoginManager.StartAutoLogin();
      }));
    }), (Action) (() => BaseLayer.Show<ChooseAccountDialogLayer>()));
  }

  /// <summary>
  /// Keeps the other account: same command as OnButtonContinue with player_id as "from" and
  /// other_id as "into", and the names in the confirmation text swapped.
  /// </summary>
  public void OnButtonChange()
  {
    this.Hide();
    string message = Localizations.GetString(LocalizationEnum.merge_confirm).Replace("#NAME1", this.name_2.text).Replace("#NAME2", this.name_1.text);
    DialogLayer.ShowWithText2Buttons(message, (Action) (() =>
    {
      BaseLayer.Show<WaitAsyncOperationLayer>();
      ServerOperations.CallUniversallCommand("merge_accounts", new string[4]{ "merge_by", "from", "into", "merge_id" }, new string[4]{ this.merge_by, this.player_id, this.other_id, this.merge_id }, (ServerResponseDelegate) (serverResponce =>
      {
        WaitAsyncOperationLayer.HideIfExist();
        LoginManager.isConnectedToServer = false;
        LoginManager.StartAutoLogin();
      }));
    }), (Action) (() => BaseLayer.Show<ChooseAccountDialogLayer>()));
  }

  public void Cancel()
  {
    this.Hide();
    // Leaving without choosing logs out of the login type that was used to sign in.
    LoginManager.Logout(GamePreferences.gamePreferences.loginTypeUsed);
  }

  public override bool OnBackActionApply()
  {
    this.Cancel();
    return true;
  }
}
