using UnityEngine.UI;

/// <summary>
/// The friends list: a row for each friend of FriendsManager, and a friend request to the player
/// whose id is typed in.
/// </summary>
public class FriendsLayer : BaseLayer
{
	private static FriendsLayer instance;

	public InputField friendIdInput;

	private ScrollComponent scroll_component;

	protected override void Init()
	{
		instance = this;
		scroll_component = LoadComponent<ScrollComponent>();
		scroll_component.Init(1);
		scroll_component.row_height = 100f;
		scroll_component.SetModeAuto(false);
	}

	protected override void OnShow()
	{
		UpdateUIContent();
	}

	/// <summary>
	/// Gives each row its friend; the rows are made again when the number of friends changed.
	/// </summary>
	public static void UpdateUIContent()
	{
		if (!IsDisplayed(instance))
		{
			return;
		}
		ScrollComponent scroll = instance.scroll_component;
		if (scroll.elements.Count != FriendsManager.friendsData.Count)
		{
			scroll.Clear(false);
			for (int i = 0; i < FriendsManager.friendsData.Count; i++)
			{
				FriendScrollElement row = FriendScrollElement.Create();
				row.is_unify_size = true;
				scroll.AddElement(row);
			}
		}
		for (int i = 0; i < scroll.elements.Count; i++)
		{
			((FriendScrollElement)scroll.elements[i]).SetContent(FriendsManager.friendsData[i]);
		}
	}

	/// <summary>
	/// Asks to send a friend request to the player of the typed id.
	/// </summary>
	public void OnAddFriendClick()
	{
		int serverId;
		if (!int.TryParse(friendIdInput.text, out serverId))
		{
			return;
		}
		AddFriendDialogLayer.SetButtonsText(Localizations.GetString(LocalizationEnum.send_request), Localizations.GetString(LocalizationEnum.add_friend), Localizations.GetString(LocalizationEnum.button_back));
		AddFriendDialogLayer.ShowWithParameters(1, new AvatarData(), friendIdInput.text,
			delegate(System.Action<string> finishAction)
			{
				FriendsManager.AddNewFriend(serverId, finishAction);
			},
			null
		);
	}
}
