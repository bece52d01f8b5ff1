/*
 * Fills a tab that presents either a monster or a lord. It sets the avatar data, the caption and
 * the description, then tints every avatar image and every child text black and recomputes font
 * sizes. SetMonstr and SetLord differ only in avatar type, title id, shield flag and where the
 * texts come from. Each call records which mode it used, and Resize reads that to pick the caption
 * size range.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class MonstrTabComponent: MonoBehaviour {
public AvatarComponent avatar;
public Text Description;
public Text Caption;
public ImageLoader[] imageBack;
public ImageLoader[] imageArray;
public Color originalColor;
public RectTransform AvatarImage;
/// <summary>
/// Written by SetMonstr and SetLord and read by Resize; it defaults to false, so calling Resize
/// before either setter uses the lord caption sizes.
/// </summary>
bool isMonstr;

public void SetMonstr(int _monstrId){
	isMonstr = true;
	avatar.avatarData = new AvatarData(AvatarData.Type.Monster, _monstrId);
	avatar.titleId = _monstrId;
	avatar.isNeedUseMonsterShields = true;
	avatar.UpdateImages ();
	// Captured after UpdateImages, from the first background loader, so imageBack must hold at
	// least one entry.
	originalColor = imageBack[0].workColor;
	Caption.text = SkinCatalog.GetNameByIndex (_monstrId);
	Description.text = SkinCatalog.GetDescriptionByIndex (_monstrId);
	// Only loaders inside the avatar's hierarchy are darkened; the same black pass is then applied
	// to every Text under this tab.
	ImageLoader[] images = avatar.GetComponentsInChildren<ImageLoader>();
	for(int i = 0; i < images.Length; i++){
		images[i].SetImageColor(Color.black);
	}
	Text[] tx = GetComponentsInChildren<Text>();
	for(int i =0;i < tx.Length;++i){
		tx[i].color = Color.black;
	}
	Resize ();
}

public void SetLord(int _id){
	isMonstr = false;
	// The avatar data keeps the raw id while the title id is shifted by two, e.g. _id 0 gives
	// titleId 2 and _id 10 gives 12.
	int titleId = _id + 2;
	avatar.avatarData = new AvatarData (AvatarData.Type.Title, _id);
	avatar.titleId = titleId;
	avatar.isNeedUseMonsterShields = false;
	avatar.UpdateImages ();
	originalColor = imageBack[0].workColor;
	Caption.text = Localizations.GetString (LocalizationEnum.boat, _id);
	Description.text = GetLordDescByIndex (_id);
	ImageLoader[] images = avatar.GetComponentsInChildren<ImageLoader>();
	for(int i = 0; i < images.Length; i++){
		images[i].SetImageColor(Color.black);
	}
	Text[] tx = GetComponentsInChildren<Text>();
	for(int i =0;i < tx.Length;++i){
		tx[i].color = Color.black;
	}
	Resize ();
}
	/// <summary>
	/// Maps lord indices 0 to 10 to their localized descriptions; any other index falls back to the
	/// literal "Overlord".
	/// </summary>
	string GetLordDescByIndex(int index){

	switch(index){
	case 0://ВЕРВОЛЬФ
		return Localizations.GetString(LocalizationEnum.vervolf,0);
	case 1://ДЖИНН
		return Localizations.GetString(LocalizationEnum.djin,0);
	case 2://ГОРГОНА
		return Localizations.GetString(LocalizationEnum.gorgona,0);
	case 3://ГРИФОН
		return Localizations.GetString(LocalizationEnum.grifon,0);
	case 4://МИНОТАВР
		return Localizations.GetString(LocalizationEnum.minotavr,0);
	case 5://НЕКРОМАНТ
		return Localizations.GetString(LocalizationEnum.nekr,0);
	case 6://ОГР
		return Localizations.GetString(LocalizationEnum.ogr,0);
	case 7://ПОВЕЛИТЕЛЬ НЕЖИТИ
		return Localizations.GetString(LocalizationEnum.nezh,0);
	case 8://РАКОЛАК
		return Localizations.GetString(LocalizationEnum.rakalak,0);
	case 9://СИРЕНА
		return Localizations.GetString(LocalizationEnum.siren,0);
	case 10://ГРОХ
		return Localizations.GetString(LocalizationEnum.groh,0);
	}
	return "Overlord";
}
public void Resize(){
	Description.fontSize = DynamicFont.GetFontSizeByAspect(AssetBundleLoaderLayer.DESC_SIZE[0], AssetBundleLoaderLayer.DESC_SIZE[1]);
	// The caption uses the pair 80/90 in monster mode and 69/88 in lord mode, while the
	// description always takes its pair from DESC_SIZE.
	Caption.fontSize = DynamicFont.GetFontSizeByAspect(isMonstr?80f:69f,isMonstr?90f:88f);
}
}
