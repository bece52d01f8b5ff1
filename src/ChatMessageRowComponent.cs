using UnityEngine.UI;

/// <summary>
/// One message of the chat: who wrote it and what.
/// </summary>
public class ChatMessageRowComponent : ScrollElement
{
	public Text senderText;
	public Text messageText;

	public void SetMessage(ChatManager.Message message)
	{
		senderText.text = message.senderName;
		messageText.text = message.text;
	}
}
