/*
 * Smaller banner that shows only a player name, the flag form and color, and an optional clan
 * emblem with name. SetClanFlagData stores the clan data, shows or hides the clan parts and
 * resizes the body. UpdateContent then loads the form images, tints them from
 * AvatarComponent.flagColors and picks the text color. Clan images and clan colors are refreshed
 * only in UpdateContent, so it must run after the clan data changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagMiniComponent : MonoBehaviour
{
	// FLAG PARTS SECTION
	public string playerName;
	public int flagFormId;
	public int colorId;
	public ImageLoader leftTiledPart;
	public ImageLoader rightTiledPart;
	public ImageLoader leftBottomPart;
	public ImageLoader rightBottomPart;
	public ImageLoader leftColoredBottomPart;
	public ImageLoader rightColoredBottomPart;
	public Image mainColoredPart;
	public Text playerNameText;
	// END OF FLAG PARTS SECTION
	public ImageLoader leftLine;
	public ImageLoader rightLine;
	public ClanFlagComponent clanFlagComponent;
	public Text clanNameText;
	/// <summary>
	/// Set only through SetClanFlagData; UpdateContent reads it to decide whether the clan parts
	/// get images and colors.
	/// </summary>
	ClanFlagData clanFlagData;

	void Awake()
	{
		// Body and name start transparent and then follow every alpha change of
		// leftColoredBottomPart, so they fade in with it.
		Color newColor = mainColoredPart.color;
		newColor.a = 0;
		mainColoredPart.color = newColor;
		newColor = playerNameText.color;
		newColor.a = 0;
		playerNameText.color = newColor;
		leftColoredBottomPart.onChangeAlphaEvent += delegate (float newAlpha) {
			Color currentColor = mainColoredPart.color;
			currentColor.a = newAlpha;
			mainColoredPart.color = currentColor;
			currentColor = playerNameText.color;
			currentColor.a = newAlpha;
			playerNameText.color = currentColor;
		};
	}

	public void SetClanFlagData(string clanName, ClanFlagData newFlagData)
	{
		clanFlagData = newFlagData;
		if (newFlagData != null)
		{
			// With a clan the body grows to 160 high to fit the emblem and name; without one it
			// shrinks back to 60 and each clan part is hidden.
			mainColoredPart.rectTransform.sizeDelta = new Vector2(300, 160);
			clanNameText.gameObject.SetActive(true);
			clanNameText.text = clanName;
			clanFlagComponent.gameObject.SetActive(true);
			clanFlagComponent.flagData = newFlagData;
			leftLine.gameObject.SetActive(true);
			rightLine.gameObject.SetActive(true);
		}
		else
		{
			mainColoredPart.rectTransform.sizeDelta = new Vector2(300, 60);
			clanNameText.gameObject.SetActive(false);
			clanFlagComponent.gameObject.SetActive(false);
			leftLine.gameObject.SetActive(false);
			rightLine.gameObject.SetActive(false);
		}
	}

	public void UpdateContent()
	{
		if(playerNameText != null)
		{
			playerNameText.text = playerName;
		}
		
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

		Color newColor = AvatarComponent.flagColors[colorId];
		Color currentColor = mainColoredPart.color;
		// Keeps the current alpha so this recoloring does not cancel the fade-in.
		newColor.a = currentColor.a;
		mainColoredPart.color = newColor;
		leftColoredBottomPart.SetImageColor(AvatarComponent.flagColors[colorId]);
		rightColoredBottomPart.SetImageColor(AvatarComponent.flagColors[colorId]);

		if(clanFlagData != null)
		{
			clanFlagComponent.UpdateImages();
		}

		// Black text for color indices 0, 1 and 5, white for any other index; the clan name and
		// lines follow only when clan data is set.
		if (colorId == 0 || colorId == 1 || colorId == 5)
		{
			playerNameText.color = Color.black;
			if(clanFlagData != null)
			{
				clanNameText.color = Color.black;
				leftLine.SetImageColor(Color.black);
				rightLine.SetImageColor(Color.black);
			}
		}
		else
		{
			playerNameText.color = Color.white;
			if(clanFlagData != null)
			{
				clanNameText.color = Color.white;
				leftLine.SetImageColor(Color.white);
				rightLine.SetImageColor(Color.white);
			}
		}
	}
}
