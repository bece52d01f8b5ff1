/*
 * Fills one row of a clan member list and handles that row's kick and profile buttons.
 * SetRowValues must run first: it stores the member and board position that the button handlers
 * later read, and it shows rank, movement, battle stats and avatar. Confirming a kick sends a kick
 * command, then fetches the clan info again and rebuilds ClanMembersLayer from it, so the list is
 * redrawn from server data rather than edited in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClanMemberRowComponent : ScrollElement {
    public ImageLoader positionImage;
    public Text positionLabel;
    public Text allBattlesCountLabel;
    public Text	winCountLabel;
	public Text clanPointsLabel;
    public Text userNameText;
    public AvatarComponent avatarComponent;
    public GameObject kickButtonObject;
    public GameObject profileButtonObject;
    public GameObject baseBackground;
    public GameObject alterBackground;
    public Text kickButtonText;
    public GameObject moveUpObject;
    public GameObject moveDownObject;
    public Text moveUpText;
    public Text moveDownText;
    /// <summary>
    /// Member shown by this row, assigned in SetRowValues and read by OnKickConfirm,
    /// OnKickButtonClick and OnProfileButtonClick, so those buttons act on the last member
    /// assigned.
    /// </summary>
    private ClanMember memberData;
    /// <summary>
    /// Board rank of the row; -1 hides both the rank image and the rank label.
    /// </summary>
    private int positionInBoard;
    public void SetRowValues(int _position, ClanMember _memberData, bool isCanShowKickButton) {
        memberData = _memberData;
        positionInBoard = _position;
        UpdatePositionObjectAndMesh();
        SetMoveText(memberData.boardPositionChange);
        // Total battles is wins plus losses, e.g. 12 wins and 5 losses show 17.
        allBattlesCountLabel.text = (memberData.winCount + memberData.loseCount).ToString();
        winCountLabel.text = memberData.winCount.ToString();
		clanPointsLabel.text = memberData.clanGlory.ToString();
        userNameText.text = memberData.nickname;
        avatarComponent.avatarData = memberData.avatar;
        avatarComponent.titleId = memberData.titleId;
        avatarComponent.UpdateImages();

        // The kick button is hidden on the player's own row, or whenever the caller disallows
        // kicking.
        if(memberData.userId == ConnectionManager.ClientToken || !isCanShowKickButton){
            kickButtonObject.SetActive(false);
        }
        // The player's own row keeps alterBackground and every other row keeps baseBackground, so
        // the local player's row looks different.
        if(memberData.userId == ConnectionManager.ClientToken){
            baseBackground.SetActive(false);
        }else{
            alterBackground.SetActive(false);
        }
        if(memberData.userId == ConnectionManager.ClientToken){
            profileButtonObject.SetActive(false);
        }
    }

    public void OnKickConfirm() {
        // Sends the kick with the current clan id, the kicked member's id and the acting player's
        // token as the executive user.
        ServerOperations.CallUniversallCommand("process_kick_player", 
            new string[] { 
                "clan_id",
                "user_id",
                "executive_user_id"
            },
            new string[] { 
                ClanMenu.currentClan.id.ToString(),
                memberData.userId.ToString(),
                ConnectionManager.ClientToken.ToString()
            },
            delegate (string response) {
                // The kick response is only logged; the clan refresh below runs whatever the
                // response says.
                Debug.Log(response);
                // The clan is fetched again only after the kick reply arrives, so the rebuilt
                // member list reflects the server state after the kick.
                ServerOperations.CallUniversallCommand("get_clan_info", 
                    new string[] { 
                        "clan_id",
                        "members_info"
                    },
                    new string[] { 
                        ClanMenu.currentClan.id.ToString(),
                        string.Empty
                    },
                    delegate (string response2) {
                        IDictionary jsonDictionary = (IDictionary)MiniJSON_dortador.jsonDecode(response2);
                        ClanMenu.currentClan.SetInfo(jsonDictionary);
                        ClanMembersLayer.instance.SetClan(ClanMenu.currentClan);
                    }
                );
            }
        );
    }

    public void OnKickButtonClick() {
        // The confirmation text is the member nickname followed by the localized exclusion
        // question; Yes runs OnKickConfirm and No passes no callback.
        DialogLayer.ShowWithText2Buttons(memberData.nickname + " " + Localizations.GetString(LocalizationEnum.menu_clan_member_confirm_exclusion), OnKickConfirm, null, Localizations.GetString(LocalizationEnum.dialog_button_yes), Localizations.GetString(LocalizationEnum.dialog_button_no), true);          
    }
    
    public void OnProfileButtonClick() {
        OtherPlayerProfileMenu.ShowOtherPlayerInfo(memberData.userId);
    }


    private void UpdatePositionObjectAndMesh() {
        // Ranks below 4 use a prize image, e.g. rank 2 loads "prize_position_2"; rank 7 shows the
        // label "7"; -1 hides both.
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
    
    public void SetMoveText(int moveCount) {
        moveUpText.gameObject.SetActive(false);
        moveUpObject.SetActive(false);
        moveDownText.gameObject.SetActive(false);
        moveDownObject.SetActive(false);
        // Positive changes show the up marker with the count and negative ones show the down
        // marker with the absolute value, e.g. -3 shows down with "3"; 0 leaves all four hidden.
        if(moveCount > 0){
            moveUpObject.SetActive(true);
            moveUpText.gameObject.SetActive(true);
            moveUpText.text = moveCount.ToString();
        }else if(moveCount < 0){
            moveDownObject.SetActive(true);
            moveDownText.gameObject.SetActive(true);
            moveDownText.text = Mathf.Abs(moveCount).ToString();
        }
    }
}
