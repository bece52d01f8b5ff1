/// <summary>
/// Eleven color names with implicit values 0 (Black) through 10 (Orange).
/// </summary>
public enum InventoryColor
{
    Black,
    White,
    Gold,
    Green,
    Red,
    Violet,
    Pink,
    Blue,
    DarkGold,
    Turquoise,
    Orange
}
