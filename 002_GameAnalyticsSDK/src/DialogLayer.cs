/// <summary>
/// Runs one shared modal dialog whose body is a prefab from the "dialog/" folder, loaded
/// asynchronously and filled in by each static Show method. Each Show method shows the layer,
/// starts loading its content, wires the content's buttons through MakeOkButton, MakeBackButton or
/// MakeNoButton, sets the static action_* delegates those buttons dispatch to, and calls Appear.
/// Appear plays the show animation, then enables buttons and routes the content's back event to
/// PressedContent. Disappear disables everything before the hide animation. When hiding finishes,
/// OnFinishHiding runs action_on_hided, clears every static action and destroys the content, so
/// each Show call must set its own delegates again.
/// </summary>
public class DialogLayer : BaseLayer {
    /// <summary>
    /// Assigned in Init. Most static methods dereference it without a null check, so each Show
    /// method calls Show&lt;DialogLayer&gt;() before touching it.
    /// </summary>
    public static DialogLayer instance = null;

    public DialogComponent content_control;
    public UnityEngine.UI.Image imageFader;

    public UnityEngine.RectTransform contentPanelRect;
    public UnityEngine.RectTransform contentMask;

    /// <summary>
    /// Run by PressedBack, which the close button, the back key and every MakeBackButton button
    /// reach. When it is null, PressedBack just calls Disappear, so a replacement must close the
    /// dialog itself.
    /// </summary>
    public static System.Action action_back;
    /// <summary>
    /// Checked first by PressedContent, the handler of the content's back-pressed event. When it is
    /// null, that event falls back to action_back, and with both null it does nothing.
    /// </summary>
    public static System.Action action_content_back;
    /// <summary>
    /// Run by PressedOk just before its unconditional Disappear, so an OK handler does not need to
    /// close the dialog.
    /// </summary>
    public static System.Action action_ok;
    /// <summary>
    /// When set, this replaces Disappear in PressedNo, so a handler must call Disappear itself, as
    /// the one in ShowForFriendRequestAnswer does.
    /// </summary>
    public static System.Action action_no;

    /// <summary>
    /// action_on_showed runs when the show animation ends. action_on_hided runs when hiding
    /// finishes, just before OnFinishHiding clears all seven delegates.
    /// </summary>
    public static System.Action action_on_showed;
    public static System.Action action_on_hided;
    /// <summary>
    /// Set by SetContentResizing to resize the latest content; OnResize calls it.
    /// </summary>
    public static System.Action action_on_resize;

    /// <summary>
    /// Set by Disappear and cleared by OnShow. While it is true, OnBackActionApply ignores back
    /// presses, so the back action cannot run again during the hide animation.
    /// </summary>
    private bool is_animation_hide = false;

    public bool is_destroy_after_hide = true;

    /// <summary>
    /// Holds every RectTransform attached by SetContent since the last clear. FreezeContent and
    /// OnShowed walk it, and ClearContent destroys and empties it.
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.RectTransform> dialog_content = new System.Collections.Generic.List<UnityEngine.RectTransform>();

    protected override void Init() {
        instance = this;
        depth_level = 30;

        content_control = this.LoadComponent<DialogComponent>();
        // The close button is wired in Init rather than per show, and always routes to
        // PressedBack.
        content_control.button_close.onClick.AddListener(delegate {
            PressedBack();
        });
        HandleBackAction();
    }

    /// <summary>
    /// Attaches a caller-built transform synchronously instead of loading a prefab. Without
    /// actionBack, back runs act_cancel and then Disappear. With actionBack, that delegate replaces
    /// both, so act_cancel is ignored and the caller must close the dialog itself.
    /// </summary>
    public static void ShowWithCustomContent(UnityEngine.RectTransform contentTransform, System.Action act_cancel = null, System.Action actionBack = null) {
        Show<DialogLayer>();
        instance.SetContent(contentTransform);
        if (actionBack == null) {
            action_back = delegate {
                act_cancel?.Invoke();
                Disappear();
            };
        } else {
            action_back = actionBack;
        }
        Appear();
    }

