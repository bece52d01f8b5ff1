/// <summary>
/// Six threshold kinds numbered 0 to 5; Count equals 6, the number of kinds declared before it.
/// </summary>
public enum ThresholdType
{
	PlayerSelectSkill,
	PlayerSelectDefend,
	PlayerSelectAttack,
	EnemySelectSkill,
	EnemySelectDefend,
	EnemySelectAttack,
	Count
}
