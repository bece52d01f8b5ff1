using UnityEngine;

/// <summary>
/// The training battle's hint over the battle screen: a hand on the fight button until the player
/// strikes.
/// </summary>
public class GuideTrainingBattleLayer : BaseLayer
{
	public GuideHandComponent helpHand;

	protected override void Init()
	{
		depth_level = 50;
	}

	protected override void OnShow()
	{
		helpHand.gameObject.SetActive(true);
		helpHand.StartUsualClickAnimation();
	}

	void Update()
	{
		if (IsDisplayed(this) && BattleLayer.instance != null && !BattleLayer.instance.IsPlayerTurn)
		{
			Hide();
		}
	}
}
