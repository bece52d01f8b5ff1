using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's row of a leaderboard: place, avatar and crown, name and score. A row of the
/// server's board data has "id", "nickname", "score", "level" and "avatar_data", and "position"
/// when the row stands outside the listed ones.
/// </summary>
public class LeaderboardShortRowComponent : ScrollElement
{
	public Text positionLabel;
	public ImageLoader positionImage;
	public Text nameText;
	public Text scoreText;
	public AvatarComponent avatarComponent;
	public CrownComponent crownComponent;
	/// <summary>
	/// Marks the row of the player himself.
	/// </summary>
	public GameObject playerHighlight;
	/// <summary>
	/// Shown while the row is expanded.
	/// </summary>
	public GameObject expandedContentObject;

	public int playerId;
	public int position;
	public string playerName;
	public int score;
	public int level;
	public AvatarData avatarData;
	public bool isPlayer;

	/// <summary>
	/// Loads a row from its prefab, fills it from the board data and hands it to onLoaded. index
	/// is the row's place in the list from 0, -1 for a row outside it.
	/// </summary>
	public static IEnumerator SetLeaderboardRow(IDictionary rowDict, int index, bool isPlayer, Action<LeaderboardShortRowComponent> onLoaded)
	{
		ResourceRequest request = Resources.LoadAsync<GameObject>("Prefabs/Components/LeaderboardShortRowComponent");
		yield return request;
		GameObject rowObject = Instantiate(request.asset) as GameObject;
		LeaderboardShortRowComponent row = rowObject.GetComponent<LeaderboardShortRowComponent>();
		row.SetRowValues(rowDict, index, isPlayer);
		onLoaded(row);
	}

	public void SetRowValues(IDictionary rowDict, int index, bool isRowOfPlayer)
	{
		isPlayer = isRowOfPlayer;
		playerId = (int)(double)rowDict["id"];
		position = rowDict.Contains("position") ? (int)(double)rowDict["position"] : index + 1;
		playerName = (string)rowDict["nickname"];
		score = (int)(double)rowDict["score"];
		level = (int)(double)rowDict["level"];
		avatarData = new AvatarData((IDictionary)rowDict["avatar_data"]);
		UpdateContent();
	}

	public void UpdateContent()
	{
		// The first three places show their prize image instead of the number.
		bool isPrizePlace = position >= 1 && position <= 3;
		positionImage.gameObject.SetActive(isPrizePlace);
		positionLabel.gameObject.SetActive(!isPrizePlace);
		if (isPrizePlace)
		{
			positionImage.imageName = "prize_position_" + position;
			positionImage.ShowImage();
		}
		else
		{
			positionLabel.text = position.ToString();
		}
		nameText.text = playerName;
		scoreText.text = score.ToString();
		avatarComponent.avatarData = avatarData;
		avatarComponent.titleId = level;
		avatarComponent.UpdateImages();
		crownComponent.titleId = level;
		crownComponent.UpdateImages();
		playerHighlight.SetActive(isPlayer);
	}

	public void SetExpanded(bool isExpanded)
	{
		expandedContentObject.SetActive(isExpanded);
	}

	/// <summary>
	/// In the ranked battle dialog a row opens its detailed view.
	/// </summary>
	public void OnRowClick()
	{
		if (BaseLayer.IsDisplayed<MapRandomDialogLayer>())
		{
			MapRandomDialogLayer.instance.ShowDetails(this);
		}
	}

	public override void Resize()
	{
		positionLabel.fontSize = DynamicFont.GetFontSizeByAspect(40f, 45f);
		nameText.fontSize = DynamicFont.GetFontSizeByAspect(36f, 40f);
		scoreText.fontSize = DynamicFont.GetFontSizeByAspect(36f, 40f);
	}
}
