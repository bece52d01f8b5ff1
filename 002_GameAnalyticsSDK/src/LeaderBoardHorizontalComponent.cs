/*
 * Fetches a leaderboard from the server and lays its rows out side by side, 534 units apart,
 * inside a scrolling content. Rows are built by coroutines, and only a window of them stays
 * parented to the content and active; CutElements shifts that window whenever UpdatePlayerRow sees
 * the scroll position change. A separate pinned copy of the player's row is shown at the left or
 * right edge while the player's in-list row is off screen, or always at the right edge when the
 * player is outside the fetched list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderBoardHorizontalComponent : MonoBehaviour
{
	public GameObject mainTabObject;

	public RectTransform contentTansform;

	public RectTransform playerRowTransform;

	public RectTransform trackedRowTransform;

	protected LeaderboardShortRowComponent playerRow;

	protected LeaderboardShortRowComponent trackedRow;

	/// <summary>
	/// True when the pinned player row should always be shown at the right edge.
	/// </summary>
	protected bool isPlayerNotInBoard;

	protected List<LeaderboardShortRowComponent> leaderBoardRows = new List<LeaderboardShortRowComponent>();

	/// <summary>
	/// Coroutines still building rows; windowing waits until this returns to zero.
	/// </summary>
	protected int rowsLoadingCount;

	/// <summary>
	/// Rows kept active after loading; UpdatePlayerRow recomputes it from the canvas width.
	/// </summary>
	protected int maxElementsInScreen = 4;

	/// <summary>
	/// Left screen edge, 0, at which the pinned row is clamped.
	/// </summary>
	private static float maxPoint = 0;

	private int currentLimitRow;

	/// <summary>
	/// First visible column index seen on the previous UpdatePlayerRow call.
	/// </summary>
	private int lastBaseElement;

	public virtual void GetTabData(MainInterface.AsyncOperationDelegate operationDelegate)
	{
		ServerOperations.CallUniversallCommand("get_leader_board", new string[2]
		{
			"board_type",
			"forced_update"
		}, new string[2]
		{
			"1",
			(leaderBoardRows.Count <= 0) ? "1" : "0"
		}, delegate(string response)
		{
			IDictionary dictionary = (IDictionary)MiniJSON_dortador.jsonDecode(response);
			// A missing result becomes an empty string and falls through to OperationFailed.
			string result = ((!dictionary.Contains("result")) ? string.Empty : ((string)dictionary["result"]));
			// The component may have been destroyed while the request was pending; then no result
			// is reported.
			if (this == null)
			{
				return;
			}
			if (result == "UpdatedData")
			{
				isPlayerNotInBoard = true;
				ClearBoard();
				// Width starts at 0 and grows by 534 for each row added to the content.
				contentTansform.sizeDelta = new Vector2(0f, 130f);
				IList list = (IList)dictionary["data"];
				for (int i = 0; i < list.Count; i++)
				{
					// Copied so each callback captures its own index instead of the loop variable.
					int index = i;
					IDictionary playerEntry = (IDictionary)list[i];
					// JSON numbers decode as double, hence the double cast before comparing with
					// the client token.
					if ((int)(double)playerEntry["id"] == ConnectionManager.ClientToken)
					{
						isPlayerNotInBoard = false;
						// The player gets two rows: a pinned copy outside the list, hidden until
						// UpdatePlayerRow needs it, and the in-list row that UpdatePlayerRow
						// tracks.
						CreateRowAsync(playerEntry, index, true, delegate(LeaderboardShortRowComponent rowScript)
						{
							playerRow = rowScript;
							playerRowTransform = (RectTransform)rowScript.transform;
							rowScript.transform.SetParent(mainTabObject.transform, false);
							playerRowTransform.gameObject.SetActive(false);
						}, false);
						CreateRowAsync(playerEntry, index, true, delegate(LeaderboardShortRowComponent rowScript)
						{
							leaderBoardRows[index] = rowScript;
							trackedRowTransform = (RectTransform)rowScript.transform;
							trackedRow = leaderBoardRows[index];
						}, true);
					}
					else
					{
						CreateRowAsync(playerEntry, index, false, delegate(LeaderboardShortRowComponent rowScript)
						{
							leaderBoardRows[index] = rowScript;
						});
					}
				}
				// A player_row entry gets a single row at index -1 that serves as both pinned and
				// tracked row, and the pinned row is then always shown.
				if (dictionary.Contains("player_row") && list.Count > 0)
				{
					isPlayerNotInBoard = true;
					CreateRowAsync((IDictionary)dictionary["player_row"], -1, true, delegate(LeaderboardShortRowComponent rowScript)
					{
						playerRow = rowScript;
						playerRowTransform = (RectTransform)rowScript.transform;
						rowScript.transform.SetParent(mainTabObject.transform, false);
						trackedRowTransform = (RectTransform)rowScript.transform;
					}, false);
				}
				if (isPlayerNotInBoard)
				{
					// 520 matches the offset from the right edge at which UpdatePlayerRow pins the
					// row.
					contentTansform.sizeDelta += new Vector2(520f, 0f);
				}
				if (operationDelegate != null)
				{
					// Reported as soon as the rows are requested, before their coroutines finish.
					operationDelegate(MainInterface.AsyncOperationResult.OperationComplete);
				}
			}
			else if (result == "NotNeedUpdate")
			{
				if (operationDelegate != null)
				{
					operationDelegate(MainInterface.AsyncOperationResult.OperationComplete);
				}
			}
			else if (operationDelegate != null)
			{
				operationDelegate(MainInterface.AsyncOperationResult.OperationFailed);
			}
		});
	}

	public void ClearBoard()
	{
		if (playerRow != null)
		{
			Object.DestroyImmediate(playerRow.gameObject);
			playerRow = null;
		}
		if (leaderBoardRows.Count > 0)
		{
			for (int i = 0; i < leaderBoardRows.Count; i++)
			{
				Object.DestroyImmediate(leaderBoardRows[i].gameObject);
			}
			leaderBoardRows.Clear();
		}
	}

	protected virtual void CreateRowAsync(object rowDict, int index, bool isPlayer, System.Action<LeaderboardShortRowComponent> onFinishloading, bool add_to_scroll = true)
	{
		rowsLoadingCount++;
		if (add_to_scroll)
		{
			// A null placeholder reserves the slot so the callback can fill leaderBoardRows[index]
			// whichever coroutine finishes first; rows with add_to_scroll false take no slot.
			leaderBoardRows.Add(null);
		}
		BaseMenu.instanceForCoroutine.StartCoroutine(LeaderboardShortRowComponent.SetLeaderboardRow(rowDict as IDictionary, index, isPlayer, delegate(LeaderboardShortRowComponent rowScript)
		{
			rowsLoadingCount--;
			onFinishloading(rowScript);
			if (add_to_scroll)
			{
				AddRowToContent(rowScript, index);
			}
			// Once every row exists, rows from index maxElementsInScreen onward are moved under
			// mainTabObject and hidden, leaving the first window visible.
			if (rowsLoadingCount == 0)
			{
				for (int i = 0; i < leaderBoardRows.Count; i++)
				{
					if (i >= maxElementsInScreen)
					{
						leaderBoardRows[i].transform.SetParent(mainTabObject.transform);
						leaderBoardRows[i].gameObject.SetActive(false);
					}
				}
			}
		}));
	}

	protected void AddRowToContent(LeaderboardShortRowComponent rowScript, int index)
	{
		rowScript.transform.SetParent(contentTansform, false);
		((RectTransform)rowScript.transform).anchoredPosition = new Vector2(534 * index, 0f);
		contentTansform.sizeDelta += new Vector2(534f, 0f);
	}

	/// <summary>
	/// baseElement is the first column in view. In the middle range it hides baseElement-2 and
	/// baseElement+max, and shows baseElement-1 and baseElement+max-1, so one call per column step
	/// in either direction keeps that range active; with max 4 and base 5 it hides rows 3 and 9 and
	/// shows 4 and 8.
	/// </summary>
	public void CutElements(int baseElement)
	{
		if (baseElement > 1 && baseElement < leaderBoardRows.Count - maxElementsInScreen)
		{
			leaderBoardRows[baseElement - 2].transform.SetParent(mainTabObject.transform);
			leaderBoardRows[baseElement - 2].gameObject.SetActive(false);
			leaderBoardRows[baseElement - 1].transform.SetParent(contentTansform);
			((RectTransform)leaderBoardRows[baseElement - 1].transform).anchoredPosition = new Vector2(534 * (baseElement - 1), 0f);
			leaderBoardRows[baseElement - 1].gameObject.SetActive(true);
			leaderBoardRows[baseElement + maxElementsInScreen - 1].gameObject.SetActive(true);
			leaderBoardRows[baseElement + maxElementsInScreen - 1].transform.SetParent(contentTansform);
			((RectTransform)leaderBoardRows[baseElement + maxElementsInScreen - 1].transform).anchoredPosition = new Vector2(534 * (baseElement + maxElementsInScreen - 1), 0f);
			leaderBoardRows[baseElement + maxElementsInScreen].transform.SetParent(mainTabObject.transform);
			leaderBoardRows[baseElement + maxElementsInScreen].gameObject.SetActive(false);
		}
		else if (baseElement >= leaderBoardRows.Count - maxElementsInScreen)
		{
			int lastColumn = Mathf.Min(baseElement + maxElementsInScreen - 1, leaderBoardRows.Count - 1);
			leaderBoardRows[lastColumn].gameObject.SetActive(true);
			leaderBoardRows[lastColumn].transform.SetParent(contentTansform);
			((RectTransform)leaderBoardRows[lastColumn].transform).anchoredPosition = new Vector2(534 * lastColumn, 0f);
		}
		else if (baseElement == 1)
		{
			leaderBoardRows[0].gameObject.SetActive(true);
			leaderBoardRows[0].transform.SetParent(contentTansform);
			((RectTransform)leaderBoardRows[0].transform).anchoredPosition = new Vector2(0f, 0f);
			leaderBoardRows[maxElementsInScreen].gameObject.SetActive(true);
			leaderBoardRows[maxElementsInScreen].transform.SetParent(contentTansform);
			((RectTransform)leaderBoardRows[maxElementsInScreen].transform).anchoredPosition = new Vector2(534 * maxElementsInScreen, 0f);
		}
	}

	public void UpdatePlayerRow()
	{
		float rightEdgeX = ((RectTransform)BaseLayer.mainCanvas.transform).sizeDelta.x - 520f;
		// A 1920-wide canvas gives ceil(3.6) + 1 = 5.
		maxElementsInScreen = Mathf.CeilToInt(((RectTransform)BaseLayer.mainCanvas.transform).sizeDelta.x / 534f) + 1;
		if (leaderBoardRows != null && leaderBoardRows.Count > 0 && rowsLoadingCount == 0)
		{
			// Content scrolled to x = -1200 gives floor(2.25) = 2.
			currentLimitRow = Mathf.Max(Mathf.FloorToInt(contentTansform.anchoredPosition.x / -534f), 0);
			if (currentLimitRow != lastBaseElement)
			{
				for (int i = 1; i <= Mathf.Abs(currentLimitRow - lastBaseElement); i++)
				{
					// Steps one column at a time toward currentLimitRow, the sign term being +1 or
					// -1; going from 2 to 5 calls CutElements(3), (4) and (5).
					CutElements(lastBaseElement + (currentLimitRow - lastBaseElement) / Mathf.Abs(currentLimitRow - lastBaseElement) * i);
				}
			}
			lastBaseElement = currentLimitRow;
		}
		if (playerRowTransform != null && trackedRowTransform != null)
		{
			if (isPlayerNotInBoard)
			{
				if (!playerRowTransform.gameObject.activeSelf)
				{
					playerRowTransform.gameObject.SetActive(true);
				}
				playerRowTransform.anchoredPosition = new Vector3(rightEdgeX, playerRowTransform.anchoredPosition.y);
				return;
			}
			// The tracked row's on-screen x, its content position plus the scroll offset.
			float trackedRowX = trackedRowTransform.anchoredPosition.x + contentTansform.anchoredPosition.x;
			// When the in-list row has passed either edge, the pinned copy appears clamped to that
			// edge; otherwise it is hidden while the in-list row is in view.
			if (trackedRowX <= maxPoint || trackedRowX >= rightEdgeX)
			{
				if (!playerRowTransform.gameObject.activeSelf)
				{
					playerRowTransform.gameObject.SetActive(true);
				}
				if (trackedRowX <= maxPoint)
				{
					playerRowTransform.anchoredPosition = new Vector3(maxPoint, playerRowTransform.anchoredPosition.y);
				}
				else
				{
					playerRowTransform.anchoredPosition = new Vector3(rightEdgeX, playerRowTransform.anchoredPosition.y);
				}
			}
			else if (playerRowTransform.gameObject.activeSelf)
			{
				playerRowTransform.gameObject.SetActive(false);
			}
		}
	}
}
