/// <summary>
/// The 3D player model of the menus, as PlayerModelInMainMenuLayer shows it.
/// </summary>
public class PlayerModelMenu
{
	public static bool isShowed
	{
		get { return BaseLayer.IsDisplayed<PlayerModelInMainMenuLayer>(); }
	}

	public static ModelLoader playerModel
	{
		get { return PlayerModelInMainMenuLayer.instance.playerModel; }
	}

	public static void InstantiatePlayerModel(SkinManager modelSkins, int weaponLevel, int shieldLevel, bool withShadow = true, bool forceRecreate = false)
	{
		PlayerModelInMainMenuLayer.instance.InstantiatePlayerModel(modelSkins, weaponLevel, shieldLevel, withShadow, forceRecreate);
	}
}
