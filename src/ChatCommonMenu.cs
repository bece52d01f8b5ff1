/// <summary>
/// The common chat channel.
/// </summary>
public class ChatCommonMenu : BaseMenu
{
	protected override void OnShow()
	{
		// The common channel needs no partner, so null is passed, and its message input is always
		// open.
		BaseLayer.Show<ChatLayer>().SetChannel(ChatManager.COMMON_CHANNEL, null);
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<MoneyPanelLayer>();
		Timer.Add(0f, GuideManager.ShowGuidesAndDailyQuestAfterNotifications);
	}
}
