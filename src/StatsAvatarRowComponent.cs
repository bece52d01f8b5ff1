/// <summary>
/// A row of the battle statistics for an opponent shown by his avatar (a map point's monster):
/// name, battles and wins, as the image row shows them.
/// </summary>
public class StatsAvatarRowComponent : StatsImageRowComponent
{
	public AvatarComponent avatarComponent;

	/// <summary>
	/// The avatar is that of the point's level and sublevel, on a monster shield for monsters.
	/// </summary>
	public static StatsAvatarRowComponent Create(MapCatalog.IconType icon, int level, int sublevel, string name)
	{
		StatsAvatarRowComponent row = ScrollElement.Create("StatsAvatarRowComponent") as StatsAvatarRowComponent;
		bool isMonster = icon == MapCatalog.IconType.Monster;
		row.avatarComponent.avatarData = new AvatarData(AvatarData.Type.Monster, level, sublevel);
		row.avatarComponent.titleId = level;
		row.avatarComponent.isNeedUseMonsterShields = isMonster;
		row.avatarComponent.UpdateImages();
		row.nameText.text = name;
		return row;
	}
}
