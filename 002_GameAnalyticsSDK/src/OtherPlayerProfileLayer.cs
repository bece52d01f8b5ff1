/*
 * Shows another player's profile from a PlayerAdvance: flag, leaderboard score, unlocked
 * achievements, friend, block, message and fight buttons, and online status. OnShow hides every
 * player-dependent widget. The static ShowAdvance then stores the advance on the instance set in
 * Init, fills those widgets and reveals them. The button handlers open dialogs or menus for the
 * stored player and refresh their own buttons from the dialog callbacks. While an advance is set,
 * Update rechecks the invite state and asks the server for online status again every 10 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherPlayerProfileLayer : BaseLayer
{
	/// <summary>
	/// Set in Init; ShowAdvance and OnFightButtonClick reach the layer through it, so Init must
	/// have run first.
	/// </summary>
	public static OtherPlayerProfileLayer instance;

    /// <summary>
    /// Null until ShowAdvance is given a player; Update and the detail-click handlers do nothing
    /// while it is null.
    /// </summary>
    PlayerAdvance advance;

	public ProfileFlagComponent flagComponent;
	public Text leaderboardScoreCount;

	public RectTransform achievements_panel;
	public ScrollRect achievements_scroll;
	public AchievementComponent[] achievements;

    public GameObject addFriendButton;
	public GameObject deleteFriendButton;
    public GameObject blockUserButton;
    public GameObject unblockUserButton;
    public GameObject writeMessageButton;
	public GameObject fightButton;

    public RawImageUV[] resizedRawImages = null;

    public Text inviteStatusLabel;

    public GameObject onlineStatusObject;
    public ImageLoader onlineIcon;
    public Text onlineStatusText;
    /// <summary>
    /// Seconds since the last online-status request; GetOnlineStatus resets it and Update compares
    /// it with 10.
    /// </summary>
    float timeFromLastUpdateOnline;

    protected override void Init()
    {
        instance = this;

        // One component is created per entry in the global achievement list, so the slots are
        // built once and reused for every player shown.
        int achievs_count = Achievements.achievement_list.Length;
        achievements = new AchievementComponent[achievs_count];
        for (int i = 0; i < achievs_count; ++i)
        {	achievements[i] = AchievementComponent.Create(achievements_panel);
	        achievements[i].SetOffstarsBackColor(new Color32(100, 145, 35, 255));
	        // Lays the slots out in a three-column grid, with rows 70 units apart and columns
	        // anchored at 0.25, 0.5 and 0.75 of the width; slot 4 goes to row 1 (y = -140) and
	        // column 1 (anchor x = 0.5).
	        achievements[i].rtransform.anchoredPosition = new Vector2(0, -70 - (i/3) * 70);
	        Vector2 anchor = new Vector2(0.25f * (i%3 + 1), 1);
	        achievements[i].rtransform.anchorMin = anchor;
	        achievements[i].rtransform.anchorMax = anchor;
	        achievements[i].rtransform.localScale = Vector3.one * 0.25f;
        }
    }




	protected override void OnShow()
	{
		// Everything tied to a specific player starts hidden so nothing from the previously shown
		// player stays visible before ShowAdvance runs.
		leaderboardScoreCount.gameObject.SetActive(false);
		achievements_panel.gameObject.SetActive(false);

	    deleteFriendButton.SetActive(false);
	    addFriendButton.SetActive(false);

	    unblockUserButton.SetActive(false);
	    blockUserButton.SetActive(false);

	    writeMessageButton.SetActive(false);
	    fightButton.SetActive(false);

        onlineStatusObject.SetActive(false);
        inviteStatusLabel.gameObject.SetActive(false);

		OnResize();
	}


    protected override void OnResize()
    {
        // The array may be null or contain null entries; both are skipped.
        if (resizedRawImages != null)
        {
            for (int i = 0; i < resizedRawImages.Length; ++i)
            {
                if (resizedRawImages[i] != null)
                    resizedRawImages[i].GetImageSize();
            }
        }
    }



    public static void ShowAdvance(PlayerAdvance advance, bool isNeedShowOnlyModel)
    {
        instance.advance = advance;
		// The model layer gets the advance even when it is null; the block below only runs for a
		// real player.
		PlayerModelLayer.ShowAdvance(advance, isNeedShowOnlyModel);

		if (advance != null)
		{
		    instance.flagComponent.SetData(advance);

			instance.leaderboardScoreCount.gameObject.SetActive(true);
			instance.leaderboardScoreCount.text = advance.boardScore.ToString();

			instance.UpdateFriendButtons();
			instance.UpdateBlockUserButtons();
			instance.writeMessageButton.SetActive(true);
			instance.SetFightButtonState();

			instance.onlineStatusObject.SetActive(true);
			// Shows offline first; the server reply from GetOnlineStatus then corrects it.
			instance.SetOnlineStatus(false);
		    instance.GetOnlineStatus();

		    instance.achievements_panel.gameObject.SetActive(true);
			int count = 0;
			// Only achievements with fulfillment above 0 are shown, packed into the first slots in
			// list order.
			for (int i = 0; i < advance.achievement_list.Length; ++i)
				if (advance.achievement_list[i].fulfillment > 0)
				{	instance.achievements[count].SetContent(advance.achievement_list[i]);
					++count;
				}
			// Scrolling is enabled only beyond nine shown achievements, that is, more than three
			// full rows.
			instance.achievements_scroll.enabled = (count > 9);
			// Leftover slots are cleared with null so achievements from the previous player
			// disappear.
			for (int i = count; i < instance.achievements.Length; ++i)
				instance.achievements[i].SetContent(null);
		}
    }
	public static int SumArray(int[] array)
	{
		// Returns 0 for an empty array.
		int count = 0;
		for (int i = 0; i < array.Length; ++i)
			count += array[i];
		return count;
	}


    public void UpdateFriendButtons()
    {
	    // A server friend gets the delete button. Someone who is a friend only through the social
	    // check gets neither button. Everyone else gets the add button.
	    if (FriendsManager.isServerFriend(advance.server_id))
	    {
		    deleteFriendButton.SetActive(true);
		    addFriendButton.SetActive(false);
	    }
	    else
	    {
		    deleteFriendButton.SetActive(false);
		    if (FriendsManager.isServerFriendWithSocial(advance.server_id))
		    {
			    addFriendButton.SetActive(false);
		    }
		    else
		    {
			    addFriendButton.SetActive(true);
		    }
	    }
    }


    public void UpdateBlockUserButtons()
    {
	    if (ChatManager.IsUserInBlackList(advance.server_id))
	    {
		    unblockUserButton.SetActive(true);
		    blockUserButton.SetActive(false);
	    }
	    else
	    {
		    unblockUserButton.SetActive(false);
		    blockUserButton.SetActive(true);
	    }
    }





    #region Buttons

    public void OnTilesDetailClick()
    {
        if (advance != null)
        {
        }
    }

    public void OnLeaderboardsDetailClick()
    {
        if (advance != null)
        {
            LeaderboardMenu.ShowForPlayer(advance.server_id);
        }
    }

    public void OnAchievementsDetailClick()
    {
        if (advance != null)
        {
            ProfileStatsAchievementsMenu.ShowWithData(advance.achievement_list,true);
        }
    }

    public void OnBattlesDetailClick()
    {
        if (advance != null)
        {
            BattlesDetailMenu.ShowWithAdvance(advance);
        }
    }

    public void OnTournamentBattleDetailClick()
    {
        if (advance != null)
        {
            TournamentBattleDetailMenu.ShowWithAdvance(advance);
        }
    }

    public void OnClanDetailClick()
    {
        if (advance != null)
        {
            // A negative clanId means no clan, so a message is shown instead of the clan menu.
            if (advance.clanId >= 0)
            {
                ClanMenu.ShowClan(advance.clanId, ClanMenu.MenuType.MainProfile, false);
            }
            else
            {
                DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.no_clan), 0.8f);
            }
        }
    }


    public void OnAddToFriendsClick()
    {
        AddFriendDialogLayer.SetButtonsText(Localizations.GetString(LocalizationEnum.send_request), Localizations.GetString(LocalizationEnum.add_friend), Localizations.GetString(LocalizationEnum.button_back));
	    // The dialog is handed two delegates: the first sends the friend request with the dialog's
	    // string callback, and the second re-evaluates the friend buttons.
	    AddFriendDialogLayer.ShowWithParameters(advance.level, advance.avatarData, advance.name,
		    delegate(System.Action<string> finishAction)
		    {
			    FriendsManager.AddNewFriend(advance.server_id, finishAction);
		    },
		    delegate()
		    {
			    UpdateFriendButtons();
		    }
	    );
        AddFriendDialogLayer.SetZPosition(-700f);
    }

	public void OnDeleteFromFriendsClick()
	{
		AddFriendDialogLayer.SetButtonsText(Localizations.GetString(LocalizationEnum.delete), Localizations.GetString(LocalizationEnum.delete_friend), Localizations.GetString(LocalizationEnum.button_back));

		AddFriendDialogLayer.ShowWithParameters(advance.level, advance.avatarData, advance.name,
			delegate(System.Action<string> finishAction)
			{
				FriendsManager.DeleteFriend(advance.server_id, finishAction);
			},
			delegate ()
			{
				UpdateFriendButtons();
			}

		);
        AddFriendDialogLayer.SetZPosition(-700f);
	}


    public void OnBlockUserClick()
    {
		// Confirmation dialog; the confirm delegate blocks the user and refreshes the block
		// buttons, and null is passed for the second button's action.
		DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.block_user) + "\n" + advance.name,
			delegate()
			{
				ChatManager.BlockUser(advance.server_id, true);
                UpdateBlockUserButtons();
            },
			null,
			Localizations.GetString(LocalizationEnum.block_user_button), Localizations.GetString(LocalizationEnum.cancel)
		);
        DialogLayer.SetZPosition(-700f);
    }

    public void OnUnBlockUserClick()
    {
		DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.unblock_user) + "\n" + advance.name,
			delegate()
			{
				ChatManager.BlockUser(advance.server_id, false);
                UpdateBlockUserButtons();
            },
			null,
			Localizations.GetString(LocalizationEnum.block_user_button), Localizations.GetString(LocalizationEnum.cancel)
		);
        DialogLayer.SetZPosition(-700f);
    }


    public void OnSendMessageClick()
    {
        // Registers the player's data with ChatManager before opening the private chat with them.
        ChatManager.AddAbonentAdvanceToJSON(advance);
        ChatPrivateMenu.Show(new ChatManager.SenderData(advance));
    }



    public void OnFightButtonClick()
    {
        // The fight button stays visible only if TrySendInvite returns true; SetFightButtonState
        // is passed so the vault can refresh the button later.
        instance.fightButton.SetActive(InviteVault.TrySendInvite(advance.server_id, SetFightButtonState));
    }

    public void SetFightButtonState()
    {
        // While the last invite to this player is still recent, the button is replaced by the
        // invite's status text; once it is old, the button comes back.
        if (!InviteVault.IsLastInviteOld(advance.server_id))
        {
            fightButton.SetActive(false);
            inviteStatusLabel.text = InviteVault.GetInviteStatus(advance.server_id);
            inviteStatusLabel.gameObject.SetActive(true);
        }
        else
        {
            fightButton.SetActive(true);
            inviteStatusLabel.gameObject.SetActive(false);
        }
    }


    public void SetOnlineStatus(bool isOnline)
    {
	    if (isOnline)
	    {
		    onlineIcon.SetImageColor(new Color32(48, 255, 0, 255));
		    onlineStatusText.text = "online";
	    }
	    else
	    {
		    onlineIcon.SetImageColor(new Color32(255, 0, 0, 255));
		    onlineStatusText.text = "offline";
	    }
     }


    public void GetOnlineStatus()
    {
	    // The timer is reset when the request is sent, not when the reply arrives, so requests go
	    // out every 10 s even if replies are slow.
	    timeFromLastUpdateOnline = 0f;
        ServerOperations.CallUniversallCommand("get_player_online_status",                    //operation name
            new string[] { "player_id" },                           //parameter names
            new string[] { advance.server_id.ToString() },        //parameter values
            delegate (string serverResponse) {                             //function which will handle response from server
                // Any reply other than exactly "online" is shown as offline.
                if (serverResponse == "online")
                {
	                SetOnlineStatus(true);
                }
                else
                {
	                SetOnlineStatus(false);
                }
           }
        );
    }

    #endregion

    void Update()
    {
        if (advance != null)
        {
            // Re-evaluates the fight button only when the vault reports that a check is due and
            // the last invite has become old.
            if (InviteVault.IsNeedCheckStatus(advance.server_id) && InviteVault.IsLastInviteOld(advance.server_id))
            {
                SetFightButtonState();
            }

	        timeFromLastUpdateOnline += Time.deltaTime;
	        // At 10 s or more a new request is sent, and GetOnlineStatus resets the counter to 0.
	        if (timeFromLastUpdateOnline >= 10f)
		        GetOnlineStatus();
        }
    }

}
