/*
 * Lays text out along a gentle arc, with one object per character. The first overload builds 3D
 * TextMesh letters under a given parent and handles a newline by recursing for an upper and a
 * lower line. The second builds UI Text letters under a new "RadialText" object and returns it for
 * the caller to place. Both measure each letter and center the row on zero, then lower and tilt
 * each letter by the cosine and sine of its distance from the center, mirrored when
 * verticalInverse is set.
 */
using UnityEngine;

public class RadialText {

    /// <summary>
    /// Loaded on the first call and then shared by both overloads whenever no font is passed.
    /// </summary>
    public static Font defaultFont;

    public static TextMesh[] CreateRadialText(Transform parent, Vector3 position, string text, float textSize, Color textColor, float rotateFactor = 1f, Font font = null, bool verticalInverse = false) {
        if (defaultFont == null) {
            defaultFont = Resources.Load("Fonts/LT_53664") as Font;
        }
        if (font == null) {
            font = defaultFont;
        }

        // Only segments 0 and 1 are laid out, raised by 1.3953488 and lowered by 1.6279069 times
        // textSize; the returned array lists the upper letters before the lower ones.
        if (text.Contains("\n")) {
            string[] multilineText = text.Split('\n');
            TextMesh[] upperTextMesh = CreateRadialText(parent, position + new Vector3(0, 1.3953488f * textSize, 0), multilineText[0], textSize, textColor, rotateFactor, font, verticalInverse);
            TextMesh[] lowerTextMesh = CreateRadialText(parent, position + new Vector3(0, -1.6279069f * textSize, 0), multilineText[1], textSize, textColor, rotateFactor, font, verticalInverse);
            TextMesh[] combinedArray = new TextMesh[upperTextMesh.Length + lowerTextMesh.Length];
            upperTextMesh.CopyTo(combinedArray, 0);
            lowerTextMesh.CopyTo(combinedArray, upperTextMesh.Length);
            return combinedArray;
        }

        char[] charArray = text.ToCharArray();

        GameObject[] charObjectArray = new GameObject[charArray.Length];
        TextMesh[] charTextArray = new TextMesh[charArray.Length];
        for (int i = 0; i < charObjectArray.Length; i++) {
            charObjectArray[i] = new GameObject("letter_" + i + "_" + charArray[i]);
            charObjectArray[i].transform.parent = parent;
            charTextArray[i] = charObjectArray[i].gameObject.AddComponent<TextMesh>();
            charTextArray[i].text = charArray[i].ToString();
            charTextArray[i].font = font;
            charTextArray[i].characterSize = textSize * 0.4f;
            charTextArray[i].anchor = TextAnchor.MiddleCenter;
            charTextArray[i].alignment = TextAlignment.Center;
            charTextArray[i].color = textColor;
            charObjectArray[i].GetComponent<Renderer>().material = font.material;
            // Each letter goes on the "Interface" layer and uses the font's own material.
            charObjectArray[i].layer = LayerMask.NameToLayer("Interface");
        }

        //calculation of center, and letter positions
        float offset = 0f;
        float[] positions = new float[charObjectArray.Length];
        for (int i = 0; i < charObjectArray.Length; i++) {
            // Widths come from the rendered bounds; spaces instead get a fixed width of 1.1627907
            // times textSize.
            float letterWidth = charObjectArray[i].GetComponent<Renderer>().bounds.size.x;
            if (charArray[i] == ' ') {
                letterWidth = 1.1627907f * textSize;
            }
            // positions holds each letter's center measured from the left, and offset ends as the
            // total width, so subtracting half of it centers the row on zero.
            positions[i] = offset + letterWidth * 0.5f;
            offset += letterWidth;
        }

        //draw circle text
        for (int i = 0; i < charObjectArray.Length; i++) {
            // The center letter stays at height 0 with no tilt. With rotateFactor 1, a letter 2
            // units right of center gets cos(0.64)-1 = -0.198, so y is -0.337, and sin(0.8)=0.717
            // gives a tilt of about -18.7 degrees; verticalInverse flips both signs.
            float yShift = Mathf.Cos((positions[i] - offset * 0.5f) * 0.32f * rotateFactor) - 1f;
            float angle = Mathf.Sin((positions[i] - offset * 0.5f) * 0.4f * rotateFactor);
            charObjectArray[i].transform.localPosition = new Vector3(positions[i] - offset * 0.5f, yShift * 1.7f * (verticalInverse ? -1f : 1f), 0) + position;
            charObjectArray[i].transform.localEulerAngles = new Vector3(0, 0, angle * -26f * (verticalInverse ? -1f : 1f));
        }

        return charTextArray;
    }

