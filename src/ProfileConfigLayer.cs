using UnityEngine.UI;

/// <summary>
/// The player's name, ready to be changed.
/// </summary>
public class ProfileConfigLayer : BaseLayer
{
	public InputField inputField;

	protected override void OnShow()
	{
		inputField.text = PlayerData.preferences.playerName;
	}
}
