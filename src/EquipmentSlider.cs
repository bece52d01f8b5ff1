/// <summary>
/// Equipment ids and places in the catalogs. An item's id is its catalog entry's itemLevel; one
/// table serves weapons, shields and armour, whose catalogs hold their ids at the same places.
/// </summary>
public class EquipmentSlider
{
	/// <summary>
	/// The catalog index of each item id, -1 for an id no catalog holds.
	/// </summary>
	public static int[] itemsInversOfsset
	{
		get
		{
			BaseItemCatalog[][] catalogs = new BaseItemCatalog[][] { WeaponCatalog.catalog, ShieldCatalog.catalog, ArmorCatalog.catalog };
			int maxId = -1;
			foreach (BaseItemCatalog[] catalog in catalogs)
			{
				foreach (BaseItemCatalog item in catalog)
				{
					maxId = System.Math.Max(maxId, item.itemLevel);
				}
			}

			int[] indices = new int[maxId + 1];
			for (int i = 0; i < indices.Length; i++)
			{
				indices[i] = -1;
			}
			foreach (BaseItemCatalog[] catalog in catalogs)
			{
				for (int i = 0; i < catalog.Length; i++)
				{
					if (catalog[i].itemLevel >= 0 && indices[catalog[i].itemLevel] < 0)
					{
						indices[catalog[i].itemLevel] = i;
					}
				}
			}
			return indices;
		}
	}
}
