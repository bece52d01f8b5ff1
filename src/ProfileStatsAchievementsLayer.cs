using UnityEngine;

/// <summary>
/// One row per achievement, in the order given.
/// </summary>
public class ProfileStatsAchievementsLayer : BaseLayer
{
	public static ScrollComponent scroll_component;

	protected override void Init()
	{
		scroll_component = LoadComponent<ScrollComponent>();
		scroll_component.Init(1);
		scroll_component.SetModeAuto(false);
		scroll_component.SetIndent(new Vector4(140f, 140f, 0f, 0f));
	}

	/// <summary>
	/// Builds the rows anew. Another player's achievements not reached yet stay empty.
	/// </summary>
	public void SetAchievements(AchievementEntity[] achievementList, bool isOtherPlayer)
	{
		scroll_component.Clear(true);
		for (int i = 0; i < achievementList.Length; i++)
		{
			AchievementScrollElement element = AchievementScrollElement.Create();
			element.SetAchievement(achievementList[i], isOtherPlayer);
			scroll_component.AddElement(element);
		}
		scroll_component.UpdatecontentSize();
	}

	/// <summary>
	/// Shows each row's achievement again, as it is now.
	/// </summary>
	public static void UpdateRows()
	{
		if (scroll_component == null)
		{
			return;
		}
		foreach (ScrollElement element in scroll_component.elements)
		{
			AchievementScrollElement row = element as AchievementScrollElement;
			if (row != null)
			{
				row.UpdateContent();
			}
		}
	}
}