    /// <summary>
    /// UI variant: newlines are not split here, and the returned object has no parent yet.
    /// </summary>
    public static GameObject CreateRadialText(string text, int textSize, Color textColor, float rotateFactor = 1f, Font font = null, bool verticalInverse = false) {
        if (defaultFont == null) {
            defaultFont = Resources.Load("Fonts/LT_53664") as Font;
        }
        if (font == null) {
            font = defaultFont;
        }

        GameObject mainTextObject = new GameObject("RadialText");
        mainTextObject.AddComponent<RectTransform>();

        char[] charArray = text.ToCharArray();
        GameObject[] charObjectArray = new GameObject[charArray.Length];
        UnityEngine.UI.Text[] charUITexts = new UnityEngine.UI.Text[charArray.Length];
        for (int i = 0; i < charObjectArray.Length; i++) {
            charObjectArray[i] = new GameObject("letter_" + i + "_" + charArray[i]);
            charObjectArray[i].transform.SetParent(mainTextObject.transform, false);
            charUITexts[i] = charObjectArray[i].gameObject.AddComponent<UnityEngine.UI.Text>();
            charUITexts[i].text = charArray[i].ToString();
            charUITexts[i].font = font;
            charUITexts[i].fontSize = textSize;
            charUITexts[i].alignment = TextAnchor.MiddleCenter;
            charUITexts[i].color = textColor;
            charUITexts[i].horizontalOverflow = HorizontalWrapMode.Overflow;
        }

        float offset = 0f;
        float[] positions = new float[charObjectArray.Length];
        // Bitmap fonts are measured at their native size and scaled by textSize / font.fontSize;
        // dynamic fonts already render at textSize, so the factor is 1.
        float sizeMyltiplier = (float)textSize / (float)font.fontSize;
        if (font.dynamic) {
            sizeMyltiplier = 1;
        }
        for (int i = 0; i < charObjectArray.Length; i++) {
            bool spaceFlag = false;
            if (charArray[i] == ' ') {
                // The space is swapped for "_" only while its preferredWidth is read, and then
                // restored.
                spaceFlag = true;
                charUITexts[i].text = "_";
            }
            float letterWidth = charUITexts[i].preferredWidth * sizeMyltiplier;
            if (spaceFlag) {
                charUITexts[i].text = " ";
            }
            positions[i] = offset + letterWidth * 0.5f;
            offset += letterWidth;
        }

        for (int i = 0; i < charObjectArray.Length; i++) {
            // The curve factors differ from the 3D overload. With rotateFactor 1, a letter 1 unit
            // right of center gets cos(1)-1 = -0.460, so y = -4.6, and sin(0.3)*-26 gives about
            // -7.7 degrees.
            float yShift = Mathf.Cos((positions[i] - offset * 0.5f) * 1f * rotateFactor) - 1f;
            float angle = Mathf.Sin((positions[i] - offset * 0.5f) * 0.3f * rotateFactor);
            RectTransform charRectTransform = charObjectArray[i].GetComponent<RectTransform>();
            charRectTransform.anchoredPosition = new Vector2(positions[i] - offset * 0.5f, yShift * 10 * (verticalInverse ? -1f : 1f));
            // Rotate adds to the current rotation, which is the identity for the freshly created
            // letter objects.
            charRectTransform.Rotate(new Vector3(0, 0, angle * -26f * (verticalInverse ? -1f : 1f)));
        }

        return mainTextObject;
    }
}
