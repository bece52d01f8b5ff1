/*
 * Presents random multiplayer mode with a dialog and a character image, then reveals the
 * multiplayer map point. The "tap to continue" text fades in first, and only after that fade can
 * the back action or the close button start closing. Closing fades the character and hides the
 * dialog. It then rotates the map to the first existing "Multiplayer_i" point, marks the
 * presentation guide state as 2, pops the marker in and hides the layer. Once hiding finishes, the
 * guide sequence loop continues.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;

public class GuideRandomModePresentLayer : BaseLayer
{
    public Text helpText;
    public Text tapToContinueText;
    public DialogComponent dialog;
    public Image girl;

    /// <summary>
    /// Set once the tap-to-continue fade completes, and read together with state to gate closing.
    /// </summary>
    bool isCanBeClosed;
    /// <summary>
    /// 0 while waiting for the player, and 1 once closing has started.
    /// </summary>
    int state;

	protected override void Init()
    {
        depth_level = 30;

        state = 0;
        isCanBeClosed = false;
    }

    protected override void OnShow()
    {
        OnResize();

        HandleBackAction();

        dialog.ShowContent(null);

        // The hint starts fully transparent. The timer's anim value drives its alpha, and the
        // completion callback snaps it to opaque.
        tapToContinueText.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        Timer.Add(-3.0f, 0.6f, delegate (float anim) 
        {
            tapToContinueText.color = new Color(1.0f, 1.0f, 1.0f, anim);
        },
        delegate ()
        {
            tapToContinueText.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            isCanBeClosed = true;
        });

        ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G83MultiplayerGuide);

		AppsFlyerComponent.SendTutorialComplete();
    }

    protected override void OnFinishHiding()
    {
        GuideManager.GuidesSequenceLoop();
    }

    public override bool OnBackActionApply()
    {
        // Runs only after the fade-in. State becomes 1 as soon as closing starts, which blocks
        // later runs.
        if (isCanBeClosed && state == 0)
        {
            state = 1;

            Timer.Add(0.3f, delegate (float anim)
            {
                girl.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - anim);
            }, null);

            dialog.HideContent(delegate()
            {
                // Takes the lowest i in 0..9 that has a "Multiplayer_i" point and falls back to 1
                // if none exists. Example: only Multiplayer_3 exists, so pointIndex is 3.
                int pointIndex = 1;
                for (int i = 0; i < 10; ++i)
                {
                    if (MapCatalog.IsMapPointExist("Multiplayer_" + i))
                    {
                        pointIndex = i;
                        break;
                    }
                }

                string pointName = "Multiplayer_" + pointIndex;

                MapController.RotateMap(MapController.angle, MapCatalog.GetPoint(pointName).position.y, delegate()
                { 
                    PlayerData.preferences.guides.SetGuideState("RandomModePresentation", 2);
                    MapController.instance.UpdateVisibleObjects(); //Fix for adding point to list after guide

                    MapController.SetMarkerUnlockedAnimation(pointName);
                    GameObject guardianMarker = MapController.GetMarkerObject(pointName);
                    // The marker starts at zero scale so the timer below can grow it from nothing.
                    guardianMarker.transform.localScale = Vector3.zero;

                    Timer.Add(0.5f, delegate(float animationTime)
                    {
                        // The scale is sin(0.7πt) / sin(0.7πt at t = 1), which overshoots before
                        // settling. It is 0 at t = 0, about 1.10 at t = 0.5 (0.891 / 0.809), and
                        // exactly 1 at t = 1.
                        guardianMarker.transform.localScale = Vector3.one * (Mathf.Sin(animationTime * 0.7f * Mathf.PI) / Mathf.Sin(0.7f * Mathf.PI));
                    },
                    delegate()
                    {
                        MapController.AnimatePointChanges();
                    });

                    // Hide runs after the map rotation finishes, so OnFinishHiding continues the
                    // guide only once the point is in view.
                    Hide();

                    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideRandomBattle);

                    ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G84MultiplayerGClick);
                });
            });
        }
        return true;
    }

    /// <summary>
    /// Shares the back-action path, so the same fade and state gate apply.
    /// </summary>
    public void OnCloseButtonClick()
    {
        OnBackActionApply();
    }

    protected override void OnResize()
    {
        helpText.fontSize = DynamicFont.GetFontSizeByAspect(35f, 40f);
    }
}
