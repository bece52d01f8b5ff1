/// <summary>
/// The map screen's own layer, over the 3D map of quest points; its prefab holds the map's UI.
/// NavigationLayer checks for it so the battle button does not reopen the map.
/// </summary>
public class BattleMapLayer : BaseLayer
{
}
