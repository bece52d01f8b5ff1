using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the battle statistics for a kind of battle shown by its icon (knights in their colour,
/// guardians): name, battles and wins.
/// </summary>
public class StatsImageRowComponent : ScrollElement
{
	public ImageLoader iconImage;
	public ImageLoader iconBackImage;
	public Text nameText;
	public Text battlesText;
	public Text winsText;

	/// <summary>
	/// The icon's coloured back takes color; scale sizes the icon.
	/// </summary>
	public static StatsImageRowComponent Create(MapCatalog.IconType icon, Color color, string name, float scale = 1f)
	{
		StatsImageRowComponent row = ScrollElement.Create("StatsImageRowComponent") as StatsImageRowComponent;
		string iconName = icon == MapCatalog.IconType.GuardianBattle ? "guardian_battle_icon" : "battle_icon";
		row.iconImage.imageName = iconName;
		row.iconImage.ShowImage(delegate
		{
			row.iconImage.SetImageSize(scale);
		});
		row.iconBackImage.SetImageColor(color);
		row.iconBackImage.imageName = iconName + "_color_50";
		row.iconBackImage.ShowImage(delegate
		{
			row.iconBackImage.SetImageSize(scale);
		});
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