    /// <summary>
    /// Background presses close this dialog. line_spacing defaults to 0.8 and is applied to the
    /// first text.
    /// </summary>
    public static void ShowWithText(string text, float line_spacing = 0.8F) {
        Show<DialogLayer>();
        LoadContent("content_Text", delegate (DialogContent content) {
            instance.SetHideOnPress(true);
            content.texts[0].lineSpacing = line_spacing;
            content.texts[0].text = text;

            SetContentResizing(content);
        });
        action_back = delegate {
            Disappear();
        };
        Appear();
    }

    /// <summary>
    /// is_inverted_buttons swaps the two prefab buttons: false makes buttons[0] OK and buttons[1]
    /// cancel, and true does the reverse. Custom labels follow the role, so okText always lands on
    /// the OK button, and an empty label keeps the prefab's text.
    /// </summary>
    public static void ShowWithText2Buttons(string text, System.Action act_ok, System.Action act_cancel = null, string okText = "", string cancelText = "", bool is_inverted_buttons = false) {
        Show<DialogLayer>();
        LoadContent("content_Text2Buttons", delegate (DialogContent content) {
            content.texts[0].text = text;
            MakeOkButton(content.buttons[is_inverted_buttons ? 1 : 0]);
            MakeBackButton(content.buttons[is_inverted_buttons ? 0 : 1]);
            if (okText.Length>0)
            {
                content.buttons[is_inverted_buttons ? 1 : 0].GetComponentInChildren<UnityEngine.UI.Text>().text = okText;
            }
            if (cancelText.Length > 0)
            {
                content.buttons[is_inverted_buttons ? 0 : 1].GetComponentInChildren<UnityEngine.UI.Text>().text = cancelText;
            }

            SetContentResizing(content);
        });
        // These assignments run in the same call, before any press can happen. The delegates are
        // read at press time, so it does not matter that content loading finishes later.
        action_ok = act_ok;
        action_back = delegate {
            act_cancel?.Invoke();
            Disappear();
        };
        Appear();
    }

    /// <summary>
    /// Follows the same OK and cancel flow as ShowWithText2Buttons, with a typed content filled
    /// from eq_data.
    /// </summary>
    public static void ShowForTradeOperation(EquipmentData eq_data, System.Action act_ok, System.Action act_cancel = null) {
        Show<DialogLayer>();
        LoadContent<DialogUpgradeOperationContent>("content_UpgradeOperation", delegate (DialogUpgradeOperationContent content) {
            content.SetData(eq_data);
            MakeOkButton(content.button_ok);
            MakeBackButton(content.button_cancel);
            SetContentResizing(content);
        });
        action_ok = act_ok;
        action_back = delegate {
            act_cancel?.Invoke();
            Disappear();
        };
        Appear();
    }

