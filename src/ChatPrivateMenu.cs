/// <summary>
/// The private chat channels; Show opens it at the conversation with one player.
/// </summary>
public class ChatPrivateMenu : BaseMenu
{
	private static ChatManager.SenderData next_sender = null;

	/// <summary>
	/// The player whose conversation this menu opens at; null when it was opened from the
	/// navigation bar or a tab, which open the conversation of ChatManager.PrivateAbonent.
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
		BaseLayer.Show<ChatLayer>().SetChannel(ChatManager.PRIVATE_CHANNEL, sender ?? ChatManager.PrivateAbonent());
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
