/// <summary>
/// Five item kinds, Weapon = 0 through Skin = 4; reordering the members changes their numeric
/// values.
/// </summary>
public enum ItemType
{
    Weapon,
    Shield,
    Armor,
    Skill,
    Skin
}
