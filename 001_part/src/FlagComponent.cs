/*
 * Drives a player's banner UI. UpdateContent pushes the public title, gender, avatar, color and
 * form settings into the ribbon, crown, avatar, clan and image-loader children. UpdateFlagColor
 * tints the colored parts and picks black or white text from the flag color's brightness. The
 * colored body and the name start transparent in Awake and then follow the alpha of
 * leftColoredBottomPart as it fades in. Clicking toggles between a short and a tall body through
 * Expand and Collapse, which share the private start/end height and alpha fields with
 * ExpandAnimation and TransparentAnimation and use isExpandAnimationPlaying to refuse overlapping
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagComponent : MonoBehaviour {
	public int titleId;
	/// <summary>
	/// Backing field for colorId; writing it directly does not refresh color_rgb, only the colorId
	/// setter does.
	/// </summary>
	public int _colorId;
	public Color32 color_rgb;
	public int flagFormId;
	public AvatarData avatarData;
	public string playerName;
	public bool isMonsterFlag;
	public bool isExpanded;
	public bool is_male = true;
	public bool isLeftSidedAvatar = true;
	public bool isFlagClickable = true;
	// FLAG PARTS SECTION
	public ImageLoader leftTiledPart;
	public ImageLoader rightTiledPart;
	public ImageLoader leftBottomPart;
	public ImageLoader rightBottomPart;
	public ImageLoader leftColoredBottomPart;
	public ImageLoader rightColoredBottomPart;
	public Image mainColoredPart;
	public Text playerNameText;

	public TitleRibbon titleRibbonScript;
	public PetOnRibbon petScript;
	public AvatarComponent avatarComponent;
    public RectTransform avatarImage;
	public CrownComponent crownComponent;
    // END OF FLAG PARTS SECTION

    // CLAN FLAG PARTS SECTION
    public ClanFlagComponent clanFlagComponent;
	public GameObject clanLabel;
	public Text clanLabelText;
    public Text clanNameText;
	public ImageLoader clanLeftBand;
	public ImageLoader clanRightBand;
    // END OF CLAN FLAG PARTS SECTION

    // SCORE PARTS SECTION

    public Text allScoreScript;
	public Text allWinsScript;
	public Text allBattlesScript;
	public Text scorePerTitleScript;
	public Text winsPerTitleScript;
	public Text battlesPerTitleScript;
	public ImageLoader[] scoreIcons;

	public ImageLoader totalLeftBand;
	public ImageLoader totalRightBand;
	public Text totalLabel;

	// END OF SCORE PARTS SECTION
	public bool isNeedUpdateAtStart = true;
	public float maxHeight = 780;
    public GameObject expandedContentObject;
    public RectTransform colliderTransform;
	// PRIVATE VARS SECTION
	float startColoredPartHeight = 68.8f;
	float endColoredPartHeight = 648;
	float startColliderHeight = 323;
	float endColliderHeight = 805;
	float endAlpha = 1;
	bool isExpandAnimationPlaying = false;
	// END OF PRIVATE VARS SECTION
	// GUARDIAN SECTION
	public bool isGuardianFlag = false;
	float startAlpha;
	/// <summary>
	/// Gathered from the expanded content when it is shown or hidden; TransparentAnimation iterates
	/// it, so it must be filled before that method runs.
	/// </summary>
	CanvasRenderer[] renderersInChildren;
	// END OF GUARDIAN SECTION
	// PUBLIC METHODS SECTION
	public int colorId
	{
		get
		{
			return _colorId;
		}
		set
		{
			_colorId = value;
			// Looks the color up by index in AvatarComponent.flagColors and changes only
			// color_rgb, so UpdateFlagColor must run afterwards for the flag to show it.
			color_rgb = AvatarComponent.flagColors[_colorId];
		}
	}
	public int AllScore
	{
		get
		{
			// The label text is the only storage: each getter parses it back, so a label whose
			// text is not an integer makes int.Parse throw, including inside the comparison in
			// SetNewScoreData.
			return int.Parse(allScoreScript.text);
		}
		set
		{
			allScoreScript.text = value.ToString();
		}
	}

	public int AllWins
	{
		get
		{
			return int.Parse(allWinsScript.text);
		}
		set
		{
			allWinsScript.text = value.ToString();
		}
	}

	public int AllBattles
	{
		get
		{
			return int.Parse(allBattlesScript.text);
		}
		set
		{
			allBattlesScript.text = value.ToString();
		}
	}

	public int ScorePerTitle
	{
		get
		{
			return int.Parse(scorePerTitleScript.text);
		}
		set
		{
			scorePerTitleScript.text = value.ToString();
		}
	}

    public int WinsPerTitle
    {
        get
        {
            return int.Parse(winsPerTitleScript.text);
        }
        set
        {
            winsPerTitleScript.text = value.ToString();
        }
    }

    public int BattlesPerTitle
    {
        get
        {
            return int.Parse(battlesPerTitleScript.text);
        }
        set
        {
            battlesPerTitleScript.text = value.ToString();
        }
    }
    // END OF PUBLIC METHODS SECTION
    void Awake()
    {
        // Body and name start fully transparent; the handler below copies every alpha change of
        // leftColoredBottomPart onto both, so they fade in together with that image.
        Color color = mainColoredPart.color;
        color.a = 0;
        mainColoredPart.color = color;
        color = playerNameText.color;
        color.a = 0;
        playerNameText.color = color;
        leftColoredBottomPart.onChangeAlphaEvent += delegate (float newAlpha) {
            Color currentColor = mainColoredPart.color;
            currentColor.a = newAlpha;
            mainColoredPart.color = currentColor;
            currentColor = playerNameText.color;
            currentColor.a = newAlpha;
            playerNameText.color = currentColor;
        };
        // CLEARING CLAN FLAG IF ITS NOT NECESSARY
        if (clanNameText != null)
        {
            clanNameText.text = string.Empty;
        }
        if (clanFlagComponent != null)
        {
            clanFlagComponent.flagData = null;
        }
    }

    void Start()
    {
        // When false, nothing is drawn until a caller runs UpdateContent after filling the public
        // fields.
        if(isNeedUpdateAtStart == true)
        {
            UpdateContent();
        }
    }

    /// <summary>
    /// Children are written only when their inputs differ from what they already hold, which avoids
    /// reloading images; the crown is redrawn on every call and the flag form images are always
    /// reloaded.
    /// </summary>
    public void UpdateContent()
    {
        // Set unconditionally, even when the avatar is not redrawn below.
        avatarComponent.isGuardian = isGuardianFlag;
        UpdateName();
        UpdateFlagColor();

        // LET'S SET TITLE_ID TO THE TITLE RIBBON
        if (titleRibbonScript.titleId != titleId || titleRibbonScript.is_male != is_male)
        {
            // Title and gender travel together; a change in either reloads the ribbon images.
            titleRibbonScript.titleId = titleId;
            titleRibbonScript.is_male = is_male;
            titleRibbonScript.UpdateImages();
        }
        // LET'S SET TITLE_ID TO CROWN COMPONENT
        if (!isMonsterFlag)
        {
            if (crownComponent.titleId != titleId)
            {
                crownComponent.titleId = titleId;
            }
        }
        else
        {
            // Monster flags always show the crown for title 1, whatever titleId holds.
            crownComponent.titleId = 1;
        }
        crownComponent.UpdateImages();
        // LET'S UPDATE AVATAR COMPONENT
        if (avatarComponent.avatarData.type != avatarData.type
            || avatarComponent.titleId != titleId
            || avatarComponent.avatarData.id != avatarData.id
            || avatarComponent.avatarData.colorId != avatarData.colorId
            || avatarComponent.isNeedUseMonsterShields != isMonsterFlag
            || !avatarComponent.isFirstUpdateSuccess)
        {
            // isLeftSide is copied here but is not among the checks above, so changing
            // isLeftSidedAvatar alone does not redraw the avatar; while isFirstUpdateSuccess is
            // false the avatar is redrawn on every call.
            avatarComponent.avatarData = avatarData;
            avatarComponent.titleId = titleId;
            avatarComponent.isLeftSide = isLeftSidedAvatar;
            avatarComponent.isNeedUseMonsterShields = isMonsterFlag;
            avatarComponent.UpdateImages();
        }
        // LET'S UPDATE FLAG PARTS
        UpdateFlagForm();
        // LET'S UPDATE CLAN FLAG (CLAN PLACES ONLY)
        if (clanNameText != null && clanFlagComponent != null)
        {
            // Awake clears the clan name and emblem data, so the name, its label and the emblem
            // stay hidden unless a caller fills them between Awake and this call.
            if(clanNameText.text == string.Empty)
            {
                clanNameText.gameObject.SetActive(false);
                clanLabel.SetActive(false);
            }
            else
            {
                clanNameText.gameObject.SetActive(true);
                clanLabel.SetActive(true);
            }
            if (clanFlagComponent.flagData == null)
            {
                clanFlagComponent.gameObject.SetActive(false);
            }
            else
            {
                clanFlagComponent.gameObject.SetActive(true);
                clanFlagComponent.UpdateImages();
            }
        }
    }

    public void UpdateName()
    {
        if(playerNameText != null)
        {
            playerNameText.text = playerName;
        }
    }

    public void UpdateFlagForm()
   	{
		// Both bottom pieces use the form image and both colored pieces its back image, e.g.
		// flagFormId 3 gives "flag_new_3" and "flag_new_back_3"; each piece is set to size 1 in
		// its load callback, after the image is shown.
		leftBottomPart.imageName = "flag_new_" + flagFormId;
		leftBottomPart.isShowImmediate = true;
		leftBottomPart.ShowImage(delegate {
			leftBottomPart.SetImageSize(1);
		});

		rightBottomPart.imageName = "flag_new_" + flagFormId;
		rightBottomPart.isShowImmediate = true;
		rightBottomPart.ShowImage(delegate {
			rightBottomPart.SetImageSize(1);
		});

		leftColoredBottomPart.imageName = "flag_new_back_" + flagFormId;
		leftColoredBottomPart.isShowImmediate = true;
		leftColoredBottomPart.ShowImage(delegate {
			leftColoredBottomPart.SetImageSize(1);
		});

		rightColoredBottomPart.imageName = "flag_new_back_" + flagFormId;
		rightColoredBottomPart.isShowImmediate = true;
		rightColoredBottomPart.ShowImage(delegate {
			rightColoredBottomPart.SetImageSize(1);
		});
	}

	public void LerpFlagColor(Color32 newColor)
	{
		// The start color is captured once, so every tick blends from the same origin by the
		// progress the timer passes; 0.5 gives the midpoint. colorId is not changed, so it no
		// longer matches color_rgb afterwards.
		Color32 oldColor = color_rgb;
		Timer.Add(0.25f, delegate(float animationTime) {
			color_rgb = Color32.Lerp(oldColor, newColor, animationTime);
			UpdateFlagColor();
		}, null);
	}

	public void UpdateFlagColor()
	{
		// Alphas are read first and reapplied, so recoloring never undoes the fade driven by the
		// Awake handler.
		Color newColor = color_rgb;
        Color oldColor = mainColoredPart.color;
        newColor.a = oldColor.a;
        float nameAlpha = playerNameText.color.a;
        mainColoredPart.color = newColor;
		leftColoredBottomPart.SetImageColor(color_rgb);
		rightColoredBottomPart.SetImageColor(color_rgb);

		// Weighted brightness ranging from 0 to 3.6; above 2 the text turns black. White
		// 255,255,255 gives 1.2+1.4+1 = 3.6 (black text), yellow 255,255,0 gives 2.6 (black), pure
		// red 255,0,0 gives 1.2 (white).
		float grayScaleValue = (float)color_rgb.r / 255f * 1.2f +
            (float)color_rgb.g / 255f * 1.4f +
            (float)color_rgb.b / 255f;

		bool isNeedBlackText = grayScaleValue > 2;

        // SPECIAL CASE FIX (HAVE FOUND OUT COMPONENT HARDCODES)
        if (color_rgb.r == 255 && color_rgb.g == 110 && color_rgb.b == 155)
        {
            // This exact color keeps white text; it scores about 1.2+0.60+0.61 = 2.41 and would
            // otherwise get black.
            isNeedBlackText = false;
        }

		if(isNeedBlackText)
		{
			playerNameText.color = Color.black;

			totalLeftBand.SetImageColor(Color.black);
			totalRightBand.SetImageColor(Color.black);
			totalLabel.color = Color.black;

			allScoreScript.color = Color.black;
			allWinsScript.color = Color.black;
			allBattlesScript.color = Color.black;

			scorePerTitleScript.color = Color.black;
			winsPerTitleScript.color = Color.black;
            battlesPerTitleScript.color = Color.black;
            // Clan parts exist only on clan layouts; whenever clanLabelText is set, the other
            // three clan fields are used as well.
            if (clanLabelText != null)
            {
                clanLabelText.color = Color.black;
                clanNameText.color = Color.black;
                clanLeftBand.SetImageColor(Color.black);
                clanRightBand.SetImageColor(Color.black);
            }
			for(int n = 0; n < scoreIcons.Length; n++)
			{
				scoreIcons[n].SetImageColor(Color.black);
			}
		}
		else
		{
			playerNameText.color = Color.white;

            totalLeftBand.SetImageColor(Color.white);
            totalRightBand.SetImageColor(Color.white);
            totalLabel.color = Color.white;

			allScoreScript.color = Color.white;
            allWinsScript.color = Color.white;
			allBattlesScript.color = Color.white;

			scorePerTitleScript.color = Color.white;
			winsPerTitleScript.color = Color.white;
			battlesPerTitleScript.color = Color.white;
            if (clanLabelText != null)
            {
                clanLabelText.color = Color.white;
                clanNameText.color = Color.white;
                clanLeftBand.SetImageColor(Color.white);
                clanRightBand.SetImageColor(Color.white);
            }
            for (int n = 0; n < scoreIcons.Length; n++)
			{
				scoreIcons[n].SetImageColor(Color.white);
			}
		}
        // GUARDIAN COLOR FIX
        if(isGuardianFlag)
        {
            // Guardian flags always get a black name, overriding the brightness choice; the score
            // and clan text keep that choice.
            playerNameText.color = Color.black;
        }
        // Restores the alpha read at the top, since the assignments above wrote fully opaque
        // colors.
        Color nameColor = playerNameText.color;
        nameColor.a = nameAlpha;
        playerNameText.color = nameColor;
	}

	/// <summary>
	/// Runs only from the collapsed, idle state. Outside play mode it jumps straight to the end; in
	/// play mode it grows the body over 0.25 s, then shows the content and fades it in over another
	/// 0.25 s, and only then marks the flag expanded and idle.
	/// </summary>
	public void Expand()
	{
        if (isExpanded == false && isExpandAnimationPlaying == false)
        {
            // The tall body follows maxHeight with the collider always 25 taller; the short body
            // is 117.6 with a 323 collider.
            startColoredPartHeight = 117.6f;
            endColoredPartHeight = maxHeight;
            startColliderHeight = 323;
            endColliderHeight = maxHeight + 25;
            if (Application.isPlaying == false)
            {
                ExpandAnimation(1);
                startAlpha = 0;
                endAlpha = 1;
                expandedContentObject.SetActive(true);
                // Includes inactive children, so renderers under hidden objects also receive the
                // alpha.
                renderersInChildren = expandedContentObject.GetComponentsInChildren<CanvasRenderer>(true);
                TransparentAnimation(1);
                isExpanded = true;
            }
            else
            {
                isExpandAnimationPlaying = true;
                Timer.Add(0.25f, ExpandAnimation, delegate
                {
                    expandedContentObject.SetActive(true);
                    renderersInChildren = expandedContentObject.GetComponentsInChildren<CanvasRenderer>(true);
                    // TransparentAnimation(1) lands exactly on endAlpha, so this first sets every
                    // renderer to 0 before the content is seen; the 0 to 1 fade then starts.
                    endAlpha = 0;
                    TransparentAnimation(1);
                    startAlpha = 0;
                    endAlpha = 1;
                    Timer.Add(0.25f, TransparentAnimation, delegate
                    {
                        isExpanded = true;
                        isExpandAnimationPlaying = false;
                    });
                });
            }
        }
	}

	/// <summary>
	/// Mirror of Expand: fade the content out, hide it, then shrink; in play mode isExpanded turns
	/// false only after both 0.25 s stages finish.
	/// </summary>
	public void Collapse()
	{
        if (isExpanded == true && isExpandAnimationPlaying == false)
        {
            startColoredPartHeight = maxHeight;
            endColoredPartHeight = 117.6f;
            startColliderHeight = maxHeight + 25;
            endColliderHeight = 323;

            startAlpha = 1;
            endAlpha = 0;
            if (Application.isPlaying == false)
            {
                // Gathered here if no earlier Expand filled the list, because TransparentAnimation
                // needs it.
                if (renderersInChildren == null || renderersInChildren.Length == 0)
                {
                    renderersInChildren = expandedContentObject.GetComponentsInChildren<CanvasRenderer>(true);
                }
                TransparentAnimation(1);
                ExpandAnimation(1);
                expandedContentObject.SetActive(false);
                isExpanded = false;
            }
            else
            {
                isExpandAnimationPlaying = true;
                renderersInChildren = expandedContentObject.GetComponentsInChildren<CanvasRenderer>(true);
                Timer.Add(0.25f, TransparentAnimation, delegate
                {
                    expandedContentObject.SetActive(false);
                    Timer.Add(0.25f, ExpandAnimation, delegate
                    {
                        isExpanded = false;
                        isExpandAnimationPlaying = false;
                    });
                });
            }
        }
    }

	public void SetFlagMaxHeight(float newValue)
	{
		maxHeight = newValue;
		// A collapsed flag only stores the value, which takes effect at the next Expand.
		if(isExpanded)
		{
			mainColoredPart.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(300, maxHeight);
			colliderTransform.sizeDelta = new Vector2(312, maxHeight + 25);
		}
	}

	public void InstantExpand()
	{
		// ExpandAnimation(1) lands on the end values, so the body becomes 117.6 and the collider
		// 323 at once; the alpha range is only stored for a later TransparentAnimation, and
		// isExpanded is left unchanged.
		startColoredPartHeight = maxHeight;
		endColoredPartHeight = 117.6f;
		startColliderHeight = maxHeight + 25;
		endColliderHeight = 323;
		
		startAlpha = 1;
		endAlpha = 0;
		ExpandAnimation(1);
	}
	
	public void ExpandAnimation(float animationTime)
	{
		// Mathf.Lerp clamps progress to 0..1, so 1 gives the end height exactly; e.g. 117.6 to 780
		// at 0.5 gives 448.8. Widths stay fixed at 300 for the body and 312 for the collider.
		float newHeight = Mathf.Lerp(startColoredPartHeight, endColoredPartHeight, animationTime);
		float newColliderHeight = Mathf.Lerp(startColliderHeight, endColliderHeight, animationTime);
		mainColoredPart.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(300, newHeight);
        colliderTransform.sizeDelta = new Vector2(312, newColliderHeight);
	}

	public void TransparentAnimation(float animationTime)
	{
		// SmoothStep eases in and out and returns endAlpha at progress 1; null entries, such as
		// renderers destroyed since the list was gathered, are skipped.
		float newAlpha = Mathf.SmoothStep(startAlpha, endAlpha, animationTime);
		for(int n = 0; n < renderersInChildren.Length; n++)
		{
            CanvasRenderer currentRenderer = renderersInChildren[n];
            if(currentRenderer != null)
            {
                currentRenderer.SetAlpha(newAlpha);
            }
        }
	}

	public void SetNewScoreData(int newScoreCount, int newWinCount, int newLoseCount, int newScoreCountPerTitle, int newWinCountPerTitle, int newLoseCountPerTitle)
	{
        // Returns early when nothing differs. Battle counts are not passed in but derived as wins
        // plus losses, e.g. 7 wins and 3 losses store 10 battles.
        if (newScoreCount == AllScore &&
            newWinCount == AllWins &&
            newLoseCount + newWinCount == AllBattles &&
            newScoreCountPerTitle == ScorePerTitle &&
            newWinCountPerTitle == WinsPerTitle &&
            newLoseCountPerTitle + newWinCountPerTitle == BattlesPerTitle)
        {
            return;
        }

        AllScore = newScoreCount;
        AllWins = newWinCount;
        AllBattles = newLoseCount + newWinCount;

        ScorePerTitle = newScoreCountPerTitle;
        WinsPerTitle = newWinCountPerTitle;
        BattlesPerTitle = newLoseCountPerTitle + newWinCountPerTitle;
    }

	public void OnFlagClicked()
	{
		if(isFlagClickable)
		{
			// Expand and Collapse ignore the call while an animation runs, so clicks during one do
			// nothing.
			if(isExpanded)
			{
				Collapse();
			}
			else
			{
				Expand();
			}
		}
	}
}
