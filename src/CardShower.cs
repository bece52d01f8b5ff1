/// <summary>
/// Shows the cards played in a round: the slot on the player's panel grows and the card's effect
/// plays on the characters, or a failed card drops. isNeedClearCards holds from the first card of
/// a round until the round's cards are put away.
/// </summary>
public class CardShower
{
	public static bool isNeedClearCards;

	/// <summary>
	/// Seconds the round's cards stay up after the round ends.
	/// </summary>
	private const float clearDelay = 0.5f;

	public static void ShowCard(BattlePlayer owner, BattlePlayer other, int slotIndex)
	{
		isNeedClearCards = true;
		if (BattleLayer.instance != null)
		{
			BattleLayer.instance.playersUI[owner.playerIndex].IncreaseSlot(slotIndex);
		}
		if (CharacterAnimation.instance != null)
		{
			owner.activeSkills[slotIndex].OnShowingSkillEffect(owner, other);
		}
	}

	public static void DropCard(BattlePlayer owner, int slotIndex)
	{
		isNeedClearCards = true;
		if (BattleLayer.instance != null)
		{
			BattleLayer.instance.playersUI[owner.playerIndex].DropDownSlot(slotIndex);
		}
	}

	public static void ClearCards()
	{
		if (!isNeedClearCards)
		{
			return;
		}
		Timer.Add(clearDelay, delegate {
			isNeedClearCards = false;
		});
	}
}
