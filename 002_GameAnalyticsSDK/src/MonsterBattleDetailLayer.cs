/*
 * Builds a scrolling list of battle statistics with one row per map point whose icon is a monster,
 * and shows total battles and wins across those rows. CreateContent first destroys any earlier
 * rows and then walks MapCatalog.points. It reads each point's counts from the local player's
 * saved map progress, or from a PlayerAdvance's map_progress when one is passed. OnResize rescales
 * the header fonts and every row, and Update keeps the top header in line with the scroll offset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonsterBattleDetailLayer : BaseLayer
{
	public RectTransform scrolledContentTransform;

	public RectTransform topContentTransform;

	public RectTransform gridContentTransform;

	public Text allBattlesCount;

	public Text allWinsCount;

	public Text caption;

	public Text total;

	public Text battles;

	public Text wins;

	/// <summary>
	/// Holds every row that CreateContent makes; DestroyContent and OnResize work only on rows
	/// listed here.
	/// </summary>
	public List<StatsAvatarRowComponent> monsterRows = new List<StatsAvatarRowComponent>();

	protected override void OnShow()
	{
		OnResize();
	}

	public void DestroyContent()
	{
		for (int i = 0; i < monsterRows.Count; i++)
		{
			// DestroyImmediate removes each old row at once, rather than at the end of the frame,
			// before the new rows are built.
			Object.DestroyImmediate(monsterRows[i].gameObject);
		}
		monsterRows.Clear();
	}

	public void CreateContent(PlayerAdvance advance = null)
	{
		DestroyContent();
		// The base height is 364 and each monster row adds 100, so three monster points give 364 +
		// 300 = 664.
		scrolledContentTransform.sizeDelta = new Vector2(0f, 364f);
		int pointsCount = MapCatalog.points.Length;
		float rowHeight = 100f;
		int monsterRowIndex = 0;
		int totalBattles = 0;
		int totalWins = 0;
		for (int i = 0; i < pointsCount; i++)
		{
			MapCatalog.MapPoint mapPoint = MapCatalog.points[i];
			if (mapPoint.icon != MapCatalog.IconType.Monster)
			{
				continue;
			}
			StatsAvatarRowComponent statsAvatarRowComponent = StatsAvatarRowComponent.Create(mapPoint.icon, mapPoint.level, mapPoint.sublevel, Localizations.GetString(mapPoint.id));
			statsAvatarRowComponent.rtransform.SetParent(gridContentTransform, false);
			// Rows stack downward from -167 in steps of 100: row 0 sits at -167 and row 1 at -267.
			// monsterRowIndex counts only monster rows, so skipped points leave no gap.
			statsAvatarRowComponent.rtransform.anchoredPosition = new Vector2(0f, -167f - monsterRowIndex * rowHeight);
			scrolledContentTransform.sizeDelta += new Vector2(0f, rowHeight);
			int battlesCount = 0;
			int winsCount = 0;
			// A null advance means the local player's own saved progress is shown.
			if (advance == null)
			{
				if (PlayerData.preferences.mapProgress.ContainsKey(mapPoint.id))
				{
					winsCount = PlayerData.preferences.mapProgress[mapPoint.id].winCount;
					// Battles are wins plus losses, so 4 wins and 2 losses show 6 battles; a point
					// with no entry shows 0 and 0.
					battlesCount = winsCount + PlayerData.preferences.mapProgress[mapPoint.id].loseCount;
				}
			}
			else if (advance.map_progress.Contains(mapPoint.id))
			{
				IDictionary pointProgress = advance.map_progress[mapPoint.id] as IDictionary;
				// The unboxing casts need the stored "win" and "lose" values to be boxed doubles;
				// any other boxed type throws InvalidCastException.
				winsCount = (int)(double)pointProgress["win"];
				battlesCount = winsCount + (int)(double)pointProgress["lose"];
			}
			totalBattles += battlesCount;
			totalWins += winsCount;
			statsAvatarRowComponent.SetStats(battlesCount, winsCount);
			monsterRows.Add(statsAvatarRowComponent);
			monsterRowIndex++;
		}
		allBattlesCount.text = totalBattles.ToString();
		allWinsCount.text = totalWins.ToString();
	}

	protected override void OnResize()
	{
		caption.fontSize = DynamicFont.GetFontSizeByAspect(70f, 75f);
		allBattlesCount.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		allWinsCount.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		total.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		battles.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		wins.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		for (int i = 0; i < monsterRows.Count; i++)
		{
			monsterRows[i].Resize();
		}
	}

	/// <summary>
	/// The header's y copies the scroll content's y while that is positive and stays at 0
	/// otherwise, so a negative offset never moves the header.
	/// </summary>
	private void Update()
	{
		if (scrolledContentTransform.anchoredPosition.y > 0f)
		{
			topContentTransform.anchoredPosition = new Vector2(topContentTransform.anchoredPosition.x, scrolledContentTransform.anchoredPosition.y);
		}
		else
		{
			topContentTransform.anchoredPosition = new Vector2(topContentTransform.anchoredPosition.x, 0f);
		}
	}
}
