/// <summary>
/// Five slots numbered 0 to 4; the numbers differ from ItemType's same-named members, e.g. Weapon
/// is 2 here but 0 there, so casting between them mismatches.
/// </summary>
public enum ModelPart
{
    Armor,
    Helmet,
    Weapon,
    Shield,
    Skill
}
