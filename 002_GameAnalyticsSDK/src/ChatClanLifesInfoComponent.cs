/*
 * Shows how many lives the player can give to the clan, and shows the request button only when
 * ClanManager allows a request. Update redraws everything whenever the static need_update_view
 * flag is set, which any code can raise to force a refresh. Otherwise, while no gift lives remain,
 * it polls the clan's restore-time text and rewrites only the label when that text changes.
 */
using UnityEngine;
using UnityEngine.UI;


public class ChatClanLifesInfoComponent : BaseComponent 
{
	public static bool need_update_view = true;

	public GameObject button_request_lifes_obj;
	public Text text_request_condition;

	public GoldDigitsComponent battles_count_digits;

	private int current_cnt = -1;
	private int display_cnt = -1;

	private string current_time_string = string.Empty;

	public void UpdateUIContent()
	{
		current_cnt = PlayerData.preferences.livesForGift;
		// The digits show livesForGift itself, but the text falls back to the clan's battlesBonus
		// when livesForGift is zero or less.
		display_cnt = (current_cnt > 0) ?  current_cnt : PlayerData.preferences.clan.battlesBonus;
		

		if(battles_count_digits.number != current_cnt)
		{
			battles_count_digits.number = current_cnt;
			battles_count_digits.Create();
		}

		button_request_lifes_obj.SetActive(ClanManager.CanMakeLifesRequest());
		UpdateConditionText();

		Resize();
	}

	private void UpdateConditionText()
	{
		int localizationIndex = 0;
		switch (Localizations.currentLanguage) 
		{
		case BaseFunctions.SystemLanguages.Russian:
			// Russian needs three plural forms: 0 for 1, 21, 31 and 41; 1 for counts ending in 2–4
			// up to 44; and 2 otherwise, for example 11 or 25. Other languages use form 0 only for
			// exactly 1.
			if (display_cnt == 1 || display_cnt == 21 || display_cnt == 31 || display_cnt == 41) 
			{
				localizationIndex = 0;
			} 
			else if ((display_cnt >= 2 && display_cnt <= 4) || (display_cnt >= 22 && display_cnt <= 24) || (display_cnt >= 32 && display_cnt <= 34) || (display_cnt >= 42 && display_cnt <= 44)) 
			{
				localizationIndex = 1;
			} 
			else 
			{
				localizationIndex = 2;
			}
			break;
		default:
			if (display_cnt != 1) 
			{
				localizationIndex = 1;
			}
			break;
		}

		string displayText = "" + Localizations.GetString (LocalizationEnum.I_will_give_out, 0) + " " + display_cnt + " " + Localizations.GetString (LocalizationEnum.lives, localizationIndex);

		// The wait is appended only at zero, with #time replaced by the most recently polled
		// string.
		if (current_cnt == 0)
		{
			displayText += " " + Localizations.GetString(LocalizationEnum.New_lives_will_be_available_after,0).Replace("#time", current_time_string) ;
		}

		text_request_condition.text = displayText;
	}

	private void Update()
	{
		if (need_update_view) 
		{
			need_update_view = false;
			UpdateUIContent ();
		}
		else if (current_cnt == 0 && PlayerData.preferences.clan != null) 
		{
			string tmp_time_str = PlayerData.preferences.clan.TimeToRestoreGiftBattles;
			if (current_time_string != tmp_time_str) 
			{
				current_time_string = tmp_time_str;
				UpdateConditionText ();
			}
		}
	}

	public void OnButtonRequest()
	{
		ClanManager.ProcessAskLifes (null);
	}


	public override void Resize ()
	{
		text_request_condition.fontSize = DynamicFont.GetFontSizeByAspect(28, 33);
	}
}
