/// <summary>
/// The chat channel of the player's clan.
/// </summary>
public class ChatClanMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<ChatLayer>().SetChannel(ChatManager.CLAN_CHANNEL, null);
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
	}
}
