/*
 * Shows three leaderboard tabs (timed, friends and continuous) for one user. The tab prefabs load
 * asynchronously the first time the layer is shown. SetCurrentUser must set a user before any tab
 * data is requested, because OnShow resets the user and SetActiveTab stops early without one. The
 * friends tab is offered only for the client's own user. Each frame, LateUpdate slides the tab
 * strip and the header icon according to the active tab's scroll position and adjusts the list's
 * top indent to match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LeaderBoardLayer : BaseLayer
{
    public static LeaderBoardLayer instance;
    public QuadProcessBar processBar;
    public RectTransform[] tabsTransform;
    public RectTransform leaderboardIconParentTransform;
    public Image[] tab_buttons_border;
    public Text[] tab_buttons_text;
    public Text caption;

    /// <summary>
    /// A value of -1 means no tab has been chosen. Indices 0, 1 and 2 follow the order in which
    /// LoadTabs adds the tabs.
    /// </summary>
    public int activeTab = -1;

    public List<LeaderboardTabComponent> leaderboardTabs = new List<LeaderboardTabComponent>();
    private int current_user_id = -1;
    private bool is_resouces_loaded = false;

    void Awake()
    {
        instance = this;
    }

    protected override void OnShow()
    {
        // The tabs are created only once per layer. The process bar stays hidden while they load.
        if (!is_resouces_loaded)
        {
            processBar.gameObject.SetActive(false);
            StartCoroutine(LoadTabs());
        }
        current_user_id = -1;

        GoogleAnalytics.SetScreen("leaderboards_menu");
    }

    /// <summary>
    /// Instantiates the same prefab three times and sets each instance to the timed, friends or
    /// continuous type, in that order. Each instance is placed at the sibling index of the first
    /// tab button, so it is inserted before the buttons. After loading, it shows the remembered
    /// tab, or tab 0 if none was chosen.
    /// </summary>
    public IEnumerator LoadTabs()
    {
        ResourceRequest tabLoadRequest;
        GameObject tabObject;

        tabLoadRequest = Resources.LoadAsync<GameObject>("Prefabs/Components/LeaderBoardTabComponent");
        yield return tabLoadRequest;

        tabObject = Instantiate(tabLoadRequest.asset) as GameObject;
        tabObject.transform.SetParent(transform, false);
        tabObject.transform.SetSiblingIndex(tabsTransform[0].GetSiblingIndex());

        leaderboardTabs.Add(tabObject.GetComponent<LeaderboardTabComponent>());
        leaderboardTabs[0].LeaderBoardTab(LeaderboardTabComponent.TabType.TimedLeaderBoard);
        leaderboardTabs[0].SetActive(false);

        tabLoadRequest = Resources.LoadAsync("Prefabs/Components/LeaderBoardTabComponent");
        yield return tabLoadRequest;

        tabObject = Instantiate(tabLoadRequest.asset) as GameObject;
        tabObject.transform.SetParent(transform, false);
        tabObject.transform.SetSiblingIndex(tabsTransform[0].GetSiblingIndex());

        leaderboardTabs.Add(tabObject.GetComponent<LeaderboardTabComponent>());
        leaderboardTabs[1].LeaderBoardTab(LeaderboardTabComponent.TabType.FriendBoard);
        leaderboardTabs[1].SetActive(false);

        tabLoadRequest = Resources.LoadAsync("Prefabs/Components/LeaderBoardTabComponent");
        yield return tabLoadRequest;

        tabObject = Instantiate(tabLoadRequest.asset) as GameObject;
        tabObject.transform.SetParent(transform, false);
        tabObject.transform.SetSiblingIndex(tabsTransform[0].GetSiblingIndex());

        leaderboardTabs.Add(tabObject.GetComponent<LeaderboardTabComponent>());
        leaderboardTabs[2].LeaderBoardTab(LeaderboardTabComponent.TabType.ContiniousLeaderBoard);
        leaderboardTabs[2].SetActive(false);

        is_resouces_loaded = true;

        if (activeTab == -1)
        {
            SetActiveTab(0);
        }
        else
        {
            SetActiveTab(activeTab);
        }
    }

    /// <summary>
    /// Does nothing unless the layer is shown and the user changed. For any user other than the
    /// client's own, the friends tab is hidden, the other two tabs each take half the width, and an
    /// active friends tab falls back to tab 0. For the client's own user, the three tabs take a
    /// third each.
    /// </summary>
    public static void SetCurrentUser(int user_id)
    {
        if (IsDisplayed(instance) && (instance.current_user_id != user_id))
        {
            instance.current_user_id = user_id;
            if (instance.activeTab == 1 && user_id != ConnectionManager.ClientToken)
            {
                instance.activeTab = 0;
            }
            if (instance.is_resouces_loaded)
            {
                instance.SetActiveTab(instance.activeTab);
            }
            if (user_id == ConnectionManager.ClientToken)
            {
                instance.tabsTransform[0].anchorMax = new Vector2(0.333f, 1);
                instance.tabsTransform[1].gameObject.SetActive(true);
                instance.tabsTransform[2].anchorMin = new Vector2(0.666f, 1);
            }
            else
            {
                instance.tabsTransform[0].anchorMax = new Vector2(0.5f, 1);
                instance.tabsTransform[1].gameObject.SetActive(false);
                instance.tabsTransform[2].anchorMin = new Vector2(0.5f, 1);
            }
        }
    }

    /// <summary>
    /// Stores the tab even when no user is set yet, so a later call can use it. The data callback
    /// acts only if this tab is still active, which lets a late reply for a tab the user already
    /// left be ignored.
    /// </summary>
    public void SetActiveTab(int newActiveTab)
    {
        activeTab = newActiveTab;

        if(current_user_id < 0)
        {
            return;
        }

        Color activeTabColor = Color.white;
        Color defaultTabColor = new Color(0.5f, 0.5f, 0.5f, 1);

        for (int i = 0; i < leaderboardTabs.Count; i++)
        {
            leaderboardTabs[i].SetActive(false);

            tab_buttons_border[i].color = (activeTab == i) ? activeTabColor : defaultTabColor;
            tab_buttons_text[i].color = (activeTab == i) ? activeTabColor : defaultTabColor;
        }

        processBar.gameObject.SetActive(true);
        processBar.StartAnimation();

        leaderboardTabs[newActiveTab].SetActive(true);
        leaderboardTabs[newActiveTab].GetTabData(current_user_id, operationResult =>
        {
            if (activeTab == newActiveTab)
            {
                leaderboardTabs[activeTab].SwitchElementExpanded();

                leaderboardTabs[activeTab].scrollComponent.MoveToCeil();

                // 88.4 plus 128 is the combined height of the tab strip and the header icon.
                // LateUpdate uses the same value for the icon's offset.
                leaderboardTabs[activeTab].scrollComponent.top_indent = 88.4f + 128.0f;
                leaderboardTabs[activeTab].scrollComponent.MakeCombinedIndent();

                OnResize();

                processBar.gameObject.SetActive(false);
            }
        });
    }

    public void OnTabClick(int tabIndex)
    {
        if (activeTab != tabIndex)
        {
            SetActiveTab(tabIndex);
        }
    }

    protected override void OnResize()
    {
        caption.fontSize = DynamicFont.GetFontSizeByAspect(70, 75);
        for (int i = 0; i < tab_buttons_text.Length; i++)
        {
            tab_buttons_text[i].fontSize = DynamicFont.GetFontSizeByAspect(32, 35);
        }

        if (activeTab >= 0)
        {
            leaderboardTabs[activeTab].Resize();
        }
    }
   


    /// <summary>
    /// The active tab's scroll position gives a value from 0 to 1. At 0, the tabs sit at y -88.4
    /// with the icon visible and a full 216.4 indent. At 1, the tabs sit at y 0, the icon is hidden
    /// and the indent is 0. In between, the icon is shown and the scroll component is allowed to
    /// update its own indent.
    /// </summary>
    void LateUpdate()
    {
        if (activeTab != -1 && leaderboardTabs.Count > 0 && activeTab < leaderboardTabs.Count)
        {
            leaderboardTabs[activeTab].UpdatePlayerRow();

            float positionLerp = leaderboardTabs[activeTab].GetTabPositionY();
            for (int i = 0; i < tabsTransform.Length; i++)
            {
                tabsTransform[i].anchoredPosition = new Vector2(tabsTransform[i].anchoredPosition.x, Mathf.Lerp(-88.4f, 0.0f, positionLerp));
            }
            leaderboardIconParentTransform.anchoredPosition = new Vector2(leaderboardIconParentTransform.anchoredPosition.x, Mathf.Lerp(0.0f, 88.4f + 128.0f, positionLerp));

            ScrollComponent tabScrollComponent;
            tabScrollComponent = leaderboardTabs[activeTab].scrollComponent;

            // With fewer than five records, the icon stays shown and indent updates stay off,
            // whatever the scroll position.
            if (leaderboardTabs[activeTab].tabRecords.Count < 5)
            {
                leaderboardIconParentTransform.gameObject.SetActive(true);
                tabScrollComponent.allow_indent_update = false;
            }
			else if (positionLerp == 1.0f)
			{
                leaderboardIconParentTransform.gameObject.SetActive(false);
                
                tabScrollComponent.allow_indent_update = false;
                if (tabScrollComponent.top_indent > 0.0f)
                {
                    tabScrollComponent.top_indent = 0.0f;
                    tabScrollComponent.MakeCombinedIndent();
                }
            }
			else if (positionLerp == 0.0f)
			{
                leaderboardIconParentTransform.gameObject.SetActive(true);

                tabScrollComponent.allow_indent_update = false;
                if (tabScrollComponent.top_indent < (88.4f + 128.0f))
                {
                    tabScrollComponent.top_indent = 88.4f + 128.0f;
                    tabScrollComponent.MakeCombinedIndent();
                }
            }
            else
            {
                leaderboardIconParentTransform.gameObject.SetActive(true);
                tabScrollComponent.allow_indent_update = true;
            }

        }
    }

}
