/*
 * Fills one row of a clan leaderboard from a decoded JSON dictionary and opens that clan's profile
 * when clicked. SetRowValues reads name, points, id, league, rank and flag from the row,
 * highlights the player's own clan, then updates the flag, laurels and rank marker.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class ClanRowComponent : ScrollElement {
    public Text clanPointsLabel;
    public Text clanNameText;
	public Text positionLabel;
	public ImageLoader positionImage;
	public ClanFlagNLeagueComponent flag_n_league;
    public GameObject profileButtonObject;
    public GameObject baseBackground;
    public GameObject alterBackground;
    private int primaryLeagueNumber;
    private int secondaryLeagueNumber;
    private int positionInBoard;
    /// <summary>
    /// Starts at -1 and is replaced by the row's id; OnClanProfileButtonClick opens whatever id is
    /// stored.
    /// </summary>
    private int clanId = -1;

    public void SetRowValues(int position, IDictionary rowData) {
        positionInBoard = position;
		positionLabel.text = position.ToString();

        clanNameText.text = (string)rowData["clan_name"];
        // Numbers in the decoded row are cast through double before int, e.g. 1250.0 becomes 1250;
        // a missing key or a value of another type throws.
        clanPointsLabel.text = ((int)(double)rowData["clan_points"]).ToString();
        clanId = (int)(double)rowData["id"];

        primaryLeagueNumber = (int)(double)rowData["league"];
		secondaryLeagueNumber = (int)(double)rowData["rank"];
		// The row of the player's own clan keeps alterBackground; other rows keep baseBackground.
		if(clanId == PlayerData.preferences.clanId) {
            baseBackground.SetActive(false);
        }else {
            alterBackground.SetActive(false);
        }

		flag_n_league.SetFlagData(new ClanFlagData((IDictionary)rowData["flag_data"]));
		flag_n_league.SetLeagueNRank(primaryLeagueNumber, secondaryLeagueNumber);

        UpdateLaurels();
        UpdatePositionObjectAndMesh();
    }
        
    public void OnClanProfileButtonClick(){
        ClanMenu.ShowClan(clanId, ClanMenu.MenuType.MainProfile, false);
    }

	private void UpdateLaurels() {
		// The flag component gets a zero-based position, so board position 1 is passed as 0.
		flag_n_league.SetLeaderboardPosition(positionInBoard - 1);
    }

    private void UpdatePositionObjectAndMesh() {
        // Positions below 4 except -1 load a prize image, e.g. 3 loads "prize_position_3"; higher
        // positions show the number and -1 hides both.
        if(positionInBoard < 4 && positionInBoard != -1) {
            positionImage.gameObject.SetActive(true);
            positionLabel.gameObject.SetActive(false);
            positionImage.imageName = "prize_position_" + positionInBoard.ToString();
            positionImage.ShowImage();
        } else {
            positionImage.gameObject.SetActive(false);
            if(positionInBoard != -1) {
                positionLabel.gameObject.SetActive(true);
                positionLabel.text = positionInBoard.ToString();
            } else {
                positionLabel.gameObject.SetActive(false);
            }
        }
    }
}
