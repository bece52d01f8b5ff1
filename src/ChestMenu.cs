using System.Collections;

/// <summary>
/// The chests to pick from after a battle, as the server sets them. The first time, a guide shows
/// how to open one.
/// </summary>
public class ChestMenu : BaseMenu
{
	private static IDictionary next_parameters = null;

	private IDictionary parameters = next_parameters;

	public static void OpenMenu(IDictionary data)
	{
		next_parameters = data;
		ShowGround<ChestMenu>();
	}

	protected override void OnShow()
	{
		ChestLayer.OpenWithParameters(parameters);
		if (PlayerData.Guides["chest_guide"] == 0)
		{
			BaseLayer.Show<GuideChestLayer>();
		}
	}
}
