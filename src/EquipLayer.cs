/// <summary>
/// The equipment screen's layer over the shop entry: its buttons lead into the catalogs.
/// </summary>
public class EquipLayer : BaseLayer
{
	public static EquipLayer instance;

	protected override void Init()
	{
		instance = this;
	}

	public void OnWeaponsButtonClick()
	{
		BaseMenu.Show<ShopSectionSwordsMenu>();
	}
}
