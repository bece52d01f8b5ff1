using System.Collections;

/// <summary>
/// The guardian battles: the guardians of the player's title to be beaten one by one, as the
/// server sends them.
/// </summary>
public class GuardianMenu : BaseMenu
{
	public static void ShowGrid(IDictionary data)
	{
		GuardianGridLayer.gridParameters = data;
		ShowGround<GuardianMenu>();
	}

	protected override void OnShow()
	{
		BaseLayer.Show<GuardianGridLayer>();
	}
}
