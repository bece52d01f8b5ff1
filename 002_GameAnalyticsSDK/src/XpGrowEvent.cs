/// <summary>
/// Events with explicit values from -1 (custom) up to 7, so reordering the members keeps their
/// numbers.
/// </summary>
public enum XpGrowEvent
{
	custom = -1,
	win = 0,
	lose = 1,
	tournament = 2,
	star1 = 3,
	star2 = 4,
	star3 = 5,
	training_win = 6,
    fake_random_bot = 7
}
