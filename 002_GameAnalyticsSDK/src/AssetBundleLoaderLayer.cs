/*
 * Runs the preload screen shown while asset bundles download: an intro movie, then a timed
 * slideshow of character, monster and skill panels. Init hooks three BundleManager callbacks.
 * SortBundlesForPreloader moves the movie and panel bundles to the front of the manifest,
 * CheckLoadedAtlas starts a content coroutine as each of those bundles arrives, and the
 * movie-download callback shows the progress bar. The movie bundle leads to FadeBackground, which
 * waits for StartBundleLoadingProcess, fades to black and plays the movie; when the movie ends,
 * the Karl panel is revealed and Update's slideshow begins. Update steps through TabState using
 * static timers and flags shared with the coroutines and closures, each step darkening a panel,
 * changing its content, waiting one second and revealing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleLoaderLayer : BaseLayer
{
    /// <summary>
    /// Stages Update moves through: Start until FadeMoovie sets Karl, then Karl, lords, Girl,
    /// Monster, KarlSkills and finally Endless, which repeats.
    /// </summary>
    private enum TabState
    {
        Start,
        Karl,
        lords,
        Girl,
        Monster,
        KarlSkills,
        Skills,
        Endless
    }

    private static AssetBundleLoaderLayer instance;

    public GirlTabComponent girlTab;
    public KarlTabComponent karlTab;
    public MonstrTabComponent monstrTab;
    public SkillTabComponent skillTab;
    public MoovieTabComponent moovieTab;
    public ProgressBar downloadBar;

    static Image backImage;
    static GameObject back;

    /// <summary>
    /// True while a panel is dark or mid-fade; TabRevealCoroutine clears it only when a reveal
    /// finishes. It starts true, so CreateTab actions wait for the first reveal.
    /// </summary>
    static bool isTabTransparentOrChanging = true;

    /// <summary>
    /// Last fraction passed to LoadingProgress, from 0 to 1; above 0.99, Update stops advancing the
    /// slideshow once the current panel is fully revealed.
    /// </summary>
    static float loadingPercent = 0;
    /// <summary>
    /// Index of the item on the current panel, shared by every stage and reset to 0 whenever a
    /// stage runs past its count.
    /// </summary>
    int tabIndex = 0;
    /// <summary>
    /// Counts completed halves of the Endless stage; even values page through skills, odd values
    /// through monsters.
    /// </summary>
    int endlessIndex = 0;
    /// <summary>
    /// These are the highest index shown, not counts: lordsCount 9 shows lords 0 through 9 before
    /// moving on.
    /// </summary>
    const int lordsCount = 9;
    const int monstrCount = 9;
    const int skillsCount = 8;

    public static readonly float[] DESC_SIZE = { 45, 55, };
    static bool isDownloadStarted = false;
    static TabState tabState = TabState.Start;

    /// <summary>
    /// Seconds a panel rests fully shown before Update starts the next transition.
    /// </summary>
    static float tabViewTime = 10;
    #region Overrides
    protected override void Init()
    {
        instance = this;
        isContentStarted = false;
        isMoovieStarted = false;
        isGirlLoaded = false;
        backImage = transform.FindChild("Background").GetComponent<Image>();
        instance = this;

        // These assignments replace whatever handlers BundleManager held, so this layer decides
        // the bundle order and reacts as bundles arrive.
        BundleManager.changeLoadOrder = SortBundlesForPreloader;
        BundleManager.bundleLoaded = CheckLoadedAtlas;
        BundleManager.onStartMoovieDownload = OnMoovieDownloadStarted;
    }

    protected override void OnShow()
    {
        OnResize();

        // Update does nothing until isLocalizationsLoaded is set, so the slideshow waits for this
        // preload.
        CheckLocalizations();
    }

    public static bool isLocalizationsLoaded = false;

    /// <summary>
    /// Starts the localization preload unless one has already completed; the flag is set only in
    /// the completion callback.
    /// </summary>
    public static void CheckLocalizations()
    {
        if (!isLocalizationsLoaded)
            ServerOperations.PreloadLocalizationFiles(() => { isLocalizationsLoaded = true; });
    }

    protected override void OnFinishHiding()
    {
        // Dropping the sprite reference lets the following UnloadUnusedAssets release the
        // background sprite's assets.
        backImage.sprite = null;
        Resources.UnloadUnusedAssets();
    }

    #endregion
    #region Static

    /// <summary>
    /// Releases FadeBackground, which polls this flag once a second before fading out and starting
    /// the movie.
    /// </summary>
    public static void StartBundleLoadingProcess()
    {
        isDownloadStarted = true;
        Debug.Log("DownloadProcessStarted");
    }

    /// <summary>
    /// Called from FadeMoovie after the movie; it resets BundleManager.fake_progress_timer, shows
    /// the bar and reports the screen to Google Analytics.
    /// </summary>
    public static void EnableProgressBar()
    {
        BundleManager.fake_progress_timer = 0;
        if (instance.downloadBar != null)
            instance.downloadBar.gameObject.SetActive(true);
        GoogleAnalytics.SetScreen("load_bundles_screen");
    }

    /// <summary>
    /// Label example: 0.456 becomes 45.6, which the "###" format turns into "46", shown as "46%".
    /// The value is also stored for Update's 0.99 check.
    /// </summary>
    public static void LoadingProgress(float loadedPercent)
    {
        if (instance.downloadBar != null)
          instance.downloadBar.SetProgressValue(loadedPercent, (loadedPercent * 100f).ToString("###") + "%", 0, 0);
        loadingPercent = loadedPercent;
    }

    public static void OnMoovieDownloadStarted()
    {
        Debug.Log("Moovie Download tarted");
        instance.downloadBar.gameObject.SetActive(true);
    }

    /// <summary>
    /// Maps a loaded bundle name to the coroutine that fills its panel; the .hd and .low variants
    /// lead to the same content, and any other name is ignored.
    /// </summary>
    public static void CheckLoadedAtlas(string atlas)
    {
        switch (atlas)
        {
            case "moovie_0":
                instance.StartCoroutine(CreateMoovieContent()); 
                break;
            case "newui_karl.hd":
            case "newui_karl.low":          
                instance.StartCoroutine(CreateKarlContent());
                break;
            case "newui_girl.hd":
            case "newui_girl.low":
                instance.StartCoroutine(CreateGirlContent());
                break;
            case "newui_titles.hd":
            case "newui_titles.low":               
                instance.StartCoroutine(CreateAvatarContent());
                break;
            case "newui_itemicons_skills.hd":
            case "newui_itemicons_skills.low":
                instance.StartCoroutine(CreateSkillsContent());
                break;
        }
    }

    /// <summary>
    /// Polls every frame until no panel is dark or fading, then runs the action, so new content is
    /// applied only between transitions and never before the first reveal ends.
    /// </summary>
    private static IEnumerator CreateTab(Action action)
    {
        while (isTabTransparentOrChanging)
        {
            yield return new WaitForEndOfFrame();
        }

        action();
    }

    /// <summary>
    /// Each flag makes its panel's setup run once, even if the bundle callback fires more than
    /// once.
    /// </summary>
    private static bool isMoovieStarted = false;
    private static bool isContentStarted = false;
    private static bool isGirlLoaded = false;
    private static bool isTitlesLoaded = false;
    private static bool isSkillsLoaded = false;

    /// <summary>
    /// Runs once: hides the progress bar, waits a second, then loads the movie objects and starts
    /// FadeBackground when they are ready.
    /// </summary>
    private static IEnumerator CreateMoovieContent()
    {
        if (!isMoovieStarted)
        {
            instance.downloadBar.gameObject.SetActive(false);
            isMoovieStarted = true;
            yield return new WaitForSeconds(1.0f);
            BundleObjects.LoadObjects("moovie_0", () => instance.StartCoroutine(FadeBackground()));
        }
    }

    /// <summary>
    /// Waits one second, fetches the girl bundle, and fills the girl panel the first time the
    /// callback runs.
    /// </summary>
    private static IEnumerator CreateGirlContent()
    {                
        yield return new WaitForSeconds(1.0f);
        BundleManager.GetAssetBundleAsync("newui_girl", () =>
        {  
            if (!isGirlLoaded)
            {
                instance.girlTab.SetTab();
                isGirlLoaded = true;
            }        
        });
    }

    private static IEnumerator CreateKarlContent()
    {
        yield return new WaitForSeconds(1.0f);
        BundleManager.GetAssetBundleAsync("newui_karl", () =>
        {          
            if (!isContentStarted)
            {
                instance.karlTab.SetTab(0);
                isContentStarted = true;              
            }          
        });
    }

    /// <summary>
    /// Waits five seconds, against one for Karl and girl and ten for skills; the titles panel is
    /// filled only while the layer is active, and through CreateTab, so never mid-transition.
    /// </summary>
    private static IEnumerator CreateAvatarContent()
    { 
        yield return new WaitForSeconds(5.0f);
        BundleManager.GetAssetBundleAsync("newui_titles", () => 
        {          
            if (!isTitlesLoaded && instance.gameObject.activeSelf)
            {
                instance.StartCoroutine(CreateTab(() =>
                  {
                      instance.monstrTab.SetLord(0);
                      isTitlesLoaded = true;
                      // After the first monster panel is set, the Karl, girl, titles and skills
                      // bundles are force-unloaded, unused assets are freed, and
                      // BundleManager.unloadedCount is reset.
                      UnloadTabBundles();
                  }));
            }
        });
    }

    private static IEnumerator CreateSkillsContent()
    {
        yield return new WaitForSeconds(10.0f);
        BundleManager.GetAssetBundleAsync("newui_itemicons_skills", () => 
        {          
            if (!isSkillsLoaded && instance.gameObject.activeSelf)
            {
                instance.StartCoroutine(CreateTab(() =>
                  {
                      instance.skillTab.SetSkill(0);
                      isSkillsLoaded = true;
                  }));
            }
        });
    }

    private static void UnloadTabBundles()
    {
        BundleManager.ForceUnloadAssetBundle("newui_karl");
        BundleManager.ForceUnloadAssetBundle("newui_girl");
        BundleManager.ForceUnloadAssetBundle("newui_titles");
        BundleManager.ForceUnloadAssetBundle("newui_itemicons_skills");
        Resources.UnloadUnusedAssets();
        BundleManager.unloadedCount = 0;
    }

    void Update()
    {
        // Freezes the slideshow when loading is past 99% and the current panel is fully shown,
        // before localizations are ready, or during a connection problem; the rest timer does not
        // advance then either.
        if ((loadingPercent > 0.99f && !isTabTransparentOrChanging) || !isLocalizationsLoaded || BundleManager.isConnectionProblem) return;
        // is_tab_showed is true only while a panel rests fully revealed. It is cleared when a
        // transition starts and set again by the reveal callback, so one transition runs at a
        // time.
        if (is_tab_showed)
        {
            if (tab_show_timer > tabViewTime)
            {
                is_tab_showed = false;
                // These stage checks are separate ifs, but tabState changes only in fade callbacks
                // that run after at least one yielded frame, so within one frame at most one
                // branch starts.
                if (tabState == TabState.Karl)
                {
                    // The lords panel needs the titles bundle, which CreateAvatarContent marks
                    // with isTitlesLoaded.
                    if (isTitlesLoaded)
                    {
                        DarkenTab(1.7f, karlTab.gameObject, () =>
                            {
                                karlTab.gameObject.SetActive(false);
                                monstrTab.gameObject.SetActive(true);
                                monstrTab.SetLord((tabIndex));
                                if (tabIndex == 0)
                                {
                                    RenderTab(monstrTab.gameObject);
                                }
                                // Each transition waits one second in the dark before fading back
                                // in.
                                Timer.Add(1.0f, () =>
                                  {
                                      // Unity reports a destroyed MonoBehaviour as equal to null,
                                      // so a layer destroyed during the wait skips the reveal.
                                      if (this != null)
                                      {
                                          RevealTab(2.1f, monstrTab.gameObject, () =>
                                            {
                                                ChangeTabState(TabState.lords);
                                                tab_show_timer = 0;
                                                is_tab_showed = true;
                                            });
                                      }
                                  });
                            });
                    }
                    else
                    {
                        // Titles are not ready yet, so the Karl panel stays and the check repeats
                        // about a second later, since the timer restarts at 10 - 1 = 9.
                        is_tab_showed = true;
                        tab_show_timer = tabViewTime - 1;
                    }
                }
                if (tabState == TabState.lords)
                {
                    DarkenTab(1.7f, monstrTab.gameObject, () =>
                        {
                            monstrTab.gameObject.SetActive(false);
                            // After lords 0 through 9, the index reaches 10, which exceeds
                            // lordsCount, so the girl panel follows with tabIndex back at 0.
                            tabIndex++;
                            if (tabIndex > lordsCount)
                            {
                                tabIndex = 0;
                                girlTab.gameObject.SetActive(true);
                                girlTab.SetTab();
                                RenderTab(girlTab.gameObject);
                                Timer.Add(1.0f, () =>
                                  {
                                      if (this != null)
                                      {
                                          RevealTab(2.1f, girlTab.gameObject, () =>
                                          {
                                              tab_show_timer = 0;
                                              is_tab_showed = true;
                                              ChangeTabState(TabState.Girl);
                                          });
                                      }
                                  });
                            }
                            else
                            {
                                // Same panel, next lord: it is reactivated with new content and
                                // revealed without leaving the lords stage.
                                monstrTab.gameObject.SetActive(true);
                                monstrTab.SetLord(tabIndex);
                                Timer.Add(1.0f, () =>
                                  {
                                      if (this != null)
                                      {
                                          RevealTab(2.1f, monstrTab.gameObject, () =>
                                          {
                                              tab_show_timer = 0;
                                              is_tab_showed = true;
                                          });
                                      }
                                  });
                            }
                        });
                }

                // Steps through skill indices the same way and hands over to the girl panel after
                // index skillsCount.
                if (tabState == TabState.Skills)
                {
                    DarkenTab(1.7f, skillTab.gameObject, () =>
                    {
                        skillTab.gameObject.SetActive(false);
                        tabIndex++;
                        if (tabIndex > skillsCount)
                        {
                            tabIndex = 0;
                            girlTab.gameObject.SetActive(true);
                            girlTab.SetTab();
                            RenderTab(girlTab.gameObject);
                            Timer.Add(1.0f, () =>
                            {
                                if (this != null)
                                {
                                    RevealTab(2.1f, girlTab.gameObject, () =>
                                    {
                                        tab_show_timer = 0;
                                        is_tab_showed = true;
                                        ChangeTabState(TabState.Girl);
                                    });
                                }
                            });
                        }
                        else
                        {
                            skillTab.gameObject.SetActive(true);
                            skillTab.SetSkill(tabIndex);
                            Timer.Add(1.0f, () =>
                            {
                                if (this != null)
                                {
                                    RevealTab(2.1f, skillTab.gameObject, () =>
                                    {
                                        tab_show_timer = 0;
                                        is_tab_showed = true;
                                    });
                                }
                            });
                        }
                    });
                }


                // Moving from the girl panel to the monsters also needs the titles bundle;
                // otherwise it retries after about a second, like the Karl stage.
                if (tabState == TabState.Girl)
                {
                    if (isTitlesLoaded)
                    {
                        DarkenTab(1.7f, girlTab.gameObject, () =>
                            {
                                girlTab.gameObject.SetActive(false);
                                monstrTab.gameObject.SetActive(true);
                                // tabIndex was reset to 0 when the lords stage ended, so the
                                // monsters start at 0.
                                monstrTab.SetMonstr(tabIndex);
                                if (tabIndex == 0)
                                {
                                    RenderTab(monstrTab.gameObject);
                                }
                                Timer.Add(1.0f, () =>
                                  {
                                      if (this != null)
                                      {
                                          RevealTab(2.1f, monstrTab.gameObject, () =>
                                          {
                                              ChangeTabState(TabState.Monster);
                                              tab_show_timer = 0;
                                              is_tab_showed = true;
                                          });
                                      }
                                  });
                            });
                    }
                    else
                    {
                        is_tab_showed = true;
                        tab_show_timer = tabViewTime - 1;
                    }
                }

                // Needs the skills panel from CreateSkillsContent; until then it retries after
                // about a second.
                if (tabState == TabState.KarlSkills)
                {
                    if (isSkillsLoaded)
                    {
                        DarkenTab(1.7f, karlTab.gameObject, () =>
                        {
                            karlTab.gameObject.SetActive(false);
                            skillTab.gameObject.SetActive(true);
                            // The monster stage reset tabIndex to 0, so skill 0 is shown here, and
                            // the stage then switches to Endless.
                            skillTab.SetSkill(tabIndex);
                            if (tabIndex == 0)
                            {
                                RenderTab(skillTab.gameObject);
                            }
                            Timer.Add(1.0f, () =>
                            {
                                if (this != null)
                                {
                                    RevealTab(2.1f, skillTab.gameObject, () =>
                                    {
                                        ChangeTabState(TabState.Endless);
                                        endlessIndex = 0;
                                        tab_show_timer = 0;
                                        is_tab_showed = true;
                                    });
                                }
                            });
                        });
                    }
                    else
                    {
                        is_tab_showed = true;
                        tab_show_timer = tabViewTime - 1;
                    }
                }
                
                if (tabState == TabState.Monster)
                {
                    DarkenTab(1.7f, monstrTab.gameObject, () =>
                        {
                            // Unlike the lords branch, the monster panel stays active from one
                            // monster to the next; it goes only for the Karl panel.
                            tabIndex++;
                            // After monsters 0 through 9, the Karl panel returns with SetTab(1)
                            // instead of the 0 used at start, and the stage becomes KarlSkills.
                            if (tabIndex > monstrCount)
                            {
                                tabIndex = 0;
                                monstrTab.gameObject.SetActive(false);
                                karlTab.gameObject.SetActive(true);
                                karlTab.SetTab(1);
                                RenderTab(karlTab.gameObject);
                                Timer.Add(1.0f, () =>
                                  {
                                      if (this != null)
                                      {
                                          RevealTab(2.1f, karlTab.gameObject, () =>
                                          {
                                              tab_show_timer = 0;
                                              is_tab_showed = true;
                                              ChangeTabState(TabState.KarlSkills);
                                          });
                                      }
                                  });
                            }
                            else
                            {
                                monstrTab.SetMonstr(tabIndex);
                                Timer.Add(1.0f, () =>
                                  {
                                      if (this != null)
                                      {
                                          RevealTab(2.1f, monstrTab.gameObject, () =>
                                          {
                                              tab_show_timer = 0;
                                              is_tab_showed = true;
                                          });
                                      }
                                  });
                            }
                        });
                }

                if (tabState == TabState.Endless)
                {
                    // The first Endless pass continues the skills from skill 0, which KarlSkills
                    // already showed.
                    bool isSkillsCycle = endlessIndex % 2 == 0;
                    DarkenTab(1.7f, (isSkillsCycle) ? skillTab.gameObject : monstrTab.gameObject, () =>
                    {
                        tabIndex++;
                        // Example: in a skills half, tabIndex climbs 1 to 8; at 9 it exceeds
                        // skillsCount, the panels swap, and the monster half restarts at 0.
                        if (tabIndex > ((isSkillsCycle) ? skillsCount : monstrCount))
                        {
                            endlessIndex++;
                            if (isSkillsCycle)
                            {
                                skillTab.gameObject.SetActive(false);
                                monstrTab.gameObject.SetActive(true);
                            }
                            else
                            {
                                skillTab.gameObject.SetActive(true);
                                monstrTab.gameObject.SetActive(false);
                            }
                            // Flipping the local flag makes both the content set below and the
                            // reveal closure, which captures this variable, use the panel just
                            // switched to.
                            isSkillsCycle = !isSkillsCycle;
                            tabIndex = 0;
                            // The state stays the same; the alternation is carried by
                            // endlessIndex.
                            ChangeTabState(TabState.Endless);
                        }

                        if (isSkillsCycle)
                        {
                            skillTab.SetSkill(tabIndex);
                        }
                        else
                        {
                            monstrTab.SetMonstr(tabIndex);
                        }

                        Timer.Add(1.0f, () =>
                        {
                            if (this != null)
                            {
                                if (isSkillsCycle)
                                {
                                    RevealTab(2.1f, skillTab.gameObject, () =>
                                    {
                                        tab_show_timer = 0;
                                        is_tab_showed = true;                                        
                                    });
                                }
                                else
                                {
                                    RevealTab(2.1f, monstrTab.gameObject, () =>
                                    {
                                        tab_show_timer = 0;
                                        is_tab_showed = true;
                                    });
                                }
                            }
                        });
                              
                    });
                }
            }
            // Reveal callbacks reset this timer to 0, so each rest is timed from the end of its
            // fade-in.
            tab_show_timer += Time.deltaTime;
        }
    }

    static IEnumerator FadeBackground()
    {
        // Checks once a second for StartBundleLoadingProcess.
        while (!isDownloadStarted)
        {
            yield return new WaitForSeconds(1);
        }
        float animTime = 1.2f;
        float t = 0.0f;
        // Fades from white to black over 1.2 seconds; the assignment after the loop covers the
        // frame where t overshoots.
        while (t < animTime)
        {
            backImage.color = Color.Lerp(Color.white, Color.black, t / animTime);
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
        }

        backImage.color = Color.black;
        yield return new WaitForEndOfFrame();
        // The finish handler is set before StartMoovie, so it is in place when playback ends, and
        // it leads to FadeMoovie.
        MoovieTabComponent.onMoovieFinished = () => instance.StartCoroutine(FadeMoovie());
        MoovieTabComponent.StartMoovie();
    }

    /// <summary>
    /// Places the Karl panel, waits a frame, shows the progress bar and enters the Karl stage;
    /// setting is_tab_showed once the reveal ends lets Update start timing.
    /// </summary>
    static IEnumerator FadeMoovie()
    {
        float animTime = 1.2f;
        float t = 0.0f;
        RenderTab(instance.karlTab.gameObject);
        yield return new WaitForEndOfFrame();      
        EnableProgressBar();
        instance.ChangeTabState(TabState.Karl);
        RevealTab(2.1f, instance.karlTab.gameObject, () =>
        {
            is_tab_showed = true;
        });
    }

    static float tab_show_timer = 0;
    static bool is_tab_showed = false;

    /// <summary>
    /// When the layer is inactive, nothing runs, not even the callback, so is_tab_showed stays
    /// false and the slideshow stops.
    /// </summary>
    static void RevealTab(float animTime, GameObject tab, Action callBack)
    {
        if (instance.gameObject.activeSelf)
        {
            ImageLoader[] images = tab.GetComponentsInChildren<ImageLoader>();
            Text[] texts = tab.GetComponentsInChildren<Text>();
            instance.StartCoroutine(TabRevealCoroutine(true, animTime, tab, callBack));
        }
    }

    static void DarkenTab(float animTime, GameObject tab, Action callBack)
    {
        ImageLoader[] images = tab.GetComponentsInChildren<ImageLoader>();
        Text[] texts = tab.GetComponentsInChildren<Text>();
        instance.StartCoroutine(TabRevealCoroutine(false, animTime, tab, callBack));
    }

    /// <summary>
    /// isReveal picks the direction: a reveal lerps black to white, a darken white to black.
    /// Monster panels fade their imageArray, and their first background image fades to and from
    /// originalColor instead of white.
    /// </summary>
    static IEnumerator TabRevealCoroutine(bool isReveal, float animTime, GameObject tab, Action callBack)
    {            
        // Set at the start, so CreateTab waits while any fade runs.
        isTabTransparentOrChanging = true;
        Color startColor = (isReveal) ? Color.black : Color.white;
        Color endColor = (isReveal) ? Color.white : Color.black;
        Color m_tab_color_end = Color.black;
        Color m_tab_color_start = Color.black;
        ImageLoader[] images = null;
        ImageLoader monstrBack = null;
        Text[] texts = tab.GetComponentsInChildren<Text>();
        MonstrTabComponent m_tab = tab.GetComponent<MonstrTabComponent>();
        if (m_tab != null)
        {
            images = m_tab.imageArray;
            monstrBack = m_tab.imageBack[0];
            m_tab_color_start = (isReveal) ? Color.black : m_tab.originalColor;
            m_tab_color_end = (isReveal) ? m_tab.originalColor : Color.black;
        }
        else
        {            
            images = tab.GetComponentsInChildren<ImageLoader>();
        }
       
        // tm / animTime is the lerp weight; for example, 0.85 seconds into a 1.7-second darken
        // gives 0.5, a mid-grey.
        float tm = 0;
        while (tm < animTime)
        {
            for (int i = 0; i < images.Length; i ++)
            {
                images[i].SetImageColor(Color.Lerp(startColor, endColor, tm / animTime));                
            }
            if (monstrBack != null)
            {
                monstrBack.SetImageColor(Color.Lerp(m_tab_color_start, m_tab_color_end, tm / animTime));
            }
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].color = Color.Lerp(startColor, endColor, tm / animTime);
            }            
            yield return new WaitForEndOfFrame();
            tm += Time.deltaTime;
        }
        // The loop can end with tm short of animTime, so the end colors are applied exactly
        // afterwards.
        for (int i = 0; i < images.Length; i++)
        {
            images[i].SetImageColor(endColor);
        }
        if (monstrBack != null)
        {
            monstrBack.SetImageColor(m_tab_color_end);
        }
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].color = endColor;
        }
        // After a reveal the flag clears; after a darken it stays true until the next reveal ends.
        isTabTransparentOrChanging = !isReveal;
        if (callBack != null)
            callBack();
    }

    /// <summary>
    /// Each bundle found is moved to index 0, so the last one moved ends up first: the order
    /// becomes moovie_0, newui_karl, newui_girl, newui_itemicons_skills, newui_titles, then the
    /// rest unchanged. Names not found are skipped.
    /// </summary>
    public static void SortBundlesForPreloader()
    {
        // Low-RAM devices get the .low variants and others .hd; the movie bundle has no suffix.
        string sufix = BundleManager.isLowRamDevice ? ".low" : ".hd";
        string titlesBundleName = "newui_titles" + sufix;
        string skillsBundleName = "newui_itemicons_skills" + sufix;
        string girlBundleName = "newui_girl" + sufix;
        string karlBundleName = "newui_karl" + sufix;
        string moovie_bundle_0 = "moovie_0";
        BundleRow row = BundleManager.bundleRowsInManifest.Find((BundleRow r) => { return r.bundleName == titlesBundleName; });
        if (row != null)
        {
            BundleManager.bundleRowsInManifest.Remove(row);
            BundleManager.bundleRowsInManifest.Insert(0, row);
        }
        row = BundleManager.bundleRowsInManifest.Find((BundleRow r) => { return r.bundleName == skillsBundleName; });
        if (row != null)
        {
            BundleManager.bundleRowsInManifest.Remove(row);
            BundleManager.bundleRowsInManifest.Insert(0, row);
        }
        row = BundleManager.bundleRowsInManifest.Find((BundleRow r) => { return r.bundleName == girlBundleName; });
        if (row != null)
        {
            BundleManager.bundleRowsInManifest.Remove(row);
            BundleManager.bundleRowsInManifest.Insert(0, row);
        }
        row = BundleManager.bundleRowsInManifest.Find((BundleRow r) => { return r.bundleName == karlBundleName; });
        if (row != null)
        {
            BundleManager.bundleRowsInManifest.Remove(row);
            BundleManager.bundleRowsInManifest.Insert(0, row);
        }
        row = BundleManager.bundleRowsInManifest.Find((BundleRow r) => { return r.bundleName == moovie_bundle_0; });
        if (row != null)
        {
            BundleManager.bundleRowsInManifest.Remove(row);
            BundleManager.bundleRowsInManifest.Insert(0, row);
        }
    }

    /// <summary>
    /// Sets the panel's anchored y position to 0 and keeps its x.
    /// </summary>
    public static void RenderTab(GameObject tab)
    {
        RectTransform rect = tab.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0);
    }

    void ChangeTabState(TabState _state)
    {
        tabState = _state;
    }

    /// <summary>
    /// OnShow also calls this, so the panels and description fonts are refitted each time the layer
    /// is shown.
    /// </summary>
    protected override void OnResize()
    {
        monstrTab.Resize();
        skillTab.Resize();
        girlTab.Description.fontSize = DynamicFont.GetFontSizeByAspect(DESC_SIZE[0], 50);
        karlTab.Description.fontSize = DynamicFont.GetFontSizeByAspect(DESC_SIZE[0], 50);
    }
    #endregion
}
