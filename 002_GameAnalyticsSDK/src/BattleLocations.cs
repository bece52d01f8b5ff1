/// <summary>
/// Nine battle scene identifiers with implicit values 0 through 8, in declaration order.
/// </summary>
public enum BattleLocations
{
    WOOD_SCENE,
    BULL_SCENE,
    ORC_SCENE,
    BONE_SCENE,
    EGYPT_SCENE,
    SWAMP_SCENE,
    STONE_SCENE,
    LICH_SCENE,
    EAGLE_SCENE,
}
