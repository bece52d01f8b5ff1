using System.Collections;
using UnityEngine.UI;

/// <summary>
/// The player's name, ready to be changed: the name typed in goes to the server when the input
/// ends. An empty name is not sent; a name the server refuses leaves the old one.
/// </summary>
public class ProfileConfigLayer : BaseLayer
{
	public InputField inputField;

	protected override void Init()
	{
		inputField.onEndEdit.AddListener(ChangeName);
	}

	protected override void OnShow()
	{
		inputField.text = PlayerData.preferences.playerName;
	}

	public void ChangeName(string name)
	{
		name = name.Trim();
		if (name.Length == 0 || name == PlayerData.preferences.playerName)
		{
			inputField.text = PlayerData.preferences.playerName;
			return;
		}
		ServerOperations.CallUniversallCommand("change_name", new string[] { "name" }, new string[] { name }, (string response) =>
		{
			IDictionary data = MiniJSON_dortador.jsonDecode(response) as IDictionary;
			if (Catalogs.GetStringField(data, "result", "Failed") == "Success")
			{
				PlayerData.preferences.playerName = name;
				return;
			}
			if (Catalogs.GetStringField(data, "reason", string.Empty) == "NameIsBusy")
			{
				DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.menu_user_preferences_name_busy));
			}
			inputField.text = PlayerData.preferences.playerName;
		});
	}
}