    /// <summary>
    /// money_type 0 means gold and 1 means crystals. Any other value shows no image, leaves the red
    /// lack text empty and sends no statistics. The banner is shown before the dialog and is hidden
    /// by both OK and back.
    /// </summary>
    public static void ShowForNotEnoughMoney(int money_type, System.Action act_cancel = null) {
        //banner
        BannerOnNotEnoughMoneyLayer banner = null;
            banner = Show<BannerOnNotEnoughMoneyLayer>();
            // SetAsLastSibling moves the banner to the end of its parent's children, so it is
            // drawn after its siblings.
            banner.transform.SetAsLastSibling();
            BannerOnNotEnoughMoneyLayer.UpdateContent(money_type);
        //end banner

        //dialog
        Show<DialogLayer>();
        LoadContent("content_Image2Text2Buttons", delegate (DialogContent content)
        {
            string image_name = string.Empty;
            string lack_text = string.Empty;
            switch(money_type) {
                case 0:
                    image_name = "gold_3";
                    lack_text = Localizations.GetString(LocalizationEnum.label_dialog_text_no_gold);
                    // These "show" statistics are sent from the load callback, so only once the
                    // content has actually loaded.
                    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowNoGold);
                    break;
                case 1:
                    image_name = "crystals_3";
                    lack_text = Localizations.GetString(LocalizationEnum.label_dialog_text_no_crystals);
                    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowNoCrystals);
                    break;
            }
            if (image_name != string.Empty) {
                content.image_loaders[0].imageName = image_name;
                content.image_loaders[0].ShowImage(delegate () {
                    content.image_loaders[0].SetImageComponentNativeSize();
                });
            }

            content.texts[0].text = lack_text;
            content.texts[0].color = UnityEngine.Color.red;

            content.texts[1].text = Localizations.GetString(LocalizationEnum.label_dialog_text_no_crystals_phrase_1);

            content.texts[2].text = Localizations.GetString(LocalizationEnum.label_dialog_text_no_crystals_phrase_2);
            MakeOkButton(content.buttons[0]);

            content.texts[3].text = Localizations.GetString(LocalizationEnum.label_dialog_text_no_crystals_phrase_3);
            MakeBackButton(content.buttons[1]);

            SetContentResizing(content);
        });

        // OK opens the matching shop section and hides the banner; PressedOk then calls Disappear.
        action_ok = delegate {
            switch (money_type) {
                case 0:
                    ShopSectionMoneyMenu.ShowGoldSection();
                    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ApplyNoGold);
                    break;
                case 1:
                    ShopSectionMoneyMenu.ShowCrystalsSection();
                    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ApplyNoCrystals);
                    break;
            }

            if (banner != null){
            	banner.Hide();
            }
        };

        // Back hides the banner first, then runs act_cancel, records the cancel statistic and
        // closes.
        action_back = delegate {
            if (banner != null){
            	banner.Hide();
            }
            act_cancel?.Invoke();
            switch(money_type) {
                case 0:
                    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.CancelNoGold);
                    break;
                case 1:
                    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.CancelNoCrystals);
                    break;
            }
            Disappear();
        };

        Appear();
    }

    /// <summary>
    /// Here the dialog is shown before the banner, and background presses are disabled. A given
    /// act_ok replaces the default of opening the battles shop section and sending ApplyNoLives.
    /// Either OK path hides the banner first.
    /// </summary>
    public static void ShowForNotEnoughLives(System.Action act_cancel = null, System.Action act_ok = null) {
        Show<DialogLayer>();
        //banner
        BannerOnNotEnoughLivesLayer banner = null;
            banner = Show<BannerOnNotEnoughLivesLayer>();
            banner.transform.SetAsLastSibling();
            BannerOnNotEnoughLivesLayer.UpdateContent();
        //end banner
        instance.SetHideOnPress(false);
        LoadContent("content_LivesZero", delegate (DialogContent content) {
            MakeOkButton(content.buttons[0]);
            MakeBackButton(content.buttons[1]);
            SetContentResizing(content);
        });

        if (act_ok != null){
            action_ok = delegate {
                banner.Hide();
                act_ok();
            };
        } else {
            action_ok = delegate {
                banner.Hide();
                ShopSectionMoneyMenu.ShowBattlesSection();
                ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ApplyNoLives);
            };
        }
        // Back always hides the banner and sends CancelNoLives, whether or not act_cancel is
        // given.
        action_back = delegate {
            banner.Hide();
            if (act_cancel != null){
            	act_cancel();
            }
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.CancelNoLives);
            Disappear();
        };
        Appear();
    }

    public static void ShowForExchangeCrystals2Gold(int crystals_amount, int gold_amount, System.Action act_ok) {
        UnityEngine.Debug.Log("Gold Exchange deprecated");
        return;
    }

    /// <summary>
    /// finish_action becomes action_on_hided, so it runs after the dialog finishes hiding, however
    /// it was closed. Each purchase type maps to one image name used by both loaders. SuperPack,
    /// SuperDeal and any unlisted type leave the name empty, so no images are shown.
    /// </summary>
    public static void ShowForDoublePurchase(PurchaseHelper.GamePurchases purchase_type, string amount_str, System.Action finish_action) {
        action_on_hided = finish_action;

        Show<DialogLayer>();
        LoadContent("content_DoublePurchase", delegate (DialogContent content) {
            string image_name = string.Empty;
            switch(purchase_type) {
                case PurchaseHelper.GamePurchases.LiveRestore:
                    image_name = "battle_10";
                    break;
                case PurchaseHelper.GamePurchases.HalfYearLives:
                    image_name = "days_180";
                    break;
                case PurchaseHelper.GamePurchases.MonthLives:
                    image_name = "days_30";
                    break;
                case PurchaseHelper.GamePurchases.WeekLives:
                    image_name = "days_7";
                    break;
                case PurchaseHelper.GamePurchases.FirstCrystalItem:
                    image_name = "crystals_1";
                    break;
                case PurchaseHelper.GamePurchases.SecondCrystalItem:
                    image_name = "crystals_2";
                    break;
                case PurchaseHelper.GamePurchases.ThirdCrystalItem:
                    image_name = "crystals_3";
                    break;
                case PurchaseHelper.GamePurchases.FourthCrystalItem:
                    image_name = "crystals_4";
                    break;
                case PurchaseHelper.GamePurchases.FirstGoldItem:
                    image_name = "gold_1";
                    break;
                case PurchaseHelper.GamePurchases.SecondGoldItem:
                    image_name = "gold_2";
                    break;
                case PurchaseHelper.GamePurchases.ThirdGoldItem:
                    image_name = "gold_3";
                    break;
                case PurchaseHelper.GamePurchases.FourthGoldItem:
                    image_name = "gold_4";
                    break;
                case PurchaseHelper.GamePurchases.SuperPack:
                case PurchaseHelper.GamePurchases.SuperDeal:
                    break;
            }
            if (image_name != string.Empty) {
                content.image_loaders[0].imageName = image_name;
                content.image_loaders[0].ShowImage(delegate () {
                    content.image_loaders[0].SetImageComponentNativeSize();
                });
                content.image_loaders[1].imageName = image_name;
                content.image_loaders[1].ShowImage(delegate () {
                    content.image_loaders[1].SetImageComponentNativeSize();
                });
            }

            content.texts[0].text = Localizations.GetString(LocalizationEnum.label_dialog_text_double_phrase_1);
            // The same amount string fills both amount texts.
            content.texts[1].text = amount_str;
            content.texts[2].text = amount_str;
            SetContentResizing(content);
        });
        action_back = delegate {
            Disappear();
        };
        Appear();
    }

    public static void ShowForAchievementPublish(AchievementEntity achievement) {
        // With the ByOK login type, the post goes straight to PostDialog.PostOkMediaTopic and no
        // dialog opens. received_awards - 1 selects the newest award: with 3 awards received,
        // index 2 picks both the id and the title.
        if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByOK){
            PostDialog.PostOkMediaTopic(achievement.shape.fb_ogid[achievement.received_awards - 1], achievement.CurrentCompleteTitle(achievement.received_awards - 1));
        } else {
            Show<DialogLayer>();
            instance.SetHideOnPress(false);
            LoadContent<DialogAchievementPublishContent>("content_AchievementPublish", delegate (DialogAchievementPublishContent content) {
                instance.content_control.SetDialogAlpha(1);
                content.SetAchievement(achievement);
                // In Lansato mode the post button is hidden and a background press closes the
                // dialog instead.
                if (LansatoLogic.IsLansatoMode()) {
                    content.button.gameObject.SetActive(false);
                    instance.SetHideOnPress(true);
                } else {
                    MakeOkButton(content.button);
                }
                SetContentResizing(content);
            });
            // OK posts the award, and PressedOk then closes the dialog.
            action_ok = delegate {
                PostDialog.MakePost(achievement.shape.fb_ogid[achievement.received_awards - 1], achievement.CurrentCompleteTitle(achievement.received_awards - 1));
            };
            action_back = delegate {
                Disappear();
            };
            Appear();
        }
    }

    public static void ShowForMonsterWinPublish(MapCatalog.MapPoint point, MapCatalog.FbPost post, System.Action finish_action) {
        // finish_action goes to PostDialog.action_published on both paths. The caption is computed
        // once, so the direct post and the dialog's post use the same text.
        PostDialog.action_published = finish_action;
        string caption = post.LocalizedDescription();
        if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByOK){
            PostDialog.PostOkMediaTopic(post.ogId, caption);
        } else {
            Show<DialogLayer>();
            instance.SetHideOnPress(false);
            LoadContent<DialogMonsterWinPublishContent>("content_MonsterWinPublish", delegate (DialogMonsterWinPublishContent content) {
                content.SetMonster(point, post);
                if (LansatoLogic.IsLansatoMode()) {
                    content.button.gameObject.SetActive(false);
                    instance.SetHideOnPress(true);
                } else {
                    MakeOkButton(content.button);
                }
                SetContentResizing(content);
            });
            action_ok = delegate {
                PostDialog.MakePost(post.ogId, caption);
            };
            action_back = delegate {
                // FinishPost is queued only when the dialog is dismissed without posting, and it
                // runs after the hide animation; the OK path goes through MakePost instead.
                action_on_hided = delegate {
                    PostDialog.FinishPost();
                };
                Disappear();
            };
            Appear();
        }
    }

    public static void ShowForTitleGainedPublish(int title_id, System.Action finish_action) {
        PostDialog.action_published = finish_action;
        // The caption passes title_id - 2 to the localization lookup (title 5 passes 3), while the
        // post id is indexed by title_id itself.
        string caption = Localizations.GetString(LocalizationEnum.label_achievement_done_title, title_id - 2);
        if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByOK){
            PostDialog.PostOkMediaTopic(PostDialog.title_ogids[title_id], caption);
        } else {
            Show<DialogLayer>();
            instance.SetHideOnPress(false);
            LoadContent<DialogTitleGainedPublishContent>("content_TitleGainedPublish", delegate (DialogTitleGainedPublishContent content) {
                content.SetTitle(title_id);
                if (LansatoLogic.IsLansatoMode()) {
                    content.button.gameObject.SetActive(false);
                    instance.SetHideOnPress(true);
                } else {
                    MakeOkButton(content.button);
                }
                SetContentResizing(content);
            });
            action_ok = delegate {
                PostDialog.MakePost(PostDialog.title_ogids[title_id], caption);
            };
            action_back = delegate {
                action_on_hided = delegate {
                    PostDialog.FinishPost();
                };
                Disappear();
            };
            Appear();
        }
    }

    /// <summary>
    /// Follows the same flow as ShowForMonsterWinPublish, with knight mission content.
    /// </summary>
    public static void ShowForKnightMissionPublish(MapCatalog.MapPoint point, MapCatalog.FbPost post, System.Action finish_action) {
        PostDialog.action_published = finish_action;
        string caption = post.LocalizedDescription();
        if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByOK){
            PostDialog.PostOkMediaTopic(post.ogId, caption);
        } else {
            Show<DialogLayer>();
            instance.SetHideOnPress(false);
            LoadContent<DialogKnightMissionPublishContent>("content_KnightWinPublish", delegate (DialogKnightMissionPublishContent content) {
                content.SetKnightType(point, post);
                if (LansatoLogic.IsLansatoMode()) {
                    content.button.gameObject.SetActive(false);
                    instance.SetHideOnPress(true);
                } else {
                    MakeOkButton(content.button);
                }
                SetContentResizing(content);
            });
            action_ok = delegate {
                PostDialog.MakePost(post.ogId, caption);
            };
            action_back = delegate {
                action_on_hided = delegate {
                    PostDialog.FinishPost();
                };
                Disappear();
            };
            Appear();
        }
    }

    /// <summary>
    /// Follows the same flow again, with tournament content.
    /// </summary>
    public static void ShowForTournamentWinPublish(MapCatalog.MapPoint point, MapCatalog.FbPost post, System.Action finish_action) {
        PostDialog.action_published = finish_action;
        string caption = post.LocalizedDescription();
        if (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByOK){
            PostDialog.PostOkMediaTopic(post.ogId, caption);
        } else {
            Show<DialogLayer>();
            instance.SetHideOnPress(false);
            LoadContent<DialogTournamentWinPublishContent>("content_TournamentWinPublish", delegate (DialogTournamentWinPublishContent content) {
                content.SetTournamentType(point, post);
                if (LansatoLogic.IsLansatoMode()) {
                    content.button.gameObject.SetActive(false);
                    instance.SetHideOnPress(true);
                } else {
                    MakeOkButton(content.button);
                }
                SetContentResizing(content);
            });
            action_ok = delegate{
                PostDialog.MakePost(post.ogId, caption);
            };
            action_back = delegate{
                action_on_hided = delegate {
                    PostDialog.FinishPost();
                };
                Disappear();
            };
            Appear();
        }
    }

    /// <summary>
    /// Accept runs act_accept, and PressedOk then closes the dialog. Reject runs act_reject and
    /// closes through action_no. The content back event only closes. Because action_back stays
    /// null, the close button and back key also just close, so neither of these paths calls
    /// act_reject.
    /// </summary>
    public static void ShowForFriendRequestAnswer(FriendData req_friend, System.Action act_accept = null, System.Action act_reject = null) {
        Show<DialogLayer>();
        LoadContent<DialogFriendRequestAnswerContent>("content_FriendRequestAnswer", delegate (DialogFriendRequestAnswerContent content) {
            content.SetFriend(req_friend);
            MakeOkButton(content.button_accept);
            MakeNoButton(content.button_reject);
            SetContentResizing(content);
        });
        action_ok = delegate {
            act_accept?.Invoke();
        };
        action_no = delegate {
            act_reject?.Invoke();
            Disappear();
        };

        action_content_back = delegate {
            Disappear();
        };
        Appear();
    }

    public static void LoadContent(string _content_name, System.Action<DialogContent> onLoaded = null) {
        LoadContent<DialogContent>(_content_name, onLoaded);
    }

    /// <summary>
    /// Loads the prefab at "dialog/" + name, so "content_Text" becomes "dialog/content_Text". It
    /// attaches the prefab with SetContent, then hands it to onLoaded, so the caller fills it in
    /// after it is parented.
    /// </summary>
    public static void LoadContent<T>(string _content_name, System.Action<T> onLoaded = null) where T : BaseComponent {
        instance.LoadComponentAsync<T>(null, "dialog/" + _content_name, delegate (T component) {
            instance.SetContent(component.GetComponent<UnityEngine.RectTransform>());
            if (onLoaded != null) {
                onLoaded.Invoke(component);
            }
        });
    }

    public void SetContent(UnityEngine.RectTransform _new_content) {
        // Passing false for worldPositionStays keeps the prefab's local layout under contentRect.
        _new_content.SetParent(content_control.contentRect, false);
        dialog_content.Add(_new_content);
        content_control.ResetTrackedRenderers();
        // If content arrives while content_control.is_showing is true, its buttons are disabled
        // and its alpha is set to 0.
        if (content_control.is_showing) {
            FreezeContent(true);
            content_control.SetAlphaForContent(0);
        }
    }

    /// <summary>
    /// Toggles the enabled flag of every Button in all content. Back-pressed listeners are removed
    /// whether the argument is true or false, and only OnShowed adds one back.
    /// </summary>
    public static void FreezeContent(bool make_freezed = true) {
        foreach(UnityEngine.RectTransform content in instance.dialog_content) {
            UnityEngine.UI.Button[] buttons = content.GetComponentsInChildren<UnityEngine.UI.Button>();
            if (buttons != null) {
                foreach(UnityEngine.UI.Button b in buttons) {
                    b.enabled = !make_freezed;
                }
            }
        }
        instance.content_control.onBackPressedEvent.RemoveAllListeners();
    }

    public static void ClearContent() {
        foreach(UnityEngine.RectTransform content in instance.dialog_content) {
            // Unity applies Object.Destroy at the end of the frame, but the list is emptied at
            // once, so no later call sees the old content.
            UnityEngine.Object.Destroy(content.gameObject);
        }
        instance.dialog_content.Clear();
    }

    /// <summary>
    /// Controls whether a background press closes the dialog. ShowWithText enables it, and the
    /// publish dialogs disable it unless Lansato mode is on.
    /// </summary>
    public void SetHideOnPress(bool isEnabled){
        content_control.is_bg_exit_enabled = isEnabled;
    }

    public static void Appear() {
        // Buttons are enabled before OnShowed, so the content becomes interactive and gets its
        // back listener in the same callback.
        instance.content_control.ShowContent(delegate {
            FreezeContent(false);
            instance.OnShowed();
        });
    }

    /// <summary>
    /// Buttons and back are disabled first, so nothing can be pressed during the hide animation.
    /// Hide runs when the animation ends.
    /// </summary>
    public static void Disappear() {
        // Set before freezing, so the back key is ignored from here until the next OnShow.
        instance.is_animation_hide = true;
        FreezeContent(true);
        instance.content_control.HideContent(delegate {
            instance.Hide();
        });
    }

    /// <summary>
    /// Resets the hide flag and destroys any content left from the previous show.
    /// </summary>
    protected override void OnShow() {
        is_animation_hide = false;
        ClearContent();
    }

    /// <summary>
    /// Activates every content object, then replaces any back listener with one that calls
    /// PressedContent. Removing the old listeners first keeps exactly one registered.
    /// </summary>
    private void OnShowed() {
        action_on_showed?.Invoke();
        foreach(UnityEngine.RectTransform content in dialog_content) {
            content.gameObject.SetActive(true);
        }
        content_control.onBackPressedEvent.RemoveAllListeners();
        content_control.onBackPressedEvent.AddListener(delegate{
            PressedContent();
        });
    }

    /// <summary>
    /// action_on_hided runs through OnHided before the delegates are cleared, so it still fires.
    /// Clearing them keeps the next dialog from inheriting this one's handlers.
    /// </summary>
    protected override void OnFinishHiding() {
        OnHided();
        action_back = null;
        action_content_back = null;
        action_ok = null;
        action_no = null;
        action_on_showed = null;
        action_on_hided = null;
        action_on_resize = null;
        ClearContent();
    }

    private void OnHided() {
        action_on_hided?.Invoke();
    }

    /// <summary>
    /// Returns true even while a hide is animating, so the back press counts as handled either way.
    /// </summary>
    public override bool OnBackActionApply() {
        if (!is_animation_hide) {
            PressedBack();
        }
        return true;
    }

    /// <summary>
    /// Content is destroyed on every hide, so these listeners do not pile up across shows.
    /// </summary>
    public static void MakeBackButton(UnityEngine.UI.Button button) {
        button.onClick.AddListener(instance.PressedBack);
    }

    public static void MakeOkButton(UnityEngine.UI.Button button) {
        button.onClick.AddListener(instance.PressedOk);
    }

    public static void MakeNoButton(UnityEngine.UI.Button button) {
        button.onClick.AddListener(instance.PressedNo);
    }

    public void PressedBack() {
        if (action_back != null) {
            action_back();
        } else {
            Disappear();
        }
    }

    public void PressedNo() {
        if (action_no != null) {
            action_no();
        } else {
            Disappear();
        }
    }

    public void PressedContent() {
        if (action_content_back != null) {
            action_content_back();
        } else if (action_back != null) {
            action_back();
        }
    }

    public void PressedOk() {
        action_ok?.Invoke();
        Disappear();
    }

    /// <summary>
    /// Keeps x and y and changes only the layer's z. It does nothing before Init has set instance.
    /// </summary>
    public static void SetZPosition(float z) {
        if (instance != null) {
            UnityEngine.RectTransform rt = instance.GetComponent<UnityEngine.RectTransform>();
            rt.anchoredPosition3D = new UnityEngine.Vector3(rt.anchoredPosition3D.x, rt.anchoredPosition3D.y, z);
        }
    }

    protected override void OnResize() {
        action_on_resize?.Invoke();
    }

    /// <summary>
    /// Resizes now and stores a delegate for later resizes. Each call overwrites action_on_resize,
    /// so only the most recent content follows screen changes. The BaseComponent overload does the
    /// same for typed content.
    /// </summary>
    private static void SetContentResizing(DialogContent content) {
        content.Resize();
        action_on_resize = delegate {
            content.Resize();
        };
    }

    private static void SetContentResizing(BaseComponent content) {
        content.Resize();
        action_on_resize = delegate {
            content.Resize();
        };
    }
}
