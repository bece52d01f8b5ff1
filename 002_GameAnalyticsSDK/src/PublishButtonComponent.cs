/*
 * Each time it is enabled, shows just one share button: the vk one when the login type used was
 * ByVK, otherwise the fb one, with the localized share label.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PublishButtonComponent : BaseComponent
{
	public GameObject vk;
	public GameObject fb;
	public Text vk_text;
	public Text fb_text;
	
	private void OnEnable(){
		if(GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByVK){
			fb_text.text = Localizations.GetString(LocalizationEnum.shareButton);
			fb.SetActive(true);
			vk.SetActive(false);
		} else {
			vk_text.text = Localizations.GetString(LocalizationEnum.shareButton);
			fb.SetActive(false);
			vk.SetActive(true);
		}
	}
}
