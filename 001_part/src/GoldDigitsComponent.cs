/*
 * Renders an integer as a row of digit sprites from an asset-bundle atlas, optionally with a
 * leading plus, a trailing percent and a dark drop shadow under each digit. Create first builds
 * invisible placeholder image objects synchronously, one per character plus one more per character
 * when shadows are on, then requests the atlas. When loading finishes, CreateDigitSprites fills
 * those placeholders in order, measuring the whole row first so it can be positioned against
 * anchor. The placeholder count and the drawn string come from the same expression, which keeps
 * their indices aligned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldDigitsComponent : MonoBehaviour
{
	const string usedBundleName = "newui_gold_digits";
	const string usedAtlasName = "GoldDigits";
	const string usedAtlasNameShadows = "GoldDigitsShadows";
	const string fullPath = "Assets/Resources_assets/NewUI/GoldDigits/High/MainPictures/";

	// BASE VARIABLES SECTION
	public Vector2 anchor = new Vector2(0.5f, 0.5f);
	public float size = 1;
	public int number;
	public bool isNeedPlusIcon;
	public bool isNeedPercentIcon;
	public bool isNeedShadows = true;
	/// <summary>
	/// Character slots come first, followed by the shadow slots at index plus string length.
	/// </summary>
	public GameObject[] preloadedObjects;
	// END OF BASE VARIABLES SECTION

	// HIGH LEVEL METHODS SECTION

	public void Create()
	{
		// The array length is sized from number and the icon flags here, so they should stay
		// unchanged until the atlas callback draws.
		PreloadObjects();
		BundleSprite.LoadAtlas(usedBundleName, null, delegate {
			OnFinishLoadingAtlas();
		});
	}
	
	// END OF HIGH LEVEL METHODS SECTION
	
	// METHODS SECTION

	public void PreloadObjects()
	{
		// Unity's Destroy takes effect at the end of the frame; entries already destroyed compare
		// equal to null and are skipped.
		if(preloadedObjects != null)
		{
			for(int n = 0; n < preloadedObjects.Length; n++)
			{
				if(preloadedObjects[n] != null)
				{
					Destroy(preloadedObjects[n]);
				}
			}
		}
		
		// Example: number 25 with both icons gives "+25%", 4 characters, so 8 placeholders with
		// shadows; the shadow slots for + and % are never used and stay transparent.
		string digitsString = (isNeedPlusIcon ? "+" : string.Empty) + number.ToString() + (isNeedPercentIcon ? "%" : string.Empty);
		int totalLength = digitsString.Length;
		if (isNeedShadows)
			totalLength *= 2;
		preloadedObjects = new GameObject[totalLength];
		
		for(int n = 0; n < totalLength; n++)
		{
			preloadedObjects[n] = new GameObject("PreloadObject");
			
			preloadedObjects[n].AddComponent<RectTransform>();
			
			Image sourceImage = preloadedObjects[n].AddComponent<Image>();
			// Fully transparent, so nothing shows until CreateDigitSprites assigns a sprite and
			// sets the color to white.
			sourceImage.color = new Color(1, 1, 1, 0);
			
			preloadedObjects[n].transform.SetParent(gameObject.transform, false);
		}
	}
	
	public void OnFinishLoadingAtlas()
	{
		// Unity's overloaded comparison makes a destroyed component equal null, so a load
		// finishing after destruction only logs.
		if(this != null)
		{
			CreateDigitSprites();
		}
		else
		{
			BaseFunctions.NSlog("THIS == NULL");
		}
	}

    public GameObject CreateSpriteObject(GameObject sourceObject, Sprite sourceSprite, float sizeMultiplier = 1f, string objectName = "NewSprite")
    {
        sourceObject.name = objectName;
        RectTransform imageRectTransform = sourceObject.GetComponent<RectTransform>();
        Image sourceImage = sourceObject.GetComponent<Image>();
        sourceImage.sprite = sourceSprite;
        imageRectTransform.sizeDelta = new Vector2(sourceImage.preferredWidth * sizeMultiplier, sourceImage.preferredHeight * sizeMultiplier);
        return sourceObject;
    }

    public Sprite GetDigitSprite(string spriteName)
    {
        Sprite retSprite = null;
        // Outside play mode no sprite is fetched and null is returned.
        if (Application.isPlaying)
        {
            retSprite = BundleSprite.GetSpriteFromAsset(usedAtlasName, spriteName, usedBundleName);
        }
        return retSprite;
    }

    public Vector2 GetSpriteSize(Sprite sprite)
    {
        // Converts world-unit bounds to pixel size, rounded to whole pixels.
        return new Vector2(Mathf.Round(sprite.bounds.size.x * sprite.pixelsPerUnit), Mathf.Round(sprite.bounds.size.y * sprite.pixelsPerUnit));
    }

    public void CreateDigitSprites()
    {
        float platformSizeMultiplier = 1f;
        // On low-RAM devices each sprite is drawn at twice its size.
        if (BundleManager.isLowRamDevice)
        {
            platformSizeMultiplier = 2f;
        }
        // Gap between neighbours: 0.1 at size 1, 0.2 on a low-RAM device.
        float digit_space = 0.1f * size * platformSizeMultiplier;
        string digitsString = (isNeedPlusIcon ? "+" : string.Empty) + number.ToString() + (isNeedPercentIcon ? "%" : string.Empty);
        // First pass measures the row as the gaps plus each scaled sprite width; e.g. two digits
        // 40 and 50 wide at size 1 give 0.1 + 90 = 90.1. yOffset ends as the height of the last
        // character.
        float totalWidth = (digitsString.Length - 1) * digit_space;
        float yOffset = 0f;
        for (int n = 0; n < digitsString.Length; n++)
        {
            string digitString = string.Empty;
            if (digitsString[n] == '+')
            {
                digitString = "plus";
            }
            else if (digitsString[n] == '%')
            {
                digitString = "percent";
            }
            else
            {
                digitString = "number_" + digitsString[n].ToString() + "_big";
            }
            Vector2 spriteSize = new Vector2();
            if (Application.isPlaying)
            {
                spriteSize = (BundleSprite.GetSpriteSize(usedAtlasName, digitString, usedBundleName) * size) * platformSizeMultiplier;
            }
            else
            {
                spriteSize = (GetSpriteSize(GetDigitSprite(digitString)) * size) * platformSizeMultiplier;
            }
            totalWidth += spriteSize.x;
            yOffset = spriteSize.y;
        }
        float prevWidth = 0;
        for (int n = 0; n < digitsString.Length; n++)
        {
            if (n > 0)
            {
                prevWidth += digit_space;
            }
            string digitString = string.Empty;
            if (digitsString[n] == '+')
            {
                digitString = "plus";
            }
            else if (digitsString[n] == '%')
            {
                digitString = "percent";
            }
            else
            {
                digitString = "number_" + digitsString[n].ToString() + "_big";
            }
            
            GameObject newDigit = CreateSpriteObject(preloadedObjects[n], GetDigitSprite(digitString), size * platformSizeMultiplier, "number_" + n.ToString());
            newDigit.transform.SetParent(gameObject.transform, false);
            RectTransform newDigitRectTransform = newDigit.GetComponent<RectTransform>();
            Image digitImage = newDigit.GetComponent<Image>();
            digitImage.color = Color.white;
            digitImage.material = BundleSprite.SetSeparateMaterial(digitImage.sprite, GetDigitSprite(digitString + "_alpha8"), true);
            float imageWidth = digitImage.preferredWidth * size * platformSizeMultiplier;
            // The row's left edge sits at -totalWidth * anchor.x and each image is placed by its
            // center; with anchor.x 0.5 and the example above, the first digit's center lands at
            // -45.05 + 20 = -25.05. With anchor.y 0.5 the vertical offset is 0.
            newDigitRectTransform.anchoredPosition = new Vector2(-totalWidth * anchor.x + prevWidth + imageWidth / 2, yOffset / 2 - yOffset * anchor.y);
            if (isNeedShadows == true && digitsString[n] != '+' && digitsString[n] != '%')
            {
                // Shadows go only under digits, into the second half of the placeholders, offset 5
                // right and 8 down, black at alpha 102 of 255.
                newDigit = CreateSpriteObject(preloadedObjects[n + digitsString.Length], GetDigitSprite(digitString), size * platformSizeMultiplier, "number_" + n.ToString());
                Image newDigitShadow = newDigit.GetComponent<Image>();
                newDigitShadow.material = BundleSprite.SetSeparateMaterial(newDigitShadow.sprite, GetDigitSprite(digitString + "_alpha8"), true);
                newDigitShadow.color = new Color32(0, 0, 0, 102);
                newDigit.transform.SetParent(gameObject.transform, false);
                newDigitRectTransform = newDigit.GetComponent<RectTransform>();
                newDigitRectTransform.anchoredPosition = new Vector2(-totalWidth * anchor.x + prevWidth + imageWidth / 2 + 5, yOffset / 2 - yOffset * anchor.y - 8);
                // Moving the shadow to sibling index n puts it ahead of its digit, so the UI draws
                // it underneath.
                newDigitRectTransform.SetSiblingIndex(n);
            }
            prevWidth += imageWidth;
        }
    }

	public void SetGrayFlag(bool isGray)
	{
		Image[] images = GetComponentsInChildren<Image>();
		if(images != null)
		{
			for(int n = 0; n < images.Length; n++)
			{
				// Sets _IsNeedGray to 1 or 0 on the material of each active Image under this
				// object.
				images[n].material.SetFloat("_IsNeedGray", isGray ? 1 : 0);
			}
		}
	}

	public void ClearDigits()
	{
		Image[] images = GetComponentsInChildren<Image>();
		if(images != null)
		{
			for(int n = 0; n < images.Length; n++)
			{
				// DestroyImmediate removes the objects within this call, so it also works outside
				// play mode; entries left in preloadedObjects then compare equal to null.
				DestroyImmediate(images[n].gameObject);
			}
		}
	}
	
	// END OF METHODS SECTION
}
