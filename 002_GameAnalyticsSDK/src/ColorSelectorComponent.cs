/*
 * Shows a row of colour swatches: SetColors tints and reveals one swatch per picker colour and
 * hides the rest, and SelectColor reports the index through select_action, then moves the
 * selection marker onto that swatch and enlarges it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ColorSelectorComponent : BaseComponent
{
	public RectTransform[] colorsTransforms;
	public Image[] colorsImage;
	public RectTransform color_selected;

	public Action<int> select_action;
	
	public void SelectColor(int _idx)
	{
		if (select_action != null)
		{
			select_action(_idx);
		}
		
		for (int i = 0; i < colorsTransforms.Length; i++)
		{
			colorsTransforms[i].localScale = Vector3.one;
		}
		// An index past the swatch array still reaches select_action but leaves every swatch at
		// normal scale and the marker where it was.
		if (_idx < colorsTransforms.Length)
		{
			color_selected.position = colorsTransforms[_idx].position;
			colorsTransforms[_idx].localScale = new Vector3(1.2f, 1.2f, 1.2f);
		}
	}
	
	public void SetColors(ColorsMeta.PickerColor[] colors)
	{
		for (int i = 0; i < colorsTransforms.Length; i++)
		{
			if (i < colors.Length)
			{
				colorsTransforms[i].gameObject.SetActive(true);
				colorsImage[i].color = colors[i].innerColor;
			}
			else
			{
				colorsTransforms[i].gameObject.SetActive(false);
			}
		}
	}
}
