/// <summary>
/// Battle kinds with explicit integer values; 7 and 8 are not assigned, so casting either number to
/// this enum gives an unnamed value.
/// </summary>
public enum BattleType
{
    RANDOM_BOT_BATTLE = 0,
    RANDOM_PEOPLE_BATTLE = 1,
    MONSTER_BATTLE = 2,
    TOURNAMENT_BATTLE = 3,
    LORD_BATTLE = 4,
    CHAT_PEOPLE_BATTLE = 5,
    FRIEND_BATTLE = 6,
    GUARDIAN_BATTLE = 9,
    CLAN_BATTLE = 10,
    CLAN_GUARDIAN_BATTLE = 11,
}
