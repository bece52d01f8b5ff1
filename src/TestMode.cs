using System.Collections;
using UnityEngine;

/// <summary>
/// The test mode of debug builds (the Settings button, or T in the editor): while it is on, a
/// battle the server starts is not played; its data goes to the log and the battle is left at
/// once, so that the server's battle set-up can be checked.
/// </summary>
public class TestMode
{
	public static bool isTestBattle = false;

	public static void ShowOnShortCutPress()
	{
		if (Input.GetKeyUp(KeyCode.T))
		{
			Show();
		}
	}

	public static void Show()
	{
		isTestBattle = !isTestBattle;
		DialogLayer.ShowWithText("Test mode: " + (isTestBattle ? "on" : "off"));
	}

	public static void StartTestBatle(IDictionary battleData)
	{
		Debug.Log("Test battle: " + MiniJSON_dortador.jsonEncode(battleData));
		ServerOperations.SendLeaveFromBattle();
	}
}
