/*
 * Opens the boss guide on the map. Map rotation and the wheel control stay locked until the layer
 * finishes hiding. The character image loads first. The dialog and character then fade in, and the
 * tap hint fades in after them before the player may close. Closing fades out the character and
 * hides the dialog, then rotates the map to the boss point and shows a tap target with a hand.
 * Tapping the boss marker opens its interface, hides this layer and shows the next guide overlay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuideShowBossAndStartBattleLayer : BaseLayer {
    const string bossMarkerName = "Master_0";

    public Text helpText;

    bool isCanBeClosed;

    [SerializeField]
    DialogComponent dialog;
    [SerializeField]
    Image girl;

    [SerializeField]
    Button bossMarkerButton;
    [SerializeField]
    GuideHandComponent helpHand;
    [SerializeField]
    Text tapToContinue;

    /// <summary>
    /// 0 until the character image has loaded, 1 while the dialog waits to be closed, and 2 once
    /// closing has started. The close handler acts only in phase 1.
    /// </summary>
    int phase;

    protected override void Init()
    {
        depth_level = 50;
    }

    protected override void OnShow()
    {
        OnResize();

        phase = 0;

        bossMarkerButton.gameObject.SetActive(false);
        helpHand.gameObject.SetActive(false);
        dialog.gameObject.SetActive(false);
        tapToContinue.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        MapController.RotateMap(0.2f, 0.1f);

        ImageLoader imgLoader = girl.GetComponent <ImageLoader>();

        // Without an ImageLoader on the character, the dialog is never shown and phase stays 0, so
        // the close handler does nothing.
        if (imgLoader != null)
        {
            girl.gameObject.SetActive(false);
            girl.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            imgLoader.isShowImmediate = true;
            imgLoader.ShowImage(delegate ()
            {
                girl.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                // Waits 0.6 s after the image load callback before revealing the character and the
                // dialog.
                Timer.Add(0.6f, delegate()
                {
                    girl.gameObject.SetActive(true);
                    dialog.gameObject.SetActive(true);
                    dialog.ShowContent(null);

                    girl.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                    Timer.Add(0.6f, (float anim) =>
                    {
                        girl.color = new Color(1.0f, 1.0f, 1.0f, anim);
                    },
                    delegate()
                    {
                        girl.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    });

                    phase = 1;

                    Timer.Add(-2.0f, 0.6f, delegate (float anim)
                    {
                        tapToContinue.color = new Color(1.0f, 1.0f, 1.0f, anim);
                    },
                    delegate ()
                    {
                        tapToContinue.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        isCanBeClosed = true;
                    });

                    // The hint is forced transparent again right after its fade timer is added, so
                    // it shows only through that timer.
                    tapToContinue.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

                    ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G38ShowBossGuide);
                });
            });
        }

        // Released in OnFinishHiding, so the map wheel stays locked for the whole guide, including
        // the boss marker step.
        MapController.isWheelControlLocked = true;
        HandleBackAction();
    }

    public void OnCloseBossMarkerClick()
    {
        if (phase == 1 && isCanBeClosed)
        {
            phase = 2;

            dialog.HideContent(delegate()
            {
                ShowBossMarker();
                dialog.gameObject.SetActive(false);
            });

            // The character is made fully opaque first, so the 0.6 s fade-out always starts from
            // alpha 1.
            girl.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

            Timer.Add(0.6f, delegate (float anim)
            {
                girl.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - anim);
            },
            delegate ()
            {
                girl.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            });

            HandleBackAction();

            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G39CloseBossGuide);
        }
    }

    void ShowBossMarker()
    {
        // Rotates toward the boss point's y minus 0.4. The marker button and hand appear only
        // after the rotation completes, so they match the final map position.
        MapController.RotateMap(0.1f, MapCatalog.GetPoint(GuideShowBossAndStartBattleLayer.bossMarkerName).position.y - 0.4f, delegate()
        {
            bossMarkerButton.gameObject.SetActive(true);
            helpHand.gameObject.SetActive(true);
            helpHand.HideHand();
            helpHand.StartUsualClickAnimation();

            ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G40TapBossMarker);
        });
    }

    public void OnBossMarkerClick()
    {
        bossMarkerButton.gameObject.SetActive(false);
        helpHand.StartHidingAnimation();
        // Opens the boss point's interface before this layer hides and the next guide overlay
        // takes over.
        MapInfo.ProcessInterface(GuideShowBossAndStartBattleLayer.bossMarkerName);

        HandleBackAction();
        Hide();
        Show <GuideMaster_0_overlay>();

        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G41ShowBoss);
    }

    protected override void OnFinishHiding()
    {
        MapController.isWheelControlLocked = false;
    }

    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }

    protected override void OnResize()
    {
        helpText.fontSize = DynamicFont.GetFontSizeByAspect(35f, 40f);
    }
}
