using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Smiles in a battle with a real opponent. The smile button opens the set of the player's smiles
/// (a set for each gender, from the Environment_Smiles bundle); one picked goes to the opponent
/// through the server and shows big on the player's side. The opponent's smiles show big on the
/// other side (DrawBigSmile).
/// </summary>
public class SmileComponent : MonoBehaviour
{
	public const string smilesBundleName = "Environment_Smiles";
	public const int smilesCount = 6;

	public GameObject smileButton;
	public RectTransform smilesPanel;
	public RectTransform playerSmilePlace;
	public RectTransform enemySmilePlace;

	private List<GameObject> smileButtons = new List<GameObject>();
	private Image[] bigSmiles = new Image[2];
	private TimerUnit[] bigSmileTimers = new TimerUnit[2];
	private bool isSmilesCreated;

	private const float bigSmileShowTime = 2f;
	private const float bigSmileFadeTime = 0.3f;

	public static string GetSmileSpriteName(bool isMale, int smileIndex)
	{
		return (isMale ? "smile_male_" : "smile_female_") + smileIndex.ToString();
	}

	/// <summary>
	/// The buttons of the player's smiles, under the smiles panel, which stays closed.
	/// </summary>
	public void CreateSmilesSet(bool isMale)
	{
		for (int i = 0; i < smilesCount; i++)
		{
			GameObject buttonObject = new GameObject("Smile_" + i);
			RectTransform buttonTransform = buttonObject.AddComponent<RectTransform>();
			buttonTransform.SetParent(smilesPanel, false);
			buttonTransform.sizeDelta = new Vector2(100f, 100f);
			buttonTransform.anchoredPosition = new Vector2(110f * i, 0f);
			Image image = buttonObject.AddComponent<Image>();
			image.sprite = BundleSprite.GetSpriteFromAsset(smilesBundleName, GetSmileSpriteName(isMale, i), smilesBundleName);
			Button button = buttonObject.AddComponent<Button>();
			int smileIndex = i;
			button.onClick.AddListener(delegate {
				OnSmileClick(smileIndex);
			});
			smileButtons.Add(buttonObject);
		}
		smilesPanel.gameObject.SetActive(false);
		isSmilesCreated = true;
	}

	/// <summary>
	/// The big smile of each side, hidden until one is drawn.
	/// </summary>
	public void CreateBigSmiles()
	{
		for (int i = 0; i < bigSmiles.Length; i++)
		{
			GameObject smileObject = new GameObject("BigSmile_" + i);
			RectTransform smileTransform = smileObject.AddComponent<RectTransform>();
			smileTransform.SetParent(i == 0 ? playerSmilePlace : enemySmilePlace, false);
			smileTransform.sizeDelta = new Vector2(250f, 250f);
			bigSmiles[i] = smileObject.AddComponent<Image>();
			smileObject.SetActive(false);
		}
	}

	public void SetActive()
	{
		gameObject.SetActive(true);
	}

	public void ShowSmileButton()
	{
		if (isSmilesCreated)
		{
			smileButton.SetActive(true);
		}
	}

	public void HideSmileButton()
	{
		smileButton.SetActive(false);
		smilesPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// The smile button opens or closes the set.
	/// </summary>
	public void OnSmileButtonClick()
	{
		smilesPanel.gameObject.SetActive(!smilesPanel.gameObject.activeSelf);
	}

	public void OnSmileClick(int smileIndex)
	{
		smilesPanel.gameObject.SetActive(false);
		ServerOperations.ShowSmile(smileIndex);
		DrawBigSmile(true, smileIndex);
	}

	/// <summary>
	/// Shows a smile big on the player's side or the opponent's for a while; a new one replaces it.
	/// </summary>
	public void DrawBigSmile(bool isPlayerSmile, int smileIndex)
	{
		int side = isPlayerSmile ? 0 : 1;
		Image bigSmile = bigSmiles[side];
		if (bigSmile == null || smileIndex < 0 || smileIndex >= smilesCount)
		{
			return;
		}

		bool isMale = isPlayerSmile ? PlayerData.preferences.isMale == 1 : Battle.currentBattle.enemy.gender == 1;
		bigSmile.sprite = BundleSprite.GetSpriteFromAsset(smilesBundleName, GetSmileSpriteName(isMale, smileIndex), smilesBundleName);
		bigSmile.color = Color.white;
		bigSmile.gameObject.SetActive(true);
		bigSmile.transform.localScale = Vector3.zero;

		Timer.Stop(ref bigSmileTimers[side]);
		bigSmileTimers[side] = Timer.Add(bigSmileFadeTime, delegate (float animationTime) {
			if (bigSmile != null)
			{
				bigSmile.transform.localScale = Vector3.one * Mathf.SmoothStep(0f, 1f, animationTime);
			}
		}, delegate {
			bigSmileTimers[side] = Timer.Add(-bigSmileShowTime, bigSmileFadeTime, delegate (float animationTime) {
				if (bigSmile != null)
				{
					bigSmile.color = new Color(1f, 1f, 1f, 1f - animationTime);
				}
			}, delegate {
				bigSmileTimers[side] = null;
				if (bigSmile != null)
				{
					bigSmile.gameObject.SetActive(false);
				}
			});
		});
	}

	/// <summary>
	/// Drops the smiles made for the battle.
	/// </summary>
	public void ReleaseResources()
	{
		for (int i = 0; i < bigSmiles.Length; i++)
		{
			Timer.Stop(ref bigSmileTimers[i]);
			if (bigSmiles[i] != null)
			{
				Destroy(bigSmiles[i].gameObject);
				bigSmiles[i] = null;
			}
		}
		foreach (GameObject buttonObject in smileButtons)
		{
			Destroy(buttonObject);
		}
		smileButtons.Clear();
		isSmilesCreated = false;
		if (smileButton != null)
		{
			smileButton.SetActive(false);
		}
		BundleSprite.RemoveAsset(smilesBundleName);
	}
}
