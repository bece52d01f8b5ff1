using System;

/// <summary>
/// What the player is given before the map: the daily reward due, then a daily quest not seen yet,
/// over the start awards' background. When nothing is left to show, the map opens and the waiting
/// actions run.
/// </summary>
public class StartAwardsMenu : BaseMenu
{
	private static Action on_sequence_finish = null;

	protected override void OnShow()
	{
		BaseLayer.Show<StartAwardsLayer>();
		BaseLayer.Show<DailyQuestLayer>();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}

	/// <summary>
	/// Shows the next award not seen yet, or ends the sequence; onFinish runs when it ends.
	/// </summary>
	public static void TryStartSequence(Action onFinish)
	{
		if (onFinish != null)
		{
			on_sequence_finish += onFinish;
		}
		if (DailyRewardControl.is_reward_due)
		{
			// Taking the reward goes on with the sequence.
			if (!BaseLayer.IsDisplayed<DailyRewardDialogLayer>())
			{
				DailyRewardDialogLayer.on_finish = () => TryStartSequence(null);
				BaseLayer.Show<DailyRewardDialogLayer>();
			}
			return;
		}
		if (DailyQuestMenu.questInfo != null && !DailyQuestMenu.isFirstViewSuccess)
		{
			DailyQuestMenu.isSimpleMode = true;
			ShowGround<StartAwardsMenu>();
			return;
		}
		Action finish = on_sequence_finish;
		on_sequence_finish = null;
		ShowGround<BattleMapMenu>();
		if (finish != null)
		{
			finish();
		}
	}
}
