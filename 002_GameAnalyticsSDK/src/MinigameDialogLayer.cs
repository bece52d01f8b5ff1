/*
 * Runs a 3x3 tile-flipping puzzle. Tapping a tile flips it and up to four orthogonal neighbours,
 * and each flip is animated by squeezing one face to zero width while the other grows. touchMap
 * holds each cell's logical state, and touchMapAnimation holds a per-cell timer that Update moves
 * toward 0.25 seconds or 0, repainting as it goes. Showing the layer scrambles the grid with 100
 * random taps.
 */
using System;
using UnityEngine;

public class MinigameDialogLayer : BaseLayer
{
    private const float animationTime = 0.25f;

    public DialogComponent contentScript;
    public ImageLoader[] frontSideImage = new ImageLoader[9];
    public ImageLoader[] backSideImage = new ImageLoader[9];

    /// <summary>
    /// Cell (x, y) is stored at index x*3 + y; true means the front side is showing.
    /// </summary>
    private bool[] touchMap = new bool[9];
    /// <summary>
    /// Seconds from 0 to animationTime. A value of 0 shows the back face at full width, and
    /// animationTime shows the front.
    /// </summary>
    private float[] touchMapAnimation = new float[9];

    public void OnButtonClick(int num)
    {
        // The button number maps to x = num / 3 and y = num % 3, so 5 becomes (1, 2), matching the
        // storage index.
        this.SwitchSide(num / 3, num % 3);
        this.PaintButtons();
    }

    protected override void Init()
    {
        this.depth_level = 30;
    }

    void Awake()
    {
        this.HandleBackAction();
    }

    public void OnBackPressed()
    {
        CloseDialog();
    }

    public override bool OnBackActionApply()
    {
        CloseDialog();
        return true;
    }

    public void CloseDialog(Action onClose = null)
    {
        contentScript.ResetTrackedRenderers();
        contentScript.HideContent(() =>
        {
            Hide();
            if (onClose != null)
            {
                onClose();
            }
        });
    }

    void Update()
    {
        // A cell's timer moves only while it differs from its target and is clamped to the range,
        // so settled cells are not repainted.
        for (int i = 0; i < touchMapAnimation.Length; i++)
        {
            if (touchMap[i] == true)
            {
                if (touchMapAnimation[i] < animationTime)
                {
                    touchMapAnimation[i] += Time.deltaTime;
                    if (touchMapAnimation[i] > animationTime)
                    {
                        touchMapAnimation[i] = animationTime;
                    }

                    PaintButtons(i);
                }
            }
            else
            {
                if (touchMapAnimation[i] > 0f)
                {
                    touchMapAnimation[i] -= Time.deltaTime;
                    if (touchMapAnimation[i] < 0f)
                    {
                        touchMapAnimation[i] = 0f;
                    }

                    PaintButtons(i);
                }
            }
        }
    }

    private void PaintButtons(int i)
    {
        frontSideImage[i].gameObject.SetActive(touchMapAnimation[i] / animationTime > 0.5f);
        backSideImage[i].gameObject.SetActive(touchMapAnimation[i] / animationTime <= 0.5f);

        // With r = timer / 0.25, each face's x-scale is the square of 2*(0.5 - r) or 2*(r - 0.5),
        // capped at 1. Squaring makes both reach 0 at r = 0.5 and 1 at the ends; for example, r =
        // 0.25 gives the active back face a width of 0.25.
        float frontValue = Mathf.Min(1f, (0.5f - touchMapAnimation[i] / animationTime) * 2f);
        frontSideImage[i].transform.localScale = new Vector3(frontValue * frontValue, 1, 1);

        float backValue = Mathf.Min(1f, (-0.5f + touchMapAnimation[i] / animationTime) * 2f);
        backSideImage[i].transform.localScale = new Vector3(backValue * backValue, 1, 1);
    }

    protected override void OnShow()
    {
        OnResize();
        contentScript.ResetTrackedRenderers();
        contentScript.ShowContent(
                () =>
                {
                }
                );
        ShiftButtons();
    }

    private void ShiftButtons()
    {
        for (int i = 0; i < touchMap.Length; i++)
        {
            touchMap[i] = false;
            touchMapAnimation[i] = 0f;
        }

        // Scrambling with real taps keeps the puzzle in a state reachable from all-back. Because
        // the timers were zeroed first, Update animates every front cell in from the back.
        for (int i = 0; i < 100; i++)
        {
            this.SwitchSide(UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(0, 3));
        }
    }
    #region LeaderboardView

    public void ShowLeaderboardData()
    {
    }
    #endregion
    protected override void OnResize()
    {
    }

    //BUTTONS LOGIC
    private void PaintButtons()
    {
        // Sets only which face is active, without scaling, ahead of the animated repaint in
        // Update.
        for (int i = 0; i < touchMap.Length; i++)
        {
            frontSideImage[i].gameObject.SetActive(touchMap[i]);
            backSideImage[i].gameObject.SetActive(!touchMap[i]);
        }
    }

    private bool GetTouchVal(int x, int y)
    {
        // Coordinates outside the grid read as false, so taps on edges simply skip the missing
        // neighbours.
        if (x < 0 || x >= 3 || y < 0 || y >= 3)
        {
            return false;
        }

        int i = x * 3 + y;
        if (i >= 0 && i < touchMap.Length)
        {
            return touchMap[i];
        }

        return false;
    }

    private void SetTouchVal(int x, int y, bool value, bool central = false)
    {
        // Writes to coordinates outside the grid are dropped.
        if (x < 0 || x >= 3 || y < 0 || y >= 3) { return; }

        int i = x * 3 + y;
        if (i >= 0 && i <= touchMap.Length)
        {
            if (touchMap[i] != value)
            {
                touchMap[i] = value;
            }
        }
    }

    private void SwitchSide(int x, int y)
    {
        // Flips the tapped cell and its four neighbours, so a corner tap flips three cells, an
        // edge tap four and the centre five.
        SetTouchVal(x, y, !GetTouchVal(x, y), true);
        SetTouchVal(x + 1, y, !GetTouchVal(x + 1, y), false);
        SetTouchVal(x, y + 1, !GetTouchVal(x, y + 1), false);
        SetTouchVal(x - 1, y, !GetTouchVal(x - 1, y), false);
        SetTouchVal(x, y - 1, !GetTouchVal(x, y - 1), false);
    }
}
