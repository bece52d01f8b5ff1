/// <summary>
/// Card ids of CardsCatalog, which are also the skill ids (BaseSkill.SkillsNames): BITE is the
/// healing card, LUNGE the thrust, BURN_RAGE the curse, BRAKE the defence break.
/// </summary>
public enum CardIDS
{
	BITE = 13,
	LUNGE = 14,
	FEINT = 15,
	CONTUSION = 16,
	DUAL_SHIELD = 17,
	BURN_RAGE = 18,
	RAGE_BURST = 19,
	BRAKE = 20,
	FINAL_HIT = 21,
	REFLECTION = 22
}
