/*
 * Fills the friend-request dialog: SetFriend shows the other player's name, avatar and title hat,
 * and Resize sizes the name like a caption and the question like other dialog texts.
 */
using UnityEngine.UI;

/// <summary>
/// Asks whether to accept the friend request of another player, shown with his avatar.
/// </summary>
public class DialogFriendRequestAnswerContent : BaseComponent
{
	public Text text_name;
	public Text text_question;
	public AvatarComponent avatarComponent;
	public CrownComponent crownComponent;
	public Button button_accept;
	public Button button_reject;

	public void SetFriend(FriendData friend)
	{
		text_name.text = friend.displayName;
		avatarComponent.avatarData = friend.avatarData;
		avatarComponent.titleId = friend.level;
		avatarComponent.UpdateImages();
		// The friend's level serves as the title for both avatar and hat, so level 3 wears
		// "hat_2".
		crownComponent.titleId = friend.level;
		crownComponent.UpdateImages();
	}

	public override void Resize()
	{
		text_name.fontSize = DynamicFont.GetFontSizeByAspect(55.0f, 60.0f);
		// Same aspect-based size as DialogContent gives its texts.
		text_question.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
	}
}
