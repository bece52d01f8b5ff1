/*
 * Chat input bar: it caps typed text at max_text_lenght, shows or enables the send button and the
 * field together, and places the bar above or below the message list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMessageInputComponent : BaseComponent
{
    public RectTransform panelRect;
    public Button buttonSend;
    public InputField inputMessage;

    public Text text_nochats;

    public int max_text_lenght = 200;

    void Awake() 
    {
        inputMessage.onValueChanged.AddListener(delegate(string val){
            // Assigning the trimmed text fires this listener again, but the length then equals the
            // limit and no further trim happens; a 205-character paste becomes 200.
            if( val.Length > max_text_lenght )
            {
                inputMessage.text = inputMessage.text.Substring(0,max_text_lenght);
            }
        });
    }

    public void ShowControls(bool is_show)
    {
        buttonSend.gameObject.SetActive(is_show);
        inputMessage.gameObject.SetActive(is_show);
    }

    public void EnableControls(bool is_enable)
    {
        buttonSend.interactable = is_enable;
        inputMessage.interactable = is_enable;
    }

	public void SetPositionRelativeToChatMessages(bool isMessagesOnTop)
	{
		RectTransform rect = base.transform as RectTransform;
		// The top layout stretches the bar with anchorMax (1,1), while the bottom layout uses
		// anchorMax (1,0) with a sizeDelta height of 80.
		if(isMessagesOnTop)
		{
			rect.anchorMax = Vector2.one;
			rect.anchoredPosition = new Vector2(60, -187.5f);
			rect.sizeDelta = new Vector2(-160, -225);
		}
		else
		{
			rect.anchorMax = Vector2.right;
			rect.anchoredPosition = new Vector2(60, 40);
			rect.sizeDelta = new Vector2(-160, 80);
		}
	}

    public void MakePrivate(bool is_private)
    {
		// The bar moves only in the messages-on-top layout, where a private chat sits 70 units
		// higher than a public one (-220 versus -290).
		if (ChatManager.IsLastMessagesOnTop ())
		{
			RectTransform rect = base.transform as RectTransform;
			if (is_private) {
				rect.anchoredPosition = new Vector2 (140 + rect.sizeDelta.x * 0.5f, -220f - rect.sizeDelta.y * 0.5f);
			} else {
				rect.anchoredPosition = new Vector2 (140 + rect.sizeDelta.x * 0.5f, -290 - rect.sizeDelta.y * 0.5f);
			}
		}
    }
}
