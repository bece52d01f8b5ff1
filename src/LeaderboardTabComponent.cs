using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tab of the leaderboards screen: the board of the period, of the friends or of all time, as
/// a vertical list of rows around the user it is shown for. When the server adds that user's own
/// row outside the list ("player_row"), it stays pinned at the bottom of the tab.
/// </summary>
public class LeaderboardTabComponent : BaseComponent
{
	public enum TabType
	{
		TimedLeaderBoard,
		FriendBoard,
		ContiniousLeaderBoard
	}

	/// <summary>
	/// The height of the header that the list scrolls under.
	/// </summary>
	private const float headerHeight = 88.4f + 128.0f;

	public ScrollComponent scrollComponent;
	public RectTransform pinnedRowParent;

	public List<LeaderboardShortRowComponent> tabRecords = new List<LeaderboardShortRowComponent>();

	private TabType tabType;
	private int userId = -1;
	private LeaderboardShortRowComponent pinnedRow;
	private int rowsLoadingCount = 0;

	public void LeaderBoardTab(TabType type)
	{
		tabType = type;
		scrollComponent.Init(1);
		scrollComponent.row_height = 130f;
		scrollComponent.SetModeAuto(false);
		scrollComponent.select_action = OnRowSelected;
	}

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Asks the server for the board around user_id and builds the rows; operationDelegate gets
	/// the result once every row has loaded. The board type sent is the tab's number from 1.
	/// </summary>
	public void GetTabData(int user_id, MainInterface.AsyncOperationDelegate operationDelegate)
	{
		userId = user_id;
		ServerOperations.CallUniversallCommand("get_leader_board", new string[]
		{
			"board_type",
			"forced_update",
			"user_id"
		}, new string[]
		{
			((int)tabType + 1).ToString(),
			"1",
			user_id.ToString()
		}, delegate (string response)
		{
			// The tab may be destroyed while the request runs.
			if (this == null)
			{
				return;
			}
			IDictionary data = MiniJSON_dortador.jsonDecode(response) as IDictionary;
			if (data == null || !data.Contains("result") || (string)data["result"] != "UpdatedData")
			{
				operationDelegate(MainInterface.AsyncOperationResult.OperationFailed);
				return;
			}
			ClearBoard();
			IList list = (IList)data["data"];
			IDictionary playerRow = data.Contains("player_row") ? (IDictionary)data["player_row"] : null;
			rowsLoadingCount = list.Count + (playerRow != null ? 1 : 0);
			if (rowsLoadingCount == 0)
			{
				operationDelegate(MainInterface.AsyncOperationResult.OperationComplete);
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				// Each slot is reserved now, so rows that load out of order keep the server's order.
				int index = i;
				tabRecords.Add(null);
				IDictionary rowData = (IDictionary)list[i];
				bool isUser = (int)(double)rowData["id"] == user_id;
				BaseMenu.instanceForCoroutine.StartCoroutine(LeaderboardShortRowComponent.SetLeaderboardRow(rowData, index, isUser, delegate (LeaderboardShortRowComponent row)
				{
					tabRecords[index] = row;
					OnRowLoaded(operationDelegate);
				}));
			}
			if (playerRow != null)
			{
				BaseMenu.instanceForCoroutine.StartCoroutine(LeaderboardShortRowComponent.SetLeaderboardRow(playerRow, -1, true, delegate (LeaderboardShortRowComponent row)
				{
					pinnedRow = row;
					pinnedRow.transform.SetParent(pinnedRowParent, false);
					OnRowLoaded(operationDelegate);
				}));
			}
		});
	}

	private void OnRowLoaded(MainInterface.AsyncOperationDelegate operationDelegate)
	{
		rowsLoadingCount--;
		if (rowsLoadingCount > 0)
		{
			return;
		}
		for (int i = 0; i < tabRecords.Count; i++)
		{
			tabRecords[i].is_unify_size = true;
			scrollComponent.AddElement(tabRecords[i]);
		}
		Resize();
		operationDelegate(MainInterface.AsyncOperationResult.OperationComplete);
	}

	private void ClearBoard()
	{
		scrollComponent.Clear(true);
		for (int i = 0; i < tabRecords.Count; i++)
		{
			if (tabRecords[i] != null)
			{
				Destroy(tabRecords[i].gameObject);
			}
		}
		tabRecords.Clear();
		if (pinnedRow != null)
		{
			Destroy(pinnedRow.gameObject);
			pinnedRow = null;
		}
	}

	/// <summary>
	/// Expands the row of the user the board is shown for and folds the others.
	/// </summary>
	public void SwitchElementExpanded()
	{
		for (int i = 0; i < tabRecords.Count; i++)
		{
			tabRecords[i].SetExpanded(tabRecords[i].playerId == userId);
		}
		scrollComponent.UpdatecontentSize();
	}

	/// <summary>
	/// A tapped row unfolds; the row unfolded before folds.
	/// </summary>
	private void OnRowSelected(ScrollElement element)
	{
		for (int i = 0; i < tabRecords.Count; i++)
		{
			tabRecords[i].SetExpanded(tabRecords[i] == element);
		}
	}

	/// <summary>
	/// The pinned row of the user shows while his row is out of the list's view, or while he is
	/// not in the list at all.
	/// </summary>
	public void UpdatePlayerRow()
	{
		if (pinnedRow == null)
		{
			return;
		}
		bool isUserRowVisible = false;
		float viewHeight = scrollComponent.scrollTransform.rect.height;
		for (int i = 0; i < tabRecords.Count; i++)
		{
			if (tabRecords[i] != null && tabRecords[i].playerId == userId)
			{
				// The rows hang from their top edge, so a row's top sits at its y plus the scroll.
				float top = tabRecords[i].rtransform.anchoredPosition.y + scrollComponent.contentRect.anchoredPosition.y;
				isUserRowVisible = top <= 0f && top - scrollComponent.row_height >= -viewHeight;
				break;
			}
		}
		if (pinnedRow.gameObject.activeSelf == isUserRowVisible)
		{
			pinnedRow.gameObject.SetActive(!isUserRowVisible);
		}
	}

	/// <summary>
	/// How far the list has scrolled under the header: 0 at the top, 1 once the header is covered.
	/// </summary>
	public float GetTabPositionY()
	{
		return Mathf.Clamp01(scrollComponent.contentRect.anchoredPosition.y / headerHeight);
	}

	public override void Resize()
	{
		for (int i = 0; i < tabRecords.Count; i++)
		{
			if (tabRecords[i] != null)
			{
				tabRecords[i].Resize();
			}
		}
		if (pinnedRow != null)
		{
			pinnedRow.Resize();
		}
	}
}
