using System;

/// <summary>
/// The story side of the map: the guide that stops the player before a fight he is not equipped
/// for, the quest dialog of the scripted battles and the story told by a map event.
/// </summary>
public class DialogManager
{
	/// <summary>
	/// Opens the point's scenario dialog instead of the usual one, when it has one. Answers whether
	/// it did. isCanIgnoreEquipment skips the equipment guide, when the player has already been
	/// through it for this point.
	/// </summary>
	public static bool ShowScenarioDialogOnMap(MapCatalog.MapPoint point, BaseMapDialog.DialogState dialogState, bool isCanIgnoreEquipment = false)
	{
		if (!isCanIgnoreEquipment && dialogState != BaseMapDialog.DialogState.TitleMismatch && GuideNeedEquipToKillMapPointLayer.IsNeedShow(point, dialogState))
		{
			BaseLayer.Show<GuideNeedEquipToKillMapPointLayer>();
			return true;
		}
		if (dialogState == BaseMapDialog.DialogState.TitleMismatch || !IsScenarioPoint(point))
		{
			return false;
		}
		MapQuestDialogLayer dialog = BaseLayer.Show<MapQuestDialogLayer>();
		dialog.SetMapPoint(point, dialogState, false);
		dialog.SetText(GetTitle(point), GetDescription(point));
		if (dialogState == BaseMapDialog.DialogState.ChooseAction)
		{
			dialog.SetButtons(new string[] { Localizations.GetString(LocalizationEnum.FightLabel) }, new Action[] { dialog.OnFightButtonClick }, null);
		}
		else
		{
			dialog.SetButtons(new string[0], new Action[0], null);
		}
		// SetButtons shows the buttons again, so the state is applied once more.
		dialog.SetContentVisibleState();
		dialog.StartShowDialog();
		return true;
	}

	/// <summary>
	/// Tells the story of a map event, when the localization has one for this type and state
	/// ("MapEvent_type_state"), then goes on with the guides. Answers whether it told one. The
	/// event is cleared either way.
	/// </summary>
	public static bool ProcessMapEvent(int eventType, int eventState)
	{
		PlayerData.preferences.guides.SetGuideState("is_need_show_event_on_map", 0);
		string key = "MapEvent_" + eventType + "_" + eventState;
		if (!Localizations.IsKeyExist(key))
		{
			return false;
		}
		BaseLayer.Show<MapQuestGirlLayer>().SetText(Localizations.GetString(key, 0, true)).SetEndAction(GuideManager.GuidesSequenceLoop);
		return true;
	}

	/// <summary>
	/// The scripted battles, and a lord while the first-weapon guide leads the player to him.
	/// </summary>
	private static bool IsScenarioPoint(MapCatalog.MapPoint point)
	{
		if (point.type == MapInfo.MapPointsType.CustomBattle)
		{
			return true;
		}
		int crixusAlert = PlayerData.preferences.guides["crixus_alert"];
		return point.icon == MapCatalog.IconType.Lord && crixusAlert > 0 && crixusAlert < 6;
	}

	private static string GetTitle(MapCatalog.MapPoint point)
	{
		return Localizations.GetString(point.nameKey != string.Empty ? point.nameKey : point.id, 0, true);
	}

	private static string GetDescription(MapCatalog.MapPoint point)
	{
		if (point.icon == MapCatalog.IconType.Lord)
		{
			return Localizations.GetStringOrDefault("LordDescription" + (point.titleNeeded - 1), "LordDescription0");
		}
		return Localizations.GetStringOrDefault("KnightBattleDescription" + (point.titleNeeded - 1), "KnightBattleDescription0");
	}
}
