/// <summary>
/// Which profile screen is open: the local player's own or another player's.
/// </summary>
public class PlayerInfoMenu
{
	public static bool isMenuShowed
	{
		get { return BaseMenu.current_menu is ProfileEntryMenu || BaseMenu.current_menu is OtherPlayerProfileMenu; }
	}

	public static bool isMenuInOtherPlayerMode
	{
		get { return BaseMenu.current_menu is OtherPlayerProfileMenu; }
	}
}
