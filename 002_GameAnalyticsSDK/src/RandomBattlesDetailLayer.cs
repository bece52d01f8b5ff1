/*
 * Shows per-location random-battle stats. CreateContent builds one row for each Knight map point,
 * taking counts from the local player's map progress or, when a PlayerAdvance is passed, from its
 * map_progress, and it sums the totals. OnResize rescales fonts and rows, and Update keeps the top
 * section following upward scroll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RandomBattlesDetailLayer : BaseLayer {
	public RectTransform scrolledContentTransform;
	public RectTransform topContentTransform;
	public RectTransform gridContentTransform;
	public Text allBattlesCount;
	public Text allWinsCount;
	public Text caption;
	public Text total;
	public Text battles;
	public Text wins;
	
	public List<StatsImageRowComponent> statsRows = new List<StatsImageRowComponent>();
	
	protected override void OnShow ()
	{
		OnResize();
	}
	
	/// <summary>
	/// DestroyImmediate removes the rows at once, so CreateContent can rebuild them in the same
	/// call.
	/// </summary>
	public void DestroyContent ()
	{
		for(int i = 0; i < statsRows.Count; i++) {
			GameObject.DestroyImmediate(statsRows[i].gameObject);
		}
		
		statsRows.Clear();
	}
	
	/// <summary>
	/// Rebuilds from scratch. Content height starts at 364 and grows 100 per row, so three rows
	/// give 664. Row n sits at y = −167 − 100n.
	/// </summary>
	public void CreateContent (PlayerAdvance advance = null)
	{
		DestroyContent();
        scrolledContentTransform.sizeDelta = new Vector2(0.0f, 364.0f);
		float itemHeight = 100.0f;
		int totalBattles = 0;
		int allWins = 0;
        int rowIdx = 0;
		for(int i = 0; i < MapCatalog.points.Length; i++) {
			
			MapCatalog.MapPoint mapPoint = MapCatalog.points[i];
			if(mapPoint.icon == MapCatalog.IconType.Knight) {
				StatsImageRowComponent statsRow = StatsImageRowComponent.Create(MapCatalog.IconType.Knight, mapPoint.iconColor, Localizations.GetString(mapPoint.id), 1.0f);
				statsRow.rtransform.SetParent(gridContentTransform, false);
				statsRow.rtransform.anchoredPosition = new Vector2(0.0f, -167.0f - rowIdx * itemHeight);
				scrolledContentTransform.sizeDelta += new Vector2(0.0f, itemHeight);
				
				int battlesCount = 0;
				int winsCount = 0;
				// Without an advance, counts come from local mapProgress; with one, from its "win"
				// and "lose" numbers. A point missing from the chosen source shows 0 battles and 0
				// wins.
				if(advance == null && PlayerData.preferences.mapProgress.ContainsKey(mapPoint.id)) {
					winsCount = PlayerData.preferences.mapProgress[mapPoint.id].winCount;
					battlesCount = winsCount + PlayerData.preferences.mapProgress[mapPoint.id].loseCount;
				}
				if(advance != null && advance.map_progress.Contains(mapPoint.id)) {
					IDictionary dictData = advance.map_progress[mapPoint.id] as IDictionary;
					winsCount = (int) (double) dictData["win"];
					battlesCount = winsCount + (int) (double) dictData["lose"];
				}
				
				totalBattles += battlesCount;
				allWins += winsCount;
				
				statsRow.SetStats(battlesCount, winsCount);
				statsRows.Add(statsRow);
				rowIdx++;
			}
		}
		
		allBattlesCount.text = totalBattles.ToString();
		allWinsCount.text = allWins.ToString();
	}
	
	protected override void OnResize ()
	{
		caption.fontSize = DynamicFont.GetFontSizeByAspect(70.0f, 75.0f);
		allBattlesCount.fontSize = DynamicFont.GetFontSizeByAspect(38.0f, 42.0f);
		allWinsCount.fontSize = DynamicFont.GetFontSizeByAspect(38.0f, 42.0f);
		total.fontSize = DynamicFont.GetFontSizeByAspect(38.0f, 42.0f);
		battles.fontSize = DynamicFont.GetFontSizeByAspect(38.0f, 42.0f);
		wins.fontSize = DynamicFont.GetFontSizeByAspect(38.0f, 42.0f);
		
		for(int i = 0; i < statsRows.Count; i++) {
			statsRows[i].Resize();
		}
	}
	
	void Update ()
	{
		// When the list is scrolled up, the top section follows the scroll offset; otherwise it is
		// held at 0.
		if(scrolledContentTransform.anchoredPosition.y > 0.0f) {
			topContentTransform.anchoredPosition = new Vector2(topContentTransform.anchoredPosition.x, scrolledContentTransform.anchoredPosition.y);
		}
		else {
			topContentTransform.anchoredPosition = new Vector2(topContentTransform.anchoredPosition.x, 0);
		}
	}
}
