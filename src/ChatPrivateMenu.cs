/// <summary>
/// The private chat channels; Show opens it at the conversation with one player.
/// </summary>
public class ChatPrivateMenu : BaseMenu
{
	private static ChatManager.SenderData next_sender = null;

	/// <summary>
	/// The player whose conversation this menu opens at; null when it was opened from the
	/// navigation bar.
	/// </summary>
	public ChatManager.SenderData sender = next_sender;

	public static void Show(ChatManager.SenderData _sender)
	{
		next_sender = _sender;
		Show<ChatPrivateMenu>();
		next_sender = null;
	}

	protected override void OnShow()
	{
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
