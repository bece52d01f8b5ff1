using UnityEngine.UI;

/// <summary>
/// A row of the battle statistics for an opponent shown by his avatar (a map point's monster):
/// name, battles and wins.
/// </summary>
public class StatsAvatarRowComponent : ScrollElement
{
	public AvatarComponent avatarComponent;
	public Text nameText;
	public Text battlesText;
	public Text winsText;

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

	public void SetStats(int battlesCount, int winsCount)
	{
		battlesText.text = battlesCount.ToString();
		winsText.text = winsCount.ToString();
	}

	public override void Resize()
	{
		nameText.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		battlesText.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
		winsText.fontSize = DynamicFont.GetFontSizeByAspect(38f, 42f);
	}
}
