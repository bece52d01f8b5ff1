/*
 * Scrolls a content transform along one axis by dragging, with inertia after release and a spring
 * back into range. InitSlider must be called before use. It stores the content transform, spacing
 * and visible size, and makes this object a button whose clicks set or clear the drag flag through
 * OnSliderClick. Update then either follows the pointer while that flag is set, or coasts on the
 * stored inertia and eases the offset back toward the rest range. Nothing moves while the element
 * count does not exceed the number that fit in view.
 */
using UnityEngine;

public class UniversalScroller : MonoBehaviour {

    /// <summary>
    /// Easing weights for the spring back: each frame keeps 75% of the previous offset and takes
    /// 25% of the bound.
    /// </summary>
    private float value1 = 0.75f;
    private float value2 = 0.25f;

	private bool isMouseAquired = false;

    private float elementDistance = 1.425f;
    private float visibleElementsSize = 1.0f; //Расстояние
    private float maxOffset = 10; //Максимальное смещение

    private float inertia = 0.0f; //Сила инерции
    private float offsetOnClick = 0; //Оффсет, на момент клика
    private float scrollOffset = 0; // Текущий сдвиг
    private float lastOffset = 0; //Сдвиг на прошлом кадре
    /// <summary>
    /// Lower rest bound. The upper rest bound is maxOffset − visibleElementsCount·elementDistance.
    /// </summary>
    private float minOffset = 0;

    private bool isHorizontalSlider;
    private int elementsCount;
    private int visibleElementsCount = 4;

    private bool is_can_move = true; //Флаг - отключает перетаскивание

	private Transform tscroll;

    /// <summary>
    /// The component does nothing until InitSlider is called, because elementsCount starts at 0 and
    /// Update needs it to exceed visibleElementsCount.
    /// </summary>
    public static UniversalScroller CreateScroller(string scrollName)
    {
        GameObject scroller = new GameObject(scrollName);
        var univScroller = scroller.AddComponent<UniversalScroller>();


        return univScroller;
    }


    public void InitSlider(bool isHorisontal, Transform mainObjectTransform, float elementWidth,
        Vector2 sliderSize, int elementsCountInSlider)
    {
        isHorizontalSlider = isHorisontal;
        tscroll = mainObjectTransform;
        elementDistance = elementWidth;

        if (isHorizontalSlider)
        {
            visibleElementsSize = sliderSize.x;
        }
        else
        {
            visibleElementsSize = sliderSize.y;
        }
        elementsCount = elementsCountInSlider;
        maxOffset = elementsCount * elementDistance;
        // For example, a size of 5 with spacing 1.425 gives 5 / 1.425 ≈ 3.5, floored to 3 fully
        // visible elements. With 10 elements maxOffset is 14.25.
        visibleElementsCount = Mathf.FloorToInt(visibleElementsSize / elementDistance);

        MouseInput.MakeButton(gameObject, sliderSize.x, sliderSize.y, 
            new MouseInput.ButtonClickDelegate(OnSliderClick));

        // The code relies on a BoxCollider being on this object after MakeButton. Shifting its
        // centre makes the collider extend right of the origin when horizontal and downward when
        // vertical.
        BoxCollider bCollider = gameObject.GetComponent<BoxCollider>();

        if (isHorizontalSlider)
        {
            bCollider.center = new Vector3(sliderSize.x / 2, 0, 0);
        }
        else
        {
            bCollider.center = new Vector3(0, -sliderSize.y/2, 0);
        }
    }

    /// <summary>
    /// Returns the content to offset 0. InitSlider must already have set tscroll and
    /// elementDistance.
    /// </summary>
    public void SetElementsCount(int elementsCountInSlider)
    {
        elementsCount = elementsCountInSlider;
        maxOffset = elementsCount * elementDistance;
        visibleElementsCount = Mathf.FloorToInt(visibleElementsSize / elementDistance);
        scrollOffset = 0;
        lastOffset = 0;
        SetPosition();
    }

    /// <summary>
    /// ButtonDown records the offset that the drag is measured from; ButtonUp or None ends the
    /// drag.
    /// </summary>
    public void OnSliderClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (!is_can_move)
        {
            return;
        }

