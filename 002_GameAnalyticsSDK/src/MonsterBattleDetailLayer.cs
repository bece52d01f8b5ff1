using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Table of battles and wins for every monster map point, with overall totals. CreateContent
/// rebuilds the rows from scratch on each call.
/// </summary>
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

	public List<StatsAvatarRowComponent> monsterRows = new List<StatsAvatarRowComponent>();

	protected override void OnShow()
	{
		OnResize();
	}

	public void DestroyContent()
	{
		for (int i = 0; i < monsterRows.Count; i++)
		{
			// DestroyImmediate removes the old rows at once, so none are left when CreateContent
			// lays out new ones in the same frame.
			Object.DestroyImmediate(monsterRows[i].gameObject);
		}
		monsterRows.Clear();
	}

	public void CreateContent(PlayerAdvance advance = null)
	{
		DestroyContent();
		// Height resets to a 364 base, then grows by 100 per monster row. For example, 3 monster
		// rows give 664.
		scrolledContentTransform.sizeDelta = new Vector2(0f, 364f);
		int num = MapCatalog.points.Length;
		float num2 = 100f;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		for (int i = 0; i < num; i++)
		{
			MapCatalog.MapPoint mapPoint = MapCatalog.points[i];
			if (mapPoint.icon != MapCatalog.IconType.Monster)
			{
				continue;
			}
			StatsAvatarRowComponent statsAvatarRowComponent = StatsAvatarRowComponent.Create(mapPoint.icon, mapPoint.level, mapPoint.sublevel, Localizations.GetString(mapPoint.id));
			statsAvatarRowComponent.rtransform.SetParent(gridContentTransform, false);
			// Rows stack downward from -167 in steps of 100: row 0 sits at -167 and row 1 at -267.
			// num3 counts only monster rows, so skipped points leave no gap.
			statsAvatarRowComponent.rtransform.anchoredPosition = new Vector2(0f, -167f - (float)num3 * num2);
			scrolledContentTransform.sizeDelta += new Vector2(0f, num2);
			int num6 = 0;
			int num7 = 0;
			// Without an advance, the player's own stored progress is shown. A point with no entry
			// shows 0 battles and 0 wins.
			if (advance == null)
			{
				if (PlayerData.preferences.mapProgress.ContainsKey(mapPoint.id))
				{
					num7 = PlayerData.preferences.mapProgress[mapPoint.id].winCount;
					num6 = num7 + PlayerData.preferences.mapProgress[mapPoint.id].loseCount;
				}
			}
			else if (advance.map_progress.Contains(mapPoint.id))
			{
				IDictionary dictionary = advance.map_progress[mapPoint.id] as IDictionary;
				// Values in map_progress arrive boxed as double, so they are unboxed as double
				// first and then cast to int.
				num7 = (int)(double)dictionary["win"];
				num6 = num7 + (int)(double)dictionary["lose"];
			}
			num4 += num6;
			num5 += num7;
			statsAvatarRowComponent.SetStats(num6, num7);
			monsterRows.Add(statsAvatarRowComponent);
			num3++;
		}
		allBattlesCount.text = num4.ToString();
		allWinsCount.text = num5.ToString();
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

	private void Update()
	{
		// Pins the top block to the scroll offset while content is scrolled up, and holds it at 0
		// otherwise.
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
