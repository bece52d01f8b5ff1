/*
 * Converts normalised layout values into pixel coordinates and sizes, and wraps strings in
 * rich-text size and colour tags. The screen size and a font multiplier are read once, on the
 * first call that needs them, and every later call reuses those cached values. Reading them
 * requires instance to be set, which MainInterface does in Awake.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
    public static UIBase instance = null;
    public static Camera mainCameraComponent = null;

    public static float screenWidth = 0;
    public static float screenHeight = 0;
    public static bool isNormalizeDataReady = false;
    public static float screenSizeMultiplier = 1;

    /// <summary>
    /// This is the reference screen height that font sizes are designed for.
    /// </summary>
    public static float etalonHeight = 400.0f;
    
    public static string ApplyFontSize(string sourceString, int fontSize = 17)
    {
        // The multiplier is the screen height divided by 400. On an 800-pixel-high screen it is 2,
        // so the default 17 becomes <size=34>. The cast to int truncates fractional sizes.
        return "<size=" + ((int)(fontSize * screenSizeMultiplier)) + ">" + sourceString + "</size>";
    }

    public static string ApplyFontColor(string sourceString, Color fontColor)
    {
        // Each channel is scaled to 0–255, truncated to a byte and written as two hex digits, and
        // alpha is dropped. For example, Color(1, 0.5, 0) gives FF7F00.
        return "<color=#" + ((byte)(fontColor.r * 255)).ToString("X2") +
           ((byte)(fontColor.g * 255)).ToString("X2") +
           ((byte)(fontColor.b * 255)).ToString("X2") + ">" + sourceString + "</color>";
    }

    public static void inicializeNormalizeData()
    {
        // This throws if instance has not been assigned yet.
        screenSizeMultiplier = Screen.height / etalonHeight;
        mainCameraComponent = instance.gameObject.GetComponent<Camera>();
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        isNormalizeDataReady = true;
    }

    /// <summary>
    /// In GUI coordinates normalizedX is measured from the screen centre; otherwise from the left
    /// edge, the centre being 0, as in getRealYCoordinate. With width 1000, 0.1 gives 600 in GUI
    /// coordinates and -400 otherwise.
    /// </summary>
    public static float getRealXCoordinate(float normalizedX, bool isNeedGUICoordinates = true)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }

        if (!isNeedGUICoordinates)
        {
            return -screenWidth / 2.0f + (screenWidth * normalizedX);
        }
        else
        {
            return screenWidth / 2.0f + (screenWidth * normalizedX);
        }
    }

    public static float getRealYCoordinate(float normalizedY, bool isNeedGUICoordinates = true)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }

        if (!isNeedGUICoordinates)
        {
            return -screenHeight / 2.0f + (screenHeight * normalizedY);
        }
        else
        {
            // In GUI coordinates y grows downward from the top. With a height of 800, 0.25 gives
            // 400 − 200 = 200.
            return screenHeight / 2.0f - (screenHeight * normalizedY);
        }
    }

    public static float getRealSizeX(float normalizedSize)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }

        return screenWidth * normalizedSize;
    }

    public static float getTrueRealSizeX(float normalizedSize)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }

        // Width is derived from height at a 4:3 ratio, so shapes keep their proportions on any
        // aspect ratio. A height of 600 and a value of 0.5 give about 400.
        return screenHeight * normalizedSize * 1.3333f;
    }

    public static float getRealSizeY(float normalizedSize)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }

        return screenHeight * normalizedSize;
    }

    public static Rect tempRect = new Rect();

    public static Rect GetRectRelative(float xCoord, float yCoord, float width, float height, float xAnchor = 0.5f, float yAnchor = 0.5f)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }

        // Subtracting the anchor fraction of the size positions the rectangle; the default 0.5
        // centres it on the point. Position comes from the screen width, while the size comes from
        // the screen height.
        tempRect.x = getRealXCoordinate(xCoord) - getTrueRealSizeX(width) * xAnchor;
        tempRect.y = getRealYCoordinate(yCoord) - getRealSizeY(height) * yAnchor;
        tempRect.width = getTrueRealSizeX(width);
        tempRect.height = getRealSizeY(height);

        return tempRect;
    }

    public static Rect GetRectAbsolute(float xCoord, float yCoord, float width, float height, float xAnchor = 0.5f, float yAnchor = 0.5f)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }

        // Here x is the screen centre plus an offset measured in the same height-based units as
        // the width, rather than a fraction of the screen width.
        tempRect.x = getRealXCoordinate(0) + getTrueRealSizeX(xCoord) - getTrueRealSizeX(width) * xAnchor;
        tempRect.y = getRealYCoordinate(yCoord) - getRealSizeY(height) * yAnchor;
        tempRect.width = getTrueRealSizeX(width);
        tempRect.height = getRealSizeY(height);

        return tempRect;
    }
}
