using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts the localized string of localization_key into the Text beside it; SetText does it again
/// once the localization is loaded or the language changes. An empty key leaves the text as it is.
/// </summary>
public class HotLocalize : MonoBehaviour
{
	public string localization_key;

	public void SetText()
	{
		if (!string.IsNullOrEmpty(localization_key))
		{
			GetComponent<Text>().text = Localizations.GetString(localization_key);
		}
	}
}
