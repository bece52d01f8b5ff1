/*
 * Renders one row of the friends list from a FriendData: the name, social network badges or an
 * avatar, battle stats and online state, an action button chosen by the friend's row mode, and a
 * status line. SetContent redraws only when a different friend object is assigned. UpdateContent
 * can be called directly to refresh the same friend, and it clears is_dirty on both of its paths.
 * The row mode worked out during UpdateContent is stored, so OnButtonAction later performs the
 * action that matches what the row shows. A null friend empties the name and hides the row's
 * content.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FriendScrollElement : ScrollElement
{
	public Text text_name;

	public GameObject object_face_social;
	public Image img_face_fb_icon;
	public Image img_face_ok_icon;
	public Image img_face_vk_icon;
	public Image img_face_gp_icon;
    public Image img_face_ms_icon;
	public Image img_face_gc_icon;
	public RawImage img_social_photo;

	public AvatarComponent img_face_avatar;

	public Image img_border;
    public RawImageCrop image_back_crop;

	public Text text_stat_battles;
	public Text text_stat_wins;
	public Text text_stat_status;
	public Text text_button_action_status;

	public Button button_profile;
	public Text text_button_profile;
	public Button button_action;
	public WhiteButton button_act_script;
	public Text text_button_action;
	public Image img_button_action_friend;
	public Image img_button_action_fight;
    public GameObject object_online;
    public ImageLoader img_online_fill;
    public Text text_online;

	/// <summary>
	/// Saved by the last UpdateContent. OnButtonAction switches on this value, so a click acts on
	/// the mode shown, not on a freshly computed one.
	/// </summary>
	private FriendData.RowMode current_action;
	public FriendData friend;
	/// <summary>
	/// This class only clears this flag, at the end of UpdateContent on both the null and non-null
	/// paths.
	/// </summary>
	public bool is_dirty;
    /// <summary>
    /// A Button added at runtime to the social badge object for opening an Xbox profile. It is kept
    /// here so it is added once and can be destroyed when Xbox no longer applies.
    /// </summary>
    private Button ms_profile_button;


    new public static FriendScrollElement Create()
    {
        // Because of "as", the result is null if the created object is not a FriendScrollElement.
        FriendScrollElement es = ScrollElement.Create("FriendScrollElement") as FriendScrollElement;
        return es;
    }

	public void SetContent(FriendData _friend = null)
	{
		// This is a reference comparison: passing the same friend object again does nothing, so
		// call UpdateContent to show changed data for it.
		if(friend != _friend)
		{
			friend = _friend;
			UpdateContent();
		}
	}

	public void UpdateContent()
	{
		if(friend == null)
		{
			text_name.text = string.Empty;
			object_face_social.gameObject.SetActive(false);
			img_face_avatar.gameObject.SetActive(false);
			text_stat_battles.gameObject.SetActive(false);
			text_stat_wins.gameObject.SetActive(false);
			text_stat_status.gameObject.SetActive(false);
			button_profile.gameObject.SetActive(false);
            object_online.SetActive(false);
            button_action.gameObject.SetActive(false);
			text_button_action_status.gameObject.SetActive(false);
			img_button_action_friend.gameObject.SetActive(false);
			img_button_action_fight.gameObject.SetActive(false);

			is_dirty = false;
			return;
		}

		text_name.text = friend.displayName;

		// Friends with any social network show badges and a profile photo in place of the avatar.
		if(friend.isHaveSocial)
		{
			object_face_social.gameObject.SetActive(true);
			img_face_avatar.gameObject.SetActive(false);

			// create socials icon
			int cnt = 0;
            // A badge shows only when the friend has that network and the local player is logged
            // into it. Xbox also needs a live connection.
            bool isFacebook = friend.isHaveFacebook && LoginManager.isFacebookLogined;
            bool isGP = friend.isHaveGP && LoginManager.isGPLogined;
            bool isVK = friend.isHaveVK && LoginManager.isVKLogined;
            bool isOK = friend.isHaveOK && LoginManager.isOKLogined;
            bool isXbox = friend.isHaveXbox && LoginManager.isXboxLogined && XboxLiveComponent.isXboxConnected();
            bool isGameCenter = friend.isHaveGameCenter && LoginManager.isGameCenterLogined;


			img_face_fb_icon.gameObject.SetActive(isFacebook);
			img_face_gp_icon.gameObject.SetActive(isGP);
			img_face_vk_icon.gameObject.SetActive(isVK);
			img_face_ok_icon.gameObject.SetActive(isOK);
			img_face_ms_icon.gameObject.SetActive(isXbox);
			img_face_gc_icon.gameObject.SetActive(isGameCenter);

			// Badges are placed left to right, 35 units apart, in a fixed order: Facebook, GP,
			// Xbox, VK, OK, Game Center. cnt counts the badges placed so far, so with only VK and
			// Game Center shown they sit at 0 and 35.
			if(isFacebook)
			{
				img_face_fb_icon.rectTransform.anchoredPosition = new Vector2(cnt * 35.0f, 0.0f);
				++cnt;
			}

			if(isGP)
			{
				img_face_gp_icon.rectTransform.anchoredPosition = new Vector2(cnt * 35.0f, 0.0f);
				++cnt;
			}
            
            if (isXbox)
            {
                img_face_ms_icon.rectTransform.anchoredPosition = new Vector2(cnt * 35.0f, 0.0f);
                ++cnt;

                // The button is created once, and only when the friend has an "ms" social id. The
                // listener reads the friend field when clicked, so it uses whichever friend the
                // row shows at that moment.
                if(ms_profile_button == null && friend.socialIds.ContainsKey("ms"))
                {
                    ms_profile_button = object_face_social.AddComponent<Button>();
                    ms_profile_button.onClick.AddListener(() =>
                    {
                        XboxLiveComponent.ShowXboxProfile(friend.socialIds["ms"], (bool res) => {});
                    });
                }
            }
            else if (ms_profile_button != null)
            {
                // Destroying the component stops the badge area from opening an Xbox profile once
                // the Xbox badge no longer applies.
                UnityEngine.Object.Destroy(ms_profile_button);
                ms_profile_button = null;
            }
            
			if(isVK)
			{
				img_face_vk_icon.rectTransform.anchoredPosition = new Vector2(cnt * 35.0f, 0.0f);
				++cnt;
			}

			if(isOK)
			{
				img_face_ok_icon.rectTransform.anchoredPosition = new Vector2(cnt * 35.0f, 0.0f);
				++cnt;
			}

			if(isGameCenter)
			{
				img_face_gc_icon.rectTransform.anchoredPosition = new Vector2(cnt * 35.0f, 0.0f);
				++cnt;
			}

			{
				// The photo loads asynchronously. With no actual social, the default avatar
				// texture is shown at once.
				SocialData social = friend.GetActualSocial();
                if (social != null)
                {
                    social.GetPhotoTexture(delegate(Texture2D texture)
                       {
                           // The row may be reassigned before the photo arrives, so the texture is
                           // applied only if the current friend's actual social still has the
                           // requested social id.
                           var act_social = friend != null ? friend.GetActualSocial() : null;
                           if (act_social != null && social.socialId == act_social.socialId)
                               img_social_photo.texture = texture;
                       });
                }
                else
                    img_social_photo.texture = AvatarsCache.defaultMaterial.mainTexture;
			}
		}
		else
		{
			object_face_social.gameObject.SetActive(false);
			img_face_avatar.gameObject.SetActive(true);

			// The avatar is rebuilt only when its data or the level-based title differs, which
			// avoids redrawing on every refresh.
			if(!img_face_avatar.avatarData.IsEqual(friend.avatarData) || img_face_avatar.titleId != friend.level)
			{
				img_face_avatar.avatarData = friend.avatarData;
				img_face_avatar.titleId = friend.level;
				img_face_avatar.UpdateImages();
			}
		}

        bool isShowProfileButton = false;
        
		// Stats, status and the online indicator are hidden first. Server accounts then get
		// battles, wins, online state and a profile button, while other friends get only the
		// status text.
		text_stat_battles.gameObject.SetActive(false);
		text_stat_wins.gameObject.SetActive(false);
		text_stat_status.gameObject.SetActive(false);
        object_online.SetActive(false);
		if(friend.isHaveServerAccount)
		{
            isShowProfileButton = true;
			text_stat_battles.gameObject.SetActive(true);
			text_stat_wins.gameObject.SetActive(true);
            object_online.SetActive(true);
			// Battles is wins plus defeats, so 7 wins and 3 defeats show 10 battles and 7 wins.
			text_stat_battles.text = "" + (friend.defeatCount + friend.winCount);
			text_stat_wins.text = "" + friend.winCount;

            // Every status other than Offline counts as online and is drawn green, while Offline
            // is drawn red.
            if (friend.gameStatus == FriendsManager.FriendStatus.Offline)
            {
                img_online_fill.SetImageColor(new Color32(255, 0, 0, 255));
                text_online.text = "offline";
            }
            else
            {
                img_online_fill.SetImageColor(new Color32(48, 255, 0, 255));
                text_online.text = "online";
            }
		}
		else
		{
			text_stat_status.gameObject.SetActive(true);
		}

		// SetActive is called only when the visibility actually changes.
		if(button_profile.gameObject.activeSelf != isShowProfileButton)
			button_profile.gameObject.SetActive(isShowProfileButton);

		bool isShowActionButton = false;
		// Both action icons are reset before the switch, and each listed case turns one on. Row
		// modes not listed leave the action button hidden.
		img_button_action_friend.gameObject.SetActive(false);
		img_button_action_fight.gameObject.SetActive(false);

		current_action = friend.GetRowMode();
		switch(current_action)
		{
		case FriendData.RowMode.SocialInvite:
			isShowActionButton = true;
			img_button_action_friend.gameObject.SetActive(true);
            text_button_action.text = Localizations.GetString(LocalizationEnum.T757).ToLower();
			button_act_script.SetColoredType(WhiteButton.ButtonTypes.Blue);
			break;

		case FriendData.RowMode.GameInvite:
			isShowActionButton = true;
			img_button_action_fight.gameObject.SetActive(true);
            text_button_action.text = Localizations.GetString(LocalizationEnum.T213).ToLower();
			button_act_script.SetColoredType(WhiteButton.ButtonTypes.Green);
			break;

		case FriendData.RowMode.NotificationConfirm:
			isShowActionButton = true;
			img_button_action_fight.gameObject.SetActive(true);
			text_button_action.text = Localizations.GetString(LocalizationEnum.T748).ToLower();
			button_act_script.SetColoredType(WhiteButton.ButtonTypes.Green);
			break;

		case FriendData.RowMode.NewGameFriendRequest:
			isShowActionButton = true;
			img_button_action_friend.gameObject.SetActive(true);
			text_button_action.text = Localizations.GetString(LocalizationEnum.T611).ToLower();
			button_act_script.SetColoredType(WhiteButton.ButtonTypes.Blue);
			break;
		}

		// The action button is toggled only when its visibility changes, and the status text is
		// hidden when the button appears. The status text shows whenever the button is hidden.
		if(button_action.gameObject.activeSelf != isShowActionButton)
		{
			button_action.gameObject.SetActive(isShowActionButton);
			if(isShowActionButton)
				text_button_action_status.gameObject.SetActive(false);
		}
		if(!isShowActionButton)
			text_button_action_status.gameObject.SetActive(true);

		string stat = string.Empty;
		string sub_content = string.Empty;

		// The status line depends on the notification state, and states not handled here leave it
		// empty. With nothing received and no invite delay, friends without a server account get a
		// network-specific text (checked in Facebook, OK, VK, GP order) when isFirstSend is false,
		// or a single text when it is true. Unanswered friends without social get the request
		// text, and everyone else gets a default. During the invite delay, the text follows the
		// type of invite sent.
		if(friend.notificationState == FriendData.NotificationStatus.NotReceived)
		{
			if(!friend.isInviteSendingDelay)
			{
				if(!friend.isHaveServerAccount)
				{
					if(!friend.isFirstSend)
					{
						if(friend.isHaveFacebook)
                            stat = Localizations.GetString(LocalizationEnum.T749);
						else if(friend.isHaveOK)
                            stat = Localizations.GetString(LocalizationEnum.T752);
						else if(friend.isHaveVK)
                            stat = Localizations.GetString(LocalizationEnum.T753);
						else if(friend.isHaveGP)
                            stat = Localizations.GetString(LocalizationEnum.T751);
					}
					else
                        stat = Localizations.GetString(LocalizationEnum.T750);

					// This turns the friend icon on whichever icon the row-mode switch chose.
					img_button_action_friend.gameObject.SetActive(true);
				}
				else if(friend.linkType == FriendsManager.FriendLinkType.NotAnswered && !friend.isHaveSocial)
					stat = Localizations.GetString(LocalizationEnum.T611);
				else
                    stat = Localizations.GetString(LocalizationEnum.T740);
			}
			else
			{
				// Xbox invites share the GP invite text, and unlisted invite types get a generic
				// text.
				if(friend.sendedInviteType == FriendData.InviteType.InviteOverServerBusy)
                    stat = Localizations.GetString(LocalizationEnum.T215);
				else if(friend.sendedInviteType == FriendData.InviteType.InviteOverServerButBusy)
                    stat = Localizations.GetString(LocalizationEnum.T742);
				else if(friend.sendedInviteType == FriendData.InviteType.InviteOverFacebook)
                    stat = Localizations.GetString(LocalizationEnum.T743);
				else if(friend.sendedInviteType == FriendData.InviteType.InviteOverOk)
                    stat = Localizations.GetString(LocalizationEnum.T745);
				else if(friend.sendedInviteType == FriendData.InviteType.InviteOverVk)
                    stat = Localizations.GetString(LocalizationEnum.T746);
				else if(friend.sendedInviteType == FriendData.InviteType.InviteOverGP)
                    stat = Localizations.GetString(LocalizationEnum.T744);
                else if (friend.sendedInviteType == FriendData.InviteType.InviteOverXbox)
                    stat = Localizations.GetString(LocalizationEnum.T744);
                else
                    stat = Localizations.GetString(LocalizationEnum.T741);
			}
		}
		else if(friend.notificationState == FriendData.NotificationStatus.BattleInvite)
		{
            stat = Localizations.GetString(LocalizationEnum.T1020);
		}
		else if(friend.notificationState == FriendData.NotificationStatus.AnotherPlayerBusy || friend.notificationState == FriendData.NotificationStatus.AnotherPlayerOffline)
		{
            stat = Localizations.GetString(LocalizationEnum.T747);
			// Offline replaces the busy text set just above.
			if(friend.notificationState == FriendData.NotificationStatus.AnotherPlayerOffline)
                stat = Localizations.GetString(LocalizationEnum.T1027);
		}

		// Escaped "\\n" sequences and real newlines both become spaces, then one pass turns double
		// spaces into single ones, so "a\n b" ends as "a b".
		text_button_action_status.text = stat.Replace("\\n", " ").Replace("\n", " ").Replace("  ", " ");
		is_dirty = false;
	}

	public void OnButtonProfile()
	{
		Debug.Log("OnButtonProfile: " + friend);

		// The profile button is shown only for friends with a server account, so serverId is the
		// id used to open the profile.
		OtherPlayerProfileMenu.ShowOtherPlayerInfo(friend.serverId);
    }

	public void OnButtonAction()
	{
		Debug.Log("OnButtonAction: " + current_action + "   friend: " + friend + " (" + friend.serverId + "), " + friend.displayName);

		switch(current_action)
		{
		case FriendData.RowMode.SocialInvite:
                // A wait overlay covers the social invite, and HideIfExist is passed to
                // ActionInviteInGame alongside the result callback. On success, the invited social
                // id is sent in a "social_invite_success" server command whose response is
                // ignored.
                BaseLayer.Show<WaitAsyncOperationLayer>();

                friend.ActionInviteInGame(WaitAsyncOperationLayer.HideIfExist, 
                    delegate(bool isInviteSuccess, string socialId)
                    {
                        if(isInviteSuccess)
                        {
                            ServerOperations.CallUniversallCommand("social_invite_success", new string[] {
                                "user_social_id",
                            }, new string[] {
                                socialId,
                            }, delegate(string response) {});
                        }
                    });
			break;
		case FriendData.RowMode.GameInvite:
			friend.ActionRequestToBattle();
			break;
		case FriendData.RowMode.NotificationConfirm:
			friend.ActionAcceptBattle();
			break;
		case FriendData.RowMode.NewGameFriendRequest:
			// Friend requests open a dialog whose two callbacks accept or reject the request.
			DialogLayer.ShowForFriendRequestAnswer(friend, ()=>{friend.ActionNewFriendAccept();}, ()=>{friend.ActionNewFriendReject();});
			break;
		}
	}

	public override void Resize()
	{
		// The name gets the largest text, then stats, buttons and status; the online label gets
		// the smallest.
		text_name.fontSize = DynamicFont.GetFontSizeByAspect(38.0f, 42.0f);

		text_stat_battles.fontSize = DynamicFont.GetFontSizeByAspect(34.0f, 38.0f);
		text_stat_wins.fontSize = DynamicFont.GetFontSizeByAspect(34.0f, 38.0f);
		text_button_profile.fontSize = DynamicFont.GetFontSizeByAspect(32.0f, 35.0f);
		text_button_action_status.fontSize = DynamicFont.GetFontSizeByAspect(32.0f, 35.0f);
		text_button_action.fontSize = DynamicFont.GetFontSizeByAspect(32.0f, 35.0f);

		text_stat_status.fontSize = DynamicFont.GetFontSizeByAspect(34.0f, 38.0f);
        text_online.fontSize = DynamicFont.GetFontSizeByAspect(25.0f, 30.0f);
	}
}
