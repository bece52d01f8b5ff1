/*
 * Disables the shop entry layer's ScrollRect while this layer is shown and re-enables it when
 * hidden; both steps are skipped if there is no shop instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideEquipButtonsHighlight : BaseLayer
{
	protected override void Init()
	{
		depth_level = 30;
	}

	protected override void OnShow()
	{
		if (ShopEntryLayer.instance != null)
		{
			ShopEntryLayer.instance.GetComponent<ScrollRect>().enabled = false;
		}
	}
	
	protected override void OnFinishHiding()
	{
		if (ShopEntryLayer.instance != null)
		{
			ShopEntryLayer.instance.GetComponent<ScrollRect>().enabled = true;
		}
	}
}