        if (currentMouseState == MouseInput.MouseState.ButtonDown)
        {
            isMouseAquired = true;
            offsetOnClick = scrollOffset;
        }
        else if (currentMouseState == MouseInput.MouseState.ButtonUp ||
                 currentMouseState == MouseInput.MouseState.None)
        {
            isMouseAquired = false;
        }
    }

	// Update is called once per frame
	void Update () {
		
		bool isNeedUpdate = false;

		if (isMouseAquired)
        {
            if (elementsCount > visibleElementsCount)
            {
                if (isHorizontalSlider)
                {
                    // The new offset is the offset at press plus the click delta from
                    // MouseInput.clickInfo[0], mapped to world units through the orthographic
                    // camera.
                    scrollOffset = offsetOnClick + SpriteCreator.orthoCamera
                        .ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].deltaClickMousePositionX,
                        0, SpriteCreator.orthoCamera.nearClipPlane)).x + (SpriteCreator.getRealSizeX(1.0f) / 2);
                }
                else
                {
                    scrollOffset = offsetOnClick + SpriteCreator.orthoCamera
                        .ScreenToWorldPoint(new Vector3(0, MouseInput.clickInfo[0].deltaClickMousePositionY,
                        SpriteCreator.orthoCamera.nearClipPlane)).y + (SpriteCreator.getRealSizeY(1.0f) / 2);
                }

                // The drag range allows one element of overshoot past each rest bound. With 10
                // elements, spacing 1.425 and 3 visible, the offset stays within −1.425 and 14.25
                // + 1.425 − 4.275 = 11.4, while the rest range is 0 to 9.975.
                if (scrollOffset < (minOffset - elementDistance))
                    scrollOffset = minOffset - elementDistance;
                else if (scrollOffset >= (maxOffset + elementDistance - (visibleElementsCount) * elementDistance))
                    scrollOffset = (maxOffset + elementDistance - (visibleElementsCount) * elementDistance);

                if (isHorizontalSlider)
                {
                    tscroll.localPosition = new Vector3(scrollOffset,
                        tscroll.localPosition.y, tscroll.localPosition.z);

                    // Inertia for the release is the averaged delta as a percentage of screen
                    // size, times 4. For example, a 10 px average on a 1000 px screen gives 4.
                    inertia = MouseInput.clickInfo[0].averageDeltaX / Screen.width * 100 * 4.0f;
                }
                else
                {
                    tscroll.localPosition = new Vector3(tscroll.localPosition.x,
                        scrollOffset, tscroll.localPosition.z);

                    inertia = MouseInput.clickInfo[0].averageDeltaY / Screen.height * 100 * 4.0f;
                }
                

                lastOffset = scrollOffset;

				isNeedUpdate = true;
            }
        }
        else
        {
            if (elementsCount > visibleElementsCount)
            {
                // Inertia at or below 0.1 in magnitude counts as stopped and hands over to the
                // spring back.
                if (Mathf.Abs(inertia) > 0.1f)
                {
                    if (inertia > 0.0f)
                    {
                        // Each frame moves GetSmoothInertia(|inertia|)·0.05 in the direction of
                        // the inertia, so an inertia of 4 moves 0.2 units.
                        scrollOffset += GetSmoothInertia(Mathf.Abs(inertia)) * 0.05f;
                    }
                    else
                    {
                        scrollOffset += GetSmoothInertia(Mathf.Abs(inertia)) * 0.05f * (-1.0f);
                    }


                    // Reaching a drag limit zeroes the inertia and clamps the offset. The
                    // transform is not moved this frame; the spring back on later frames takes
                    // over.
                    if (scrollOffset < (minOffset - elementDistance))
                    {
                        inertia = 0.0f;
                        scrollOffset = minOffset - elementDistance;

                    }
                    else if (scrollOffset > (maxOffset + elementDistance - (visibleElementsCount) * elementDistance))
                    {
                        inertia = 0.0f;
                        scrollOffset = (maxOffset + elementDistance - (visibleElementsCount) * elementDistance);
                    }
                    else
                    {
                        // Decay of 0.9 per frame: an inertia of 4 falls below 0.1 after about 35
                        // frames.
                        inertia *= 0.9f;
                        SetPosition();
                    }

                    
                    lastOffset = scrollOffset;

					isNeedUpdate = true;

                }
                else
                {
                    // The spring back runs only once inertia has stopped and the offset lies
                    // outside the rest range. Below it, the offset eases toward minOffset: from
                    // −1.0 it goes to −0.75, then −0.5625, and so on.
                    if (elementsCount > 0 && scrollOffset <= minOffset)
                    {
                        scrollOffset = lastOffset * value1 + minOffset * value2;
                        lastOffset = lastOffset * value1 + minOffset * value2;
                        SetPosition();

                        isNeedUpdate = true;
                    }
                    else if (elementsCount > 0 && scrollOffset >= maxOffset - (visibleElementsCount) * elementDistance)
                    {
                        // Above the range it eases toward the upper rest bound. From 11.4 toward
                        // 9.975 the next value is 11.4·0.75 + 9.975·0.25 ≈ 11.044.
                        scrollOffset = lastOffset * value1 + (maxOffset - (visibleElementsCount) * elementDistance) * value2;
                        lastOffset = lastOffset * value1 +  (maxOffset - (visibleElementsCount) * elementDistance) * value2;
                        SetPosition();

						isNeedUpdate = true;
                    }
                }
            }    
        }
	}

    /// <summary>
    /// Writes scrollOffset into the transform's x or y and keeps its other coordinates.
    /// </summary>
    private void SetPosition()
    {
        if (isHorizontalSlider)
        {
            tscroll.localPosition = new Vector3(scrollOffset,
                   tscroll.localPosition.y, tscroll.localPosition.z);
        }
        else
        {
            tscroll.localPosition = new Vector3(tscroll.localPosition.x,
                   scrollOffset, tscroll.localPosition.z);
        }
    }

    /// <summary>
    /// Passes inertia up to 5 through unchanged and compresses larger values with a square root, so
    /// fast flicks do not scroll proportionally faster. For example, 14 becomes 5 + √9 = 8.
    /// </summary>
    public float GetSmoothInertia(float originalValue)
    {
        float treshold = 5.0f;

        if (originalValue < treshold)
        {
            return originalValue;
        }

        float resultInertia = treshold + Mathf.Sqrt(originalValue - treshold);
        return resultInertia;
    }
}
