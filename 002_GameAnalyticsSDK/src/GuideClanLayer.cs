/*
 * Clan introduction, needed when the player has no clan (id -1) and the clan guide value is 0.
 * OnShow sets that value to 1 at once, so the check fails from then on. After 0.5 s the dialog and
 * Karl's portrait appear, and the tap-to-continue label fades in. Back and the close click both
 * fade the portrait over 0.3 s and hide the layer once the dialog closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideClanLayer : BaseLayer
{
	public ImageLoader karl;
	public DialogComponent dialog;
	public Text tapToContinueText;

    public static bool IsNeedShowClanGuide()
    {
        return PlayerData.preferences.clanId == -1 && PlayerData.preferences.guides["clan_guide"] == 0;
    }

	protected override void Init()
	{
		depth_level = 30;
	}

	protected override void OnShow()
	{
		PlayerData.preferences.guides["clan_guide"] = 1;
		dialog.gameObject.SetActive(false);
		Timer.Add(0.5f, delegate
		{
			dialog.gameObject.SetActive(true);
			dialog.ShowContent();
			karl.ShowImage();
		});
		
		tapToContinueText.color = new Color(1, 1, 1, 0);
		Timer.Add(-3f, 0.6f, delegate(float anim)
		{
		    tapToContinueText.color = new Color(1, 1, 1, anim);
		}, delegate()
		{
		    tapToContinueText.color = new Color(1, 1, 1, 1);
		});
		
		HandleBackAction();
	}

	private void HideAll()
	{
		Timer.Add(0.3f, delegate(float anim)
		{
			karl.SetImgeColorAlpha(1 - anim);
		}, delegate()
		{
			karl.SetImgeColorAlpha(0);
		});
		dialog.HideContent(delegate
		{
			Hide();
		});
	}

	public override bool OnBackActionApply()
	{
		HideAll();
		return true;
	}

	public void OnCloseGuideClick()
	{
		HideAll();
	}
}
