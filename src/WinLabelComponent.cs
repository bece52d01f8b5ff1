using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The label over the battle screen when the battle is over: won or lost, and the technical win
/// when the opponent left.
/// </summary>
public class WinLabelComponent : MonoBehaviour
{
	public Image winLabel;
	public Image loseLabel;
	public Text technicalWinText;

	private const float showTime = 0.5f;

	/// <summary>
	/// Puts a hidden label (from its prefab) on the parent.
	/// </summary>
	public static WinLabelComponent InitComponent(RectTransform parent)
	{
		GameObject labelObject = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/Components/WinLabelComponent"));
		labelObject.transform.SetParent(parent, false);
		labelObject.SetActive(false);
		return labelObject.GetComponent<WinLabelComponent>();
	}

	public void ShowWinLabel()
	{
		bool isWin = CharacterAnimation.isPlayerWin[0];
		gameObject.SetActive(true);
		winLabel.gameObject.SetActive(isWin);
		loseLabel.gameObject.SetActive(!isWin);
		technicalWinText.gameObject.SetActive(isWin && Battle.currentBattle.isTechnicalWin);
		technicalWinText.text = Localizations.GetString(LocalizationEnum.technical_victory);

		// Grows with a small overshoot, like the round label.
		transform.localScale = Vector3.zero;
		Timer.Add(showTime, delegate (float animationTime) {
			if (this != null)
			{
				transform.localScale = Vector3.one * Mathf.Sin(animationTime * 0.7f * Mathf.PI) / Mathf.Sin(0.7f * Mathf.PI);
			}
		});
	}
}
