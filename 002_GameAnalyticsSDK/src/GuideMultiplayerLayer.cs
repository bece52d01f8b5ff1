/*
 * Introduces the multiplayer mode in one of two modes chosen by Show. With showHand, a copy of the
 * navigation multiplayer icon and a pointing hand appear, and only tapping the icon closes the
 * guide and opens MultiplayerMenu. Without it, the icon is hidden, any tap on the collider closes
 * the guide, and OnFinishHiding resumes the guide sequence loop. A Facebook button is offered only
 * when the player is not logged in to Facebook. Its click opens MultiplayerMenu, shows a wait
 * layer and starts the Facebook login. Back opens the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideMultiplayerLayer : BaseLayer
{
	[SerializeField]
	DialogComponent dialog;
	[SerializeField]
	Image girl;
	[SerializeField]
	Transform button_multiplayer;
	[SerializeField]
	GuideHandComponent helpHand;
	[SerializeField]
	Button facebookButton;
	[SerializeField]
	GameObject facebookButtonObject;
	[SerializeField]
	Text mainText;
	bool closeOnIcon = false;

	public static void Show(bool showHand)
	{
		// The multiplayer guide state is set to 9 before the layer is shown.
		PlayerData.preferences.guides["multiplayer"] = 9;

		GuideMultiplayerLayer layerInstance = BaseLayer.Show<GuideMultiplayerLayer>();
		Vector2 buttonPos = NavigationLayer.instance.button_Multiplayer.transform.position;
		layerInstance.button_multiplayer.position = buttonPos;
		layerInstance.button_multiplayer.localScale = NavigationLayer.instance.button_Profile.transform.localScale;
		layerInstance.helpHand.transform.position = buttonPos;
		if (showHand)
		{
			layerInstance.closeOnIcon = true;

			layerInstance.button_multiplayer.gameObject.SetActive(true);
		}
		else
		{
			layerInstance.closeOnIcon = false;
			layerInstance.button_multiplayer.gameObject.SetActive(false);
		}
		// The statistics value is 0 when the hand is shown and 1 otherwise.
		ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideMultiplayer, showHand ? 0 : 1);
	}

	protected override void Init()
	{
		depth_level = 50;
	}

	protected override void OnResize()
	{
		mainText.fontSize = DynamicFont.GetFontSizeByAspect(32, 40);
		MetaMenu.instance.RecalcAspectRatioK();
		button_multiplayer.localScale = Vector3.one * MetaMenu.aspect_ratio_k;
	}

	protected override void OnShow()
	{
		OnResize();
		helpHand.gameObject.SetActive(false);
		dialog.gameObject.SetActive(false);
		girl.gameObject.SetActive(false);
		girl.color = new Color(1f, 1f, 1f, 0f);
		// The dialog and girl appear after a half-second delay, and the girl fades in over 0.6
		// seconds.
		Timer.Add(0.5f, delegate ()
		{
			dialog.gameObject.SetActive(true);
			dialog.ShowContent(delegate ()
			{
				// The hand is started only in icon mode, after the dialog content has shown.
				if (closeOnIcon)
				{
					helpHand.gameObject.SetActive(true);
					helpHand.HideHand(1);
					helpHand.StartUsualClickAnimation(false, null, null);
				}
			});

			girl.gameObject.SetActive(true);
			girl.color = new Color(1f, 1f, 1f, 0f);
			Timer.Add(0.6f, delegate (float anim)
			{
				girl.color = new Color(1f, 1f, 1f, anim);
			}, delegate ()
			{
				girl.color = new Color(1f, 1f, 1f, 1f);
			});
		});
		HandleBackAction();
		if (LoginManager.isFacebookLogined)
		{
			// Replacement text is set only for these two store names; other stores keep the text
			// already in mainText.
			if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.yandex)
			{
				mainText.text = Localizations.GetString(LocalizationEnum._705_);
			}
			if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.mail)
			{
				mainText.text = Localizations.GetString(LocalizationEnum._706_);
			}
			facebookButton.gameObject.SetActive(false);
			facebookButtonObject.SetActive(false);
		}
		else
		{
			facebookButton.gameObject.SetActive(true);
			facebookButtonObject.SetActive(true);
		}
	}

	protected override void OnFinishHiding()
	{
		// In icon mode the loop is not resumed here, because closing opens MultiplayerMenu
		// instead.
		if (!closeOnIcon)
			GuideManager.GuidesSequenceLoop();
	}

	void HideAll()
	{
		Timer.Add(0.6f, delegate (float anim)
		{
			girl.color = new Color(1f, 1f, 1f, 1f - anim);
		}, delegate ()
		{
			girl.color = new Color(1f, 1f, 1f, 0f);
		});
		helpHand.StartHidingAnimation(null);
	}

	public void OnColliderButtonClick()
	{
		// In icon mode only the multiplayer icon closes the guide, and taps elsewhere are ignored.
		if (closeOnIcon) //Ignore button
		{
			return;
		}
		HideAll();
		dialog.HideContent(delegate ()
		{
			Hide();
		});
	}

	public void OnMultiplayerButtonClick()
	{
		if (!closeOnIcon)
		{
			return;
		}
		HideAll();
		dialog.HideContent(delegate ()
		{
			Hide();
			BaseMenu.ShowGround<MultiplayerMenu>();
		});
	}

	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer();
		return true;
	}

	public void OnFacebookButtonClick()
	{
		HideAll();
		dialog.HideContent(delegate ()
		{
			Hide();
			BaseMenu.ShowGround<MultiplayerMenu>();
			// The connect callback is set before login starts, so the wait layer is hidden once
			// the connection reports back.
			LoginManager.onConnectCallBack = delegate ()
			{
				WaitAsyncOperationLayer.HideIfExist();
			};
			WaitAsyncOperationLayer waitLayer = BaseLayer.Show<WaitAsyncOperationLayer>();
			waitLayer.SetQuadRectPos(new Vector3(60f, -410f, 0f));
			FacebookLogic.FacebookLogin(null);
		});
		// This event is sent as soon as the button is clicked, before the dialog finishes hiding.
		ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideNeedEquipSkill);
	}
}
