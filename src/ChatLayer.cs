using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The chat: the messages of one channel (common, the player's clan, or a private conversation)
/// with the message input and the message-type buttons, and in the clan channel the lives to ask
/// the clan for. The tabs switch the channel.
/// </summary>
public class ChatLayer : BaseLayer
{
	public static ChatLayer instance;

	public Text commonTabText;
	public Text clanTabText;
	public Text privateTabText;
	/// <summary>
	/// The partner's name in a private conversation.
	/// </summary>
	public Text abonentNameText;

	private ScrollComponent scroll_component;
	private ChatMessageInputComponent messageInput;
	private ChatMessageTypeButtonsComponent messageTypeButtons;
	private ChatClanLifesInfoComponent clanLifesInfo;

	private string channel = ChatManager.COMMON_CHANNEL;
	private ChatManager.SenderData abonent;

	protected override void Init()
	{
		instance = this;
		scroll_component = LoadComponent<ScrollComponent>();
		scroll_component.Init(1);
		scroll_component.row_height = 100f;
		scroll_component.SetModeAuto(false);
		messageInput = LoadComponent<ChatMessageInputComponent>();
		messageInput.SetPositionRelativeToChatMessages(ChatManager.IsLastMessagesOnTop());
		messageTypeButtons = LoadComponent<ChatMessageTypeButtonsComponent>();
		messageTypeButtons.SetShadows(0);
		clanLifesInfo = LoadComponent<ChatClanLifesInfoComponent>();
	}

	protected override void OnShow()
	{
		commonTabText.text = Localizations.GetString(LocalizationEnum.CommonChat);
		clanTabText.text = Localizations.GetString(LocalizationEnum.ClanChat);
		privateTabText.text = Localizations.GetString(LocalizationEnum.PrivateChat);
		messageTypeButtons.text_normal.text = Localizations.GetString(LocalizationEnum.SimpleChatMessage);
		messageTypeButtons.text_premium.text = Localizations.GetString(LocalizationEnum.AdvancedChatMessage);
		messageTypeButtons.Resize();
	}

	/// <summary>
	/// Shows the channel; abonent is the partner of a private one. The clan channel needs a clan and
	/// a private one a partner, else the input gives way to a note.
	/// </summary>
	public void SetChannel(string _channel, ChatManager.SenderData _abonent)
	{
		channel = _channel;
		abonent = (channel == ChatManager.PRIVATE_CHANNEL) ? _abonent : null;
		bool isInClanChannel = channel == ChatManager.CLAN_CHANNEL && PlayerData.preferences.clan != null;
		bool isOpen = channel == ChatManager.COMMON_CHANNEL || isInClanChannel || abonent != null;
		messageInput.ShowControls(isOpen);
		messageInput.MakePrivate(abonent != null);
		messageInput.text_nochats.gameObject.SetActive(!isOpen);
		messageInput.text_nochats.text = Localizations.GetString(channel == ChatManager.CLAN_CHANNEL ? LocalizationEnum.NotInClan : LocalizationEnum.NoPrivateChats);
		abonentNameText.text = (abonent != null) ? abonent.name : string.Empty;
		clanLifesInfo.gameObject.SetActive(isInClanChannel);
		ChatClanLifesInfoComponent.need_update_view = true;
		UpdateMessages();
	}

	/// <summary>
	/// Lists the channel's messages again; they are read now.
	/// </summary>
	public void UpdateMessages()
	{
		scroll_component.Clear(true);
		List<ChatManager.Message> channelMessages = ChatManager.Messages(channel, PartnerId);
		for (int i = 0; i < channelMessages.Count; i++)
		{
			ChatMessageRowComponent row = ScrollElement.Create("ChatMessageRowComponent") as ChatMessageRowComponent;
			row.is_unify_size = true;
			row.SetMessage(channelMessages[i]);
			scroll_component.AddElement(row);
		}
		scroll_component.UpdatecontentSize();
		ChatManager.MarkChannelRead(channel, PartnerId);
	}

	/// <summary>
	/// Whether the chat is on the screen at this channel; partnerId names a private one's partner.
	/// </summary>
	public static bool IsChannelShown(string _channel, int partnerId)
	{
		return IsDisplayed(instance) && instance.channel == _channel && (_channel != ChatManager.PRIVATE_CHANNEL || instance.PartnerId == partnerId);
	}

	/// <summary>
	/// Sends the typed text as the chosen type of message (0 normal, 1 premium); an empty text is not
	/// sent. The input waits for the server's answer.
	/// </summary>
	public void OnButtonSend()
	{
		string text = messageInput.inputMessage.text;
		if (text.Trim() == string.Empty)
		{
			return;
		}
		int messageType = messageTypeButtons.img_premium_border.gameObject.activeSelf ? 1 : 0;
		messageInput.EnableControls(false);
		ChatManager.SendMessage(channel, PartnerId, text, messageType, delegate(bool isSent)
		{
			messageInput.EnableControls(true);
			if (isSent)
			{
				messageInput.inputMessage.text = string.Empty;
				UpdateMessages();
			}
			else
			{
				DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.MessageNotSended));
			}
		});
	}

	public void OnCommonTabClick()
	{
		BaseMenu.ShowGround<ChatCommonMenu>();
	}

	public void OnClanTabClick()
	{
		BaseMenu.ShowGround<ChatClanMenu>();
	}

	public void OnPrivateTabClick()
	{
		BaseMenu.ShowGround<ChatPrivateMenu>();
	}

	private int PartnerId
	{
		get { return (abonent != null) ? abonent.serverId : -1; }
	}
}
