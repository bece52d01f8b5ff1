/*
 * Chest-choice guide. After 1 s the hand cycles clicks over three chests, at x 0, 380 and -380,
 * every 2.6 s, and the text fades in. The static isChestOpened flag, reset in OnShow, stops the
 * cycle at its next check and lets OnChestClicked act only once. The first click opens that chest
 * through the displayed ChestLayer, fades the text, hides the hand and then the layer, and records
 * chest_guide as 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideChestLayer : BaseLayer
{
	public static bool isChestOpened = false;
	[SerializeField] private GuideHandComponent helpHand;
	[SerializeField] private Text guideText;

	protected override void Init()
	{
		depth_level = 50;
	}
	
	protected override void OnShow()
	{
		isChestOpened = false;
        helpHand.gameObject.SetActive(false);
        Timer.Add(1f, () =>
        {
            helpHand.gameObject.SetActive(true);
            helpHand.HideHand();
            StartClickSequence();

            guideText.color = new Color(1, 1, 1, 0);
            Timer.Add(0.5f, delegate (float anim)
            {
                guideText.color = new Color(1, 1, 1, anim);
            }, null);
			
			ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G10ChestScreen);
        });
    }
	
	public void StartClickSequence()
	{
		if (!isChestOpened)
		{
			helpHand.transform.rectTransform().anchoredPosition = new Vector2(0, 80);
			helpHand.StartHideClickAnimation();
			Timer.Add(2.6f, () =>
			{
				// Each step re-checks the flag because a chest can be clicked while a 2.6 s wait
				// is pending.
				if (isChestOpened)
				{
					return;
				}
				helpHand.transform.rectTransform().anchoredPosition = new Vector2(380, 80);
				helpHand.StartHideClickAnimation();
				Timer.Add(2.6f, () =>
				{
					if (isChestOpened)
					{
						return;
					}
					helpHand.transform.rectTransform().anchoredPosition = new Vector2(-380, 80);
					helpHand.StartHideClickAnimation();
					Timer.Add(2.6f, () =>
					{
						if (isChestOpened)
						{
							return;
						}
						// Restarting at the first chest loops the cycle until a chest is opened.
						StartClickSequence();
					});
				});
			});
		}
    }

    public void OnChestClicked(int num)
    {
		if (isChestOpened)
		{
			return;
		}
		isChestOpened = true;
		// If ChestLayer is not displayed, the flag is still set, so the hand cycle stops, but the
		// layer stays and chest_guide is not written. The stat event is sent either way.
		if (IsDisplayed<ChestLayer>())
		{
			var layer = (ChestLayer)registered_layers[typeof(ChestLayer)];
			
			layer.OnChestClick(num, true);
			 
			 guideText.color = new Color(1, 1, 1, 1);
			 Timer.Add(0.5f, delegate (float anim)
			{
				guideText.color = new Color(1, 1, 1, 1 - anim);
			}, delegate()
			{
				guideText.color = new Color(1, 1, 1, 0);
			});
			
			helpHand.StartHidingAnimation(delegate
			{
				Hide();	
			});
			PlayerData.Guides["chest_guide"] = 1;
		}
		
		ServerOperations.SendGuideStatEvent(ServerOperations.ServerStatEvents.G11SelectChest);
	}
}
