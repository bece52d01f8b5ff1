/// <summary>
/// The map screen's own layer, over the 3D map of quest points; its prefab holds the map's UI and
/// the map itself, whose controller lays the points' markers out.
/// NavigationLayer checks for it so the battle button does not reopen the map. As on the other
/// ground layers, the back key here offers to leave the game.
/// </summary>
public class BattleMapLayer : BaseLayer
{
	public MapController mapController;

	protected override void Init()
	{
		HandleBackAction();
	}

	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer();
		return true;
	}
}
