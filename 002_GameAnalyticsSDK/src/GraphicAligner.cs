/*
 * Lays out a set of UI objects in a horizontal row by their scaled preferred widths. The anchor
 * sets where the row sits relative to the origin: 0 starts it there, 0.5 centers it, and 1 ends it
 * there. Recompile caches each object's RectTransform and layout element, and Align does nothing
 * until it has run; Start runs it when graphics is set. Hidden objects take no space when
 * is_ignore_disabled is true.
 */
using UnityEngine;

public class GraphicAligner : MonoBehaviour
{
	public GameObject[] graphics;
	public float anchor = 0.5f;
	public float spacing = 4.0f;
	public bool is_ignore_disabled = true;
	public bool isNeedMadeBorderIndent = true;

	private float[] widths;
	private RectTransform[] rtransforms;
    private UnityEngine.UI.ILayoutElement[] layouts;

	private void Start()
	{
		if(graphics == null) 
			return;

		Recompile();
	}

	public void Recompile()
	{
		layouts = new UnityEngine.UI.ILayoutElement[graphics.Length];
		rtransforms = new RectTransform[graphics.Length];
		widths = new float[graphics.Length];

		for(int i = 0; i < graphics.Length; ++i)
		{
			if(graphics[i])
			{
				rtransforms[i] = graphics[i].GetComponent<RectTransform>();
				if(rtransforms[i])
				{
					layouts[i] = graphics[i].GetComponent<UnityEngine.UI.ILayoutElement>();
				}
			}
		}
		Align();
	}

	public void Align()
	{
		if(layouts == null) 
			return;

		var cnt = layouts.Length;
		// Each shown item adds its width plus spacing to a total that starts at one spacing. With
		// spacing 4 and widths 20 and 30, the total is 4+24+34=62. With the border indent on and
		// anchor 0.5, the first item starts at -31+4=-27.
		float total_width = spacing;

		for(int i = 0; i < cnt; ++i)
		{
			widths[i] = 0.0f;
			if(layouts[i] != null)
			{
				if(graphics[i].activeSelf || !is_ignore_disabled)
				{
					widths[i] = layouts[i].preferredWidth * rtransforms[i].localScale.x + spacing;
				}
			}
			total_width += widths[i];
		}
		
		if (!isNeedMadeBorderIndent)
		{
			total_width -= spacing * 2.0f;
		}

		var sx = -total_width * anchor;
		if (isNeedMadeBorderIndent)
		{
			sx += spacing;
		}

		for(int i = 0; i < cnt; ++i)
		{
			if(layouts[i] != null)
			{
				if(graphics[i].activeSelf || !is_ignore_disabled)
				{
					// The pivot offsets the position inside the item's slot, so a 20-wide item
					// with pivot 0.5 sits 10 past the slot's start.
					float fx = sx + (widths[i] - spacing) * rtransforms[i].pivot.x;
					rtransforms[i].anchoredPosition = new Vector3(fx, rtransforms[i].anchoredPosition.y, 0.0f);
					sx += widths[i];
				}
			}
		}
	}
}
