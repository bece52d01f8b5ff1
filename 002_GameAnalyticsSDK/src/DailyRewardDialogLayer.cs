/*
 * Shows the daily reward dialog. On show it reads the current day and, for each day, the reward
 * type, picture id and amount from DailyRewardControl. It styles each card as a past day, today or
 * a future day, and copies today's image, icon and amount into the dialog's own header fields.
 * Pressing take asks DailyRewardControl to grant the reward, then hides the content and finishes
 * through on_finish. Update swaps the button between its label and the reward display every
 * second, and OnResize sizes the card row and the fonts by screen aspect.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Text;
using UnityEngine.UI;

public class DailyRewardDialogLayer: BaseLayer
{
	public DialogComponent dialog_component;
	public DailyRewardCardComponent[] cards;
	public ImageLoader image_icon;
	public ImageLoader image_reward_type;
	public Text text_reward_amount;
	public GraphicAligner reward_aligner;
	public Text caption;
	public RectTransform cardsRect;
	
	
	/// <summary>
	/// Called after the reward is taken and the content hidden; when it is null, the hide callback
	/// neither hides the layer nor calls anything.
	/// </summary>
	public static Action on_finish;

	/// <summary>
	/// Seconds left until Update next swaps the button between label and reward display; reset to 1
	/// after each swap.
	/// </summary>
	float timeSwap = 1f;
	public Text labelOnButton;
	public GameObject rewardOnButtonObject;


	override protected void Init()
	{
		depth_level = 30;
	}
	
	override protected void OnShow()
	{	
		this.OnResize();
		int current_day = DailyRewardControl.current_day;
		
		Material pattern_unavaible = Resources.Load<Material>("Images/patterns/Equipment/UnavailableMaterial");
		Material pattern_coins = Resources.Load<Material>("Images/patterns/Shop/ShopGoldMaterial");
		Material pattern_battles = Resources.Load<Material>("Images/patterns/Shop/ShopBattlesMaterial");
		Material pattern_crystals = Resources.Load<Material>("Images/patterns/Shop/ShopCrystalsMaterial");
		Material sepia_material = Resources.Load("Images/skills/SkillSepia") as Material;
		
		// Card i stands for day i counted from zero. With current_day 2, cards 0 and 1 are past,
		// card 2 is today and the rest are future. The reward arrays are read with the same index,
		// so they need at least cards.Length entries.
		for(int i = 0; i < cards.Length; i ++)
		{
			bool is_today = (current_day == i);
			
			
			cards[i].image_border.gameObject.SetActive( is_today );
			cards[i].text_today.gameObject.SetActive( is_today );
			cards[i].text_day.gameObject.SetActive( ! is_today );
			
			// The label shows a one-based day number, so card 0 reads "1 " followed by the
			// uppercased localized day word.
			cards[i].text_day.text = "" + (i + 1) + " " + Localizations.GetString (LocalizationEnum.Day).ToUpper() ;
			cards[i].text_day.alignment = (current_day > i) ? TextAnchor.UpperLeft : TextAnchor.UpperCenter;
			
			cards[i].image_checked.gameObject.SetActive( current_day > i);
			
			
			string img = "";
			string icon_img = "";
			string icon_bundle = "";
			// Type 0 builds a gold picture name from rewardPictureId plus one (id 0 gives
			// "gold_1"). Type 1 does the same for crystals. Type 2 uses a fixed battle picture and
			// a separate icon bundle. Any other value leaves all three strings empty.
			switch(DailyRewardControl.reward_type[i])
			{
			case 0:
				img = "gold_" + (DailyRewardControl.rewardPictureId[i] + 1);
				icon_img = "coins";
				break;
			case 1:
				img = "crystals_" + (DailyRewardControl.rewardPictureId[i] + 1);
				icon_img = "crystals_icon";
				break;
			case 2:
				img = "day_battle";
				icon_img = "battles_icon";
				icon_bundle = "newui_gold_digits";
				break;
			}
			int amount = DailyRewardControl.reward_amount[i];
			cards[i].text_reward_amount.text = "" + amount;
			
			// Only the type 2 case sets a bundle; other cards keep whatever bundle their component
			// already has.
			if(icon_bundle != string.Empty)
			{
				cards[i].image_reward_type.bundleName = icon_bundle;
			}

			
			cards[i].SetImages(img, icon_img, i < current_day, is_today);
			
			if(i < current_day)
			{
				cards[i].image_back.material = pattern_unavaible;
				cards[i].image_icon.ImageComponent.material = sepia_material;
				
			}
			else if( i == current_day)
			{
				cards[i].image_back.material = pattern_coins;
				// Today's card also drives the dialog's header image, reward icon and amount text.
				this.image_icon.imageName = img;
				this.image_icon.ShowImage(()=>{
					image_icon.SetImageComponentNativeSize();
				});
				
				// The header icon bundle is chosen from the icon name, matching the bundle that
				// type 2 gives its card.
				if(icon_img == "battles_icon")
				{
					image_reward_type.bundleName = "newui_gold_digits";
				}else
				{
					image_reward_type.bundleName = "newui_icons";
				}
				image_reward_type.imageName = icon_img;
				image_reward_type.assetName = icon_img;
				
				

				// The aligner is run once the reward icon has loaded.
				this.image_reward_type.ShowImage(()=>{
					reward_aligner.Align();
					image_reward_type.SetImageComponentNativeSize();
				});
				this.text_reward_amount.text = "" + amount;
				
			}
			else
				if( i < cards.Length - 1)
					cards[i].image_back.material = pattern_battles;
				else
					cards[i].image_back.material = pattern_crystals;
			
		}
		// Once the content is shown, each past card's reward-type material gets _IsNeedGray set to
		// 1.
		dialog_component.ShowContent(()=>
		                             {
			for(int i = 0; i < current_day; i++)
			{
				cards[i].image_reward_type.ImageComponent.material.SetFloat("_IsNeedGray",1);
			}
		});
		
		GoogleAnalytics.SetScreen("daily_reward");
		
	}
	
	protected override void OnResize()
	{
		cardsRect.localScale = Vector3.one * GetValByAspect(0.8f, 1f);
		caption.fontSize = DynamicFont.GetFontSizeByAspect(75f, 80f);
		labelOnButton.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
		text_reward_amount.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
	}
	
	public void OnButtonTake()
	{	
		// Hiding the content waits until TakeReward calls back.
		DailyRewardControl.TakeReward( ()=>{
			dialog_component.HideContent(()=>{
				if(on_finish != null)
				{
					Hide();
					on_finish();
				}
			});
			
		});
		
	}
	
	/// <summary>
	/// Only logs a message; nothing is closed or undone here.
	/// </summary>
	public void OnBack()
	{
		Debug.Log("There is no way back");
	}
	
	
	/// <summary>
	/// The countdown drops by frame time. At zero or below, Update toggles which of the two button
	/// parts is active and restarts at one second. It realigns the reward whenever the reward part
	/// becomes visible.
	/// </summary>
	void Update()
	{
		if(timeSwap > 0)
		{
			timeSwap -= Time.deltaTime;
		}
		if(timeSwap <= 0)
		{
			if(!labelOnButton.gameObject.activeSelf)
			{
				labelOnButton.gameObject.SetActive(true);
				rewardOnButtonObject.SetActive(false);
			}
			else
			{
				labelOnButton.gameObject.SetActive(false);
				rewardOnButtonObject.SetActive(true);
				reward_aligner.Align();
			}
			timeSwap = 1f;
		}
	}
}
