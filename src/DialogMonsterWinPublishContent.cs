using UnityEngine.UI;

/// <summary>
/// Offers to publish a victory over the monster of a map point.
/// </summary>
public class DialogMonsterWinPublishContent : BaseComponent
{
	public Text text_caption;
	public AvatarComponent avatarComponent;
	public Button button;

	/// <summary>
	/// The monster is the point's own avatar when it has one, else the one of its level and
	/// sublevel.
	/// </summary>
	public void SetMonster(MapCatalog.MapPoint point, MapCatalog.FbPost post)
	{
		text_caption.text = post.LocalizedDescription();
		avatarComponent.avatarData = point.avatar != null ? point.avatar.Value : new AvatarData(AvatarData.Type.Monster, point.level, point.sublevel);
		avatarComponent.titleId = point.level;
		avatarComponent.isNeedUseMonsterShields = true;
		avatarComponent.isLeftSide = false;
		avatarComponent.UpdateImages();
	}

	public override void Resize()
	{
		text_caption.fontSize = DynamicFont.GetFontSizeByAspect(55.0f, 60.0f);
	}
}
