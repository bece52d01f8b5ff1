/*
 * Chat guide with two modes, chosen by the static Show. In hand mode, a copy of the navigation
 * chat button sits over the real one, and only a click on it closes the guide and opens the chat
 * menu. In the other mode, a click on the collider closes it, and the guide sequence loop resumes
 * after hiding. OnShow waits 0.5 s, opens the dialog and fades the girl in; the hand appears after
 * the dialog only in hand mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideChatLayer : BaseLayer
{
	public Text dialogText;
	[SerializeField] private DialogComponent dialog;
    [SerializeField] private Image girl;
    [SerializeField] private Transform button_chat;
	[SerializeField] private GuideHandComponent helpHand;
	
	private bool closeOnIcon;
	
	/// <summary>
	/// Sets the chat guide to 9 before showing. closeOnIcon is read only inside OnShow's delayed
	/// callbacks and the click handlers, so assigning it after BaseLayer.Show is in time.
	/// </summary>
	public static void Show(bool is_showHand)
	{
		PlayerData.preferences.guides["chat"] = 9;
		var layer = BaseLayer.Show<GuideChatLayer>();
		layer.closeOnIcon = is_showHand;
        layer.button_chat.gameObject.SetActive(is_showHand);
		Vector2 pos = NavigationLayer.instance.button_Chat.transform.position;
        layer.button_chat.position = pos;
		layer.button_chat.localScale = NavigationLayer.instance.button_Chat.transform.localScale;
		layer.helpHand.transform.position = pos;
		
		// The statistic value is 0 in hand mode and 1 otherwise.
		ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideChat, is_showHand ? 0 : 1);
	}
	
	protected override void Init()
	{
		depth_level = 50;
	}

	protected override void OnResize()
	{
		dialogText.fontSize = DynamicFont.GetFontSizeByAspect(35f, 40f);
		MetaMenu.instance.RecalcAspectRatioK();
		button_chat.localScale = Vector3.one * MetaMenu.aspect_ratio_k;
	}
	
	protected override void OnShow()
	{
		OnResize();
		
		helpHand.HideHand();
		helpHand.gameObject.SetActive(false);
        dialog.gameObject.SetActive(false);
        girl.gameObject.SetActive(false);
        girl.color = new Color(1, 1, 1, 0);
		
		Timer.Add(0.5f, delegate
		{
            dialog.gameObject.SetActive(true);
			dialog.ShowContent(delegate
			{
				if (closeOnIcon)
				{
					helpHand.gameObject.SetActive(true);
					helpHand.HideHand();
					helpHand.StartUsualClickAnimation();
				}
			});
			girl.gameObject.SetActive(true);
			girl.color = new Color(1, 1, 1, 0);
			Timer.Add(0.6f, delegate(float anim)
			{
				girl.color = new Color(1, 1, 1, anim);
			}, delegate()
			{
				girl.color = new Color(1, 1, 1, 1);
			});
		});
		HandleBackAction();
	}

	protected override void OnFinishHiding()
	{
		// In hand mode the chat menu opens instead, so the loop is not resumed.
		if (!closeOnIcon)
		{
			GuideManager.GuidesSequenceLoop();
        }
	}
	
	private void HideAll()
	{
		Timer.Add(0.6f, delegate(float anim)
		{
			girl.color = new Color(1, 1, 1, 1 - anim);
		}, delegate()
		{
			girl.color = new Color(1, 1, 1, 0);
		});
		helpHand.StartHidingAnimation();
	}
	
	public void OnColliderButtonClick()
	{
		// The collider closes the guide only when no hand is shown.
		if (closeOnIcon)
		{
			return;
		}
		HideAll();
		dialog.HideContent(delegate
		{
			Hide();
		});
    }
	
	public void OnChatButtonClick()
	{
		// The chat icon closes the guide only in hand mode.
		if (!closeOnIcon)
		{
			return;
		}
		HideAll();
		dialog.HideContent(delegate
		{
			Hide();
			BaseMenu.ShowGround<ChatCommonMenu>();
		});
    }
	
	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer();
		return true;
	}
}
