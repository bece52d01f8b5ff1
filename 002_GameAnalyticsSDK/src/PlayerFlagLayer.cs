/*
 * Shows the local player's flag from PlayerData.preferences and slides it from x = 200 to x = -220
 * once its images are loaded. On the first show, Update waits until the left-bottom part and the
 * first clan icon report loaded. After that isFlagCreated stays true, so later shows animate
 * straight from OnShow.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerFlagLayer : BaseLayer 
{
	public FlagComponent flagComponent;
    private bool isFlagCreated;

    protected override void OnShow()
    {
        ((RectTransform)flagComponent.transform).anchoredPosition = new Vector2(200,520);
        PlayerData data = PlayerData.preferences;
        flagComponent.titleId = data.level;
        flagComponent.is_male = data.isMale == 1;
        flagComponent.avatarData = data.avatarData;
        flagComponent.playerName = data.playerName;
        flagComponent.colorId = data.flagColor;
        flagComponent.flagFormId = data.flagId;
        flagComponent.SetNewScoreData(data.leaderBoardScore, data.countWins, data.countLoses, data.mainBoardScorePerTitle, data.winCountPerTitle, data.loseCountPerTitle);

	    flagComponent.isMonsterFlag = false;


	    // A player in a clan gets the clan name and clan flag and a lower maximum flag height, 880
	    // instead of 1000.
	    if (data.clan != null)
	    {
		    flagComponent.clanNameText.text = data.clan.name;
		    flagComponent.clanFlagComponent.flagData = data.clan.flag;
		    flagComponent.SetFlagMaxHeight(880f);
	    }
	    else
	    {
		    flagComponent.clanNameText.text = string.Empty;
		    flagComponent.clanFlagComponent.flagData = null;
		    flagComponent.SetFlagMaxHeight(1000f);
	    }

        flagComponent.UpdateContent();

        if (isFlagCreated)
        {
            DisplayAnimated();
        }
    }

    private void DisplayAnimated()
    {
        float y = 520f;
        Timer.Add(-0.2f, 0.5f, (float animationTime) =>
        {
            // SmoothStep eases x from 200 to -220 while y stays at 520.
            float x = Mathf.SmoothStep(200f, -220, animationTime);
            ((RectTransform)flagComponent.transform).anchoredPosition = new Vector2(x, y);
        });
    }

    private void Update()
    {
        // Runs the animation once, after both images report loaded; the first clan icon is checked
        // even when the player has no clan.
        if (!isFlagCreated && flagComponent.leftBottomPart.isLoaded && flagComponent.clanFlagComponent.icons[0].isLoaded)
        {
            isFlagCreated = true;
            DisplayAnimated();
        }
    }
}
