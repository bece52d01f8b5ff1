/*
 * Draws a player's profile flag: avatar, crown, title ribbon, name, flag shape and color, and an
 * optional clan block. The two public SetData overloads turn different player records into one
 * private SetData. That method updates the sub-components, switches the layout between the clan
 * and no-clan variants, then applies the flag form and finally the color. UpdateFlagColor also
 * picks black or white text for contrast against the flag color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileFlagComponent : MonoBehaviour {
    public int flagFormId;
    public Color32 color_rgb;
	public AvatarComponent avatarComponent;
	public CrownComponent crownComponent;
	public TitleRibbon ribbonComponent;
	
	public RectTransform  mainPartTransform;
	
	public ClanFlagComponent clanFlagComponent;
	public Text playerNameLabel;
	public Text clanNameLabel;
	
	public ImageLoader leftBand, rightBand;
	public ImageLoader leftBottomPart, rightBottomPart;
	public ImageLoader leftColoredBottomPart, rightColoredBottomPart;
	public Image mainColoredPart;

	public void SetData(PlayerAdvance player){
		// Both overloads forward into the private SetData; the PlayerData version passes a null
		// clan flag when player.clan is null.
		SetData(player.avatarData, player.level, player.name, player.flagId, player.flagColor, player.clanId, player.clanName, player.clanFlagData, player.is_male);
	}
	
	public void SetData(PlayerData player){
		SetData(	player.avatarData, 
		         	player.level, 
		         	player.playerName, 
		         	player.flagId, 
		         	player.flagColor, 
		         	player.clanId, 
		        	player.clanName,
		           (player.clan != null)?player.clan.flag:null,
		         	player.isMale == 1
		         );
	}
	
	/// <summary>
	/// The player's level arrives here as titleId and drives the avatar, crown and ribbon alike.
	/// </summary>
	void SetData(AvatarData avatarData, int titleId, string playerName, int flagId, int flagColorId, int clanId, string clanName, ClanFlagData clanFlag, bool is_male){
		
		avatarComponent.avatarData = avatarData;
		avatarComponent.titleId = titleId;
		avatarComponent.UpdateImages ();
		
		crownComponent.titleId = titleId;
		crownComponent.UpdateImages ();
		
		ribbonComponent.titleId = titleId;
		ribbonComponent.is_male = is_male;
		ribbonComponent.UpdateImages ();
		
		playerNameLabel.text = playerName;
		
		flagFormId = flagId;
		// flagColorId indexes AvatarComponent.flagColors directly, so an id outside that array
		// throws.
		color_rgb = AvatarComponent.flagColors[flagColorId];
		
		// A clanId of -1 means no clan: the main part grows from 550 to 650 tall, the clan widgets
		// are hidden, and clanName and clanFlag are ignored.
		if(clanId != -1){
			mainPartTransform.sizeDelta = new Vector2(300,550);
			clanFlagComponent.gameObject.SetActive(true);
			
			clanNameLabel.gameObject.SetActive(true);
			rightBand.gameObject.SetActive(true);
			leftBand.gameObject.SetActive(true);
			
			clanNameLabel.text = clanName;
			clanFlagComponent.flagData = clanFlag;
			clanFlagComponent.UpdateImages();
		} else {
			mainPartTransform.sizeDelta = new Vector2(300,650);
			clanFlagComponent.gameObject.SetActive(false);
			
			clanNameLabel.gameObject.SetActive(false);
			rightBand.gameObject.SetActive(false);
			leftBand.gameObject.SetActive(false);
		}
		
		UpdateFlagForm();
        UpdateFlagColor();
	}
	public void UpdateFlagForm()
    {
        // Both bottom pairs use the same form id, with "flag_new_N" for the plain parts and
        // "flag_new_back_N" for the parts tinted by UpdateFlagColor; each resizes itself once its
        // image is shown.
        leftBottomPart.imageName = "flag_new_"+flagFormId.ToString();
        leftBottomPart.isShowImmediate = true;
        leftBottomPart.ShowImage(delegate {
            leftBottomPart.SetImageSize(1);
        });
        rightBottomPart.imageName = "flag_new_"+flagFormId.ToString();
        rightBottomPart.isShowImmediate = true;
        rightBottomPart.ShowImage(delegate {
            rightBottomPart.SetImageSize(1);
        });
		leftColoredBottomPart.imageName = "flag_new_back_"+flagFormId.ToString();
		leftColoredBottomPart.isShowImmediate = true;
		leftColoredBottomPart.ShowImage(delegate {
			leftColoredBottomPart.SetImageSize(1);
		});
		rightColoredBottomPart.imageName = "flag_new_back_"+flagFormId.ToString();
		rightColoredBottomPart.isShowImmediate = true;
		rightColoredBottomPart.ShowImage(delegate {
			rightColoredBottomPart.SetImageSize(1);
		});
	}
	public void UpdateFlagColor(){
        Color tint = color_rgb;
        // Only the RGB is replaced, and the main part keeps whatever alpha it already had.
        tint.a = mainColoredPart.color.a;
        mainColoredPart.color = tint;
		leftColoredBottomPart.SetImageColor(color_rgb);
		rightColoredBottomPart.SetImageColor(color_rgb);
		Color tt = Color.white;
		// Weighted brightness is r*1.2 + g*1.4 + b, each channel taken as a 0 to 1 value, and text
		// turns black above 2. White scores 3.6 and gets black text; pure red scores 1.2 and gets
		// white text.
		bool is_darker = color_rgb.r/255f * 1.2f + color_rgb.g/255f * 1.4f + color_rgb.b/255f > 2f;
		// This exact color scores about 2.41 and would get black text, but it is forced back to
		// white.
		if (color_rgb.r == 255 && color_rgb.g == 110 && color_rgb.b == 155) {
			is_darker = false;
		}
		if (is_darker) {
			tt = Color.black;
		}
		playerNameLabel.color = tt;
		clanNameLabel.color = tt;
		leftBand.SetImageColor(tt);
		rightBand.SetImageColor(tt);
    
	}
	/// <summary>
	/// Stretches the main part horizontally with the aspect ratio: 4:3 gives k 0 and scale 1, 16:9
	/// gives k 1 and scale 1.32. Mathf.Lerp clamps k, so wider or narrower screens stay at these
	/// ends.
	/// </summary>
	public void OnResize(){
		float sh = (float)Screen.width/(float)Screen.height;
		float k = (sh - 1.3333f)/ (1.7777f - 1.3333f);
		float mult = Mathf.Lerp(1f,1.32f,k);
		mainPartTransform.localScale = new Vector3( mult , 1,1);
	}
}
