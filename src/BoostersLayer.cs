using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One block per title level, top to bottom, each with that level's boosters. The blocks are made
/// on the first show; UpdateEnableStatus redraws them from PlayerData.
/// </summary>
public class BoostersLayer : BaseLayer
{
	public static BoostersLayer instance;

	/// <summary>
	/// The scrolled content the level blocks are stacked in.
	/// </summary>
	public RectTransform content;

	private List<BoostersLevelComponent> levels = new List<BoostersLevelComponent>();

	private List<BoosterComponent> boosters = new List<BoosterComponent>();

	protected override void Init()
	{
		instance = this;
	}

	protected override void OnShow()
	{
		if (levels.Count == 0)
		{
			CreateLevels();
		}
		UpdateEnableStatus();
	}

	private void CreateLevels()
	{
		GameObject levelPrefab = Resources.Load<GameObject>("Prefabs/Components/Boosters/BoostersLevelComponent");
		for (int i = 0; i < BoostersCatalog.boostersTable.Count; i++)
		{
			GameObject levelObject = Instantiate(levelPrefab);
			levelObject.transform.SetParent(content, false);
			BoostersLevelComponent level = levelObject.GetComponent<BoostersLevelComponent>();
			boosters.AddRange(level.CreateBoosters(i));
			levels.Add(level);
		}
	}

	/// <summary>
	/// Refreshes every level's text and every booster's taken, locked or spent look, and stacks the
	/// blocks by their heights.
	/// </summary>
	public void UpdateEnableStatus()
	{
		float top = 0f;
		for (int i = 0; i < levels.Count; i++)
		{
			float height = levels[i].SetState();
			levels[i].thisTransform.anchoredPosition = new Vector2(0f, -top);
			top += height;
		}
		content.sizeDelta = new Vector2(content.sizeDelta.x, top);
		for (int i = 0; i < boosters.Count; i++)
		{
			boosters[i].SetEnableStatus(boosters[i].isEnabled);
			boosters[i].SetTakeState();
		}
	}
}
