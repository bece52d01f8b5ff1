/// <summary>
/// The old menu system's interface of the player's model in the main menu; MenuProcessor knows
/// interfaces by their names, and this one goes by the class's name.
/// </summary>
public class PlayerModel
{
}
