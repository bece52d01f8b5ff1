using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guardians of the player's title, one card each, fought one by one. The server's "guardians"
/// list gives every card its nickname, title_id, avatar_data, flag_form, flag_color (r, g, b),
/// award, is_award_in_gold, difficulty (a localization key), difficulty_color (r, g, b) and state
/// (a GuardianState). Like the random battles, the buttons talk to the server's game activity.
/// </summary>
public class GuardianGridLayer : BaseLayer
{
	/// <summary>
	/// The server sends these as integers, so the order is fixed.
	/// </summary>
	public enum GuardianState
	{
		NotFought,
		WinAwardNotTaken,
		WinAwardTaken,
		Defeat
	}

	/// <summary>
	/// Set by GuardianMenu before the layer is shown.
	/// </summary>
	public static IDictionary gridParameters;

	private static GuardianGridLayer instance;

	public RectTransform guardiansContent;

	public FastSkillsPanel fastSkillsPanel;

	public GameObject startBattleButton;

	public GameObject getAwardButton;

	public GameObject backButton;

	private List<GuardianFlagComponent> flags = new List<GuardianFlagComponent>();

	private List<GuardianState> states = new List<GuardianState>();

	protected override void Init()
	{
		instance = this;
	}

	protected override void OnShow()
	{
		HandleBackAction();
		// The skill shop is left through the game activity, so the server can bring the player back.
		fastSkillsPanel.isNeedExitFromGuardians = true;
		fastSkillsPanel.SetSkillsData();
		CreateFlags();
		UpdateButtons();
	}

	private void CreateFlags()
	{
		for (int i = 0; i < flags.Count; i++)
		{
			Destroy(flags[i].gameObject);
		}
		flags.Clear();
		states.Clear();
		if (gridParameters == null || !gridParameters.Contains("guardians"))
		{
			return;
		}
		IList guardians = (IList)gridParameters["guardians"];
		GameObject flagPrefab = Resources.Load<GameObject>("Prefabs/Components/GuardianFlagComponent");
		for (int i = 0; i < guardians.Count; i++)
		{
			IDictionary guardian = (IDictionary)guardians[i];
			GuardianFlagComponent flag = CreateCard(flagPrefab, guardiansContent, i, guardians.Count);
			flag.SetComponentParameters(
				Catalogs.GetStringField(guardian, "nickname"),
				Catalogs.GetIntField(guardian, "title_id"),
				new AvatarData((IDictionary)guardian["avatar_data"]),
				Catalogs.GetIntField(guardian, "flag_form"),
				Catalogs.GetIntField(guardian, "award"),
				Catalogs.GetBoolField(guardian, "is_award_in_gold"),
				ReadColor((IList)guardian["flag_color"]),
				true,
				Localizations.GetString(Catalogs.GetStringField(guardian, "difficulty"), 0, true),
				ReadColor((IList)guardian["difficulty_color"]));
			GuardianState state = (GuardianState)Catalogs.GetIntField(guardian, "state");
			switch (state)
			{
			case GuardianState.WinAwardNotTaken:
				flag.SetToWinNonGettedConfiguration();
				break;
			case GuardianState.WinAwardTaken:
				flag.SetWinGettedAwardConfiguration();
				break;
			case GuardianState.Defeat:
				flag.SetDefeatConfiguration();
				break;
			default:
				flag.SetToInitialConfiguration();
				break;
			}
			flags.Add(flag);
			states.Add(state);
		}
	}

	/// <summary>
	/// The index-th of count cards under content, centred in an equal share of the width: with 3
	/// cards at 1/6, 3/6, 5/6.
	/// </summary>
	public static GuardianFlagComponent CreateCard(GameObject flagPrefab, RectTransform content, int index, int count)
	{
		GuardianFlagComponent flag = Instantiate(flagPrefab).GetComponent<GuardianFlagComponent>();
		RectTransform flagTransform = flag.GetComponent<RectTransform>();
		flagTransform.SetParent(content, false);
		float position = (index * 2 + 1) / (count * 2f);
		flagTransform.anchorMin = new Vector2(position, 0.5f);
		flagTransform.anchorMax = new Vector2(position, 0.5f);
		return flag;
	}

	public static Color32 ReadColor(IList rgb)
	{
		return new Color32((byte)(double)rgb[0], (byte)(double)rgb[1], (byte)(double)rgb[2], 255);
	}

	/// <summary>
	/// An award waiting to be taken comes first; otherwise the next fight is offered while a
	/// guardian is left, and the way back is open.
	/// </summary>
	private void UpdateButtons()
	{
		bool isAwardWaiting = states.Contains(GuardianState.WinAwardNotTaken);
		getAwardButton.SetActive(isAwardWaiting);
		startBattleButton.SetActive(!isAwardWaiting && states.Contains(GuardianState.NotFought));
		backButton.SetActive(!isAwardWaiting);
	}

	/// <summary>
	/// The server has given the award of the beaten guardian: its card puts the award away.
	/// </summary>
	public static void OnAwardApplied()
	{
		if (!IsDisplayed(instance))
		{
			return;
		}
		int index = instance.states.IndexOf(GuardianState.WinAwardNotTaken);
		if (index >= 0)
		{
			instance.flags[index].AnimateGettingAwardProcess();
			instance.states[index] = GuardianState.WinAwardTaken;
		}
		instance.UpdateButtons();
	}

	public void OnStartBattleClick()
	{
		startBattleButton.SetActive(false);
		GameActivity.SendMessageToGameActivity("on_player_want_next_battle", string.Empty);
	}

	public void OnGetAwardClick()
	{
		getAwardButton.SetActive(false);
		GameActivity.SendMessageToGameActivity("apply_award", string.Empty);
	}

	/// <summary>
	/// Always reports the back action as handled; it leaves only while the back button shows.
	/// </summary>
	public override bool OnBackActionApply()
	{
		if (backButton.activeSelf)
		{
			OnBackButtonClick();
		}
		return true;
	}

	public void OnBackButtonClick()
	{
		GameActivity.SendMessageToGameActivity("on_exit_from_activity_layer", string.Empty);
		BundleManager.ForceUnloadAllBundlesForLow();
		BaseMenu.ClearStack();
		BaseMenu.Show<BattleMapMenu>();
	}
}
