/*
 * Keeps guide progress as a map from name to int that mirrors the server. ParseData replaces the
 * whole map from a dictionary of boxed doubles, and SetGuideState changes one entry and reports it
 * through the update_guide_data server command. Names never set read as 0, which both enums use
 * for NotStarted. MainGuide and SkillsGuide wrap fixed entries as enums, and MainGuide also sends
 * statistics and timing events when its value changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Guides
{
	private Dictionary<string, int> guideData = new Dictionary<string, int>();

	public enum MainState
	{
		NotStarted = 0,
		StartedOld,
		Started,
		EndGuideBattle,
		GoToShop,
		GoToSkillSection,
		StartEquipSkill,
		SkillEquipped,
		Ended
	}

	/// <summary>
	/// SkillState has no StartedOld or Started, so the names it shares with MainState after
	/// NotStarted are two lower: EndGuideBattle is 3 in MainState and 1 in SkillState.
	/// </summary>
	public enum SkillState
	{
		NotStarted = 0,
		EndGuideBattle,
		GoToShop,
		GoToSkillSection,
		StartEquipSkill,
		SkillEquipped,
		Ended
	}

	public const string mainGuideName = "main_guide";
	public const string chestGuideName = "chest_guide";
	public const string skillGuideName = "skill_guide";
	public const string crixusAlertGuideName = "crixus_alert";
	public const string multiplayerGuideName = "multiplayer";
	public const string chatGuideName = "chat";
	public const string equipSkillGuideName = "equipSkill";
	public const string achievementGuideName = "achievement";
	public const string profileSettingsGuideName = "profileSettings";
	public const string guardianPresentation = "GuardianPresentation";
	public const string randomModePresentation = "RandomModePresentation";
	public const string tournamentModePresentation = "TournamentModePresentation";
	public const string loseWithoutEquip = "first_loose_without_equip";
	public const string isGameRated = "is_game_rated";
	public const string clanGuideName = "clan_guide";

	public bool IsGuideStateEqual(string guideName, int guideState)
	{
		// A name that was never set reads as 0, as in GetGuideState.
		return GetGuideState(guideName) == guideState;
	}

	public void ParseData(IDictionary guideDictionary)
	{
		// Clearing first means guides missing from the dictionary read as 0 afterwards. Values
		// must be boxed doubles, and no server update is sent.
		guideData.Clear();

		foreach (object key in guideDictionary.Keys)
		{
			guideData.Add((string)key, (int)((double)guideDictionary[key]));
		}
	}

	public int this[string guideName]
	{
		set { SetGuideState(guideName, value); }

		get { return GetGuideState(guideName); }
	}

	public int GetGuideState(string guideName)
	{
		if (guideData.ContainsKey(guideName))
		{
			return guideData[guideName];
		}

		return 0;
	}

	public void SetGuideState(string guideName, int guideState)
	{
		// Setting the value a name already has returns early without a server call. A new name, or
		// a changed value, is stored and then sent.
		if (guideData.ContainsKey(guideName))
		{
			if (guideData[guideName] == guideState)
			{
				return;
			}
			else
			{
				guideData[guideName] = guideState;
			}
		}
		else
		{
			guideData.Add(guideName, guideState);
		}

		ServerOperations.CallUniversallCommand("update_guide_data", new string[] {
			"guide_name",
			"guide_state"
		}, new string[] {
			guideName,
			guideState.ToString()
		},
			
			(string serverResponse) => {
			});
	}

	public MainState MainGuide
	{
		get { return (MainState)GetGuideState(mainGuideName); }

		set
		{
			// Statistics and timing events fire only when the value changes. SetGuideState then
			// stores the value and reports it.
			if ((int)value != GetGuideState(mainGuideName))
			{
				ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideMain, (int)value);
				GooglePlayServiceEvents.OnGuideIncrease();

				if (value == MainState.Started)
				{
					GoogleAnalytics.StartTimingEvent("game", mainGuideName);
				}

				if (value == MainState.Ended)
				{
					GoogleAnalytics.EndTimingEvent("game", mainGuideName, string.Empty);
				}
			}

			SetGuideState(mainGuideName, (int)value);
		}
	}

	public SkillState SkillsGuide
	{
		get { return (SkillState)GetGuideState("StartSkillsGuide"); }

		set
		{
			if ((int)value != GetGuideState("StartSkillsGuide"))
			{
			}

			SetGuideState("StartSkillsGuide", (int)value);
		}
	}
}
