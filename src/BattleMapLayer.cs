/// <summary>
/// The map screen's own layer, over the 3D map of quest points; its prefab holds the map's UI and
/// the map itself, whose controller lays the points' markers out.
/// NavigationLayer checks for it so the battle button does not reopen the map.
/// </summary>
public class BattleMapLayer : BaseLayer
{
	public MapController mapController;
}
