/*
 * Checks the chat's send path, from the typed input to the send_chat_message request, along with
 * pushed messages sorted by channel, the navigation badge's unread count, and the input's rules
 * for blank and overlong text.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Chat: sending, pushed messages and their unread counts, the input's rules.
/// </summary>
public class ChatTests
{
	[Fact]
	public void SentAndPushedMessagesShowInTheirChannelsAndTheBadgeCountsUnread()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		EngineDriver.TapHandler("NavigationLayer", "OnButtonChat");
		EngineDriver.RunFor(0.5f);
		Assert.True(BaseMenu.current_menu is ChatCommonMenu);

		EngineDriver.Type("inputMessage", "Hello arena");
		EngineDriver.TapHandler("ChatLayer", "OnButtonSend");
		EngineDriver.RunFor(0.5f);
		// There is one push per channel: the common message joins the open list after the player's
		// own message, while the private one only counts toward the badge.
		GameServer.Push("{\"chat_channel\": \"common\", \"sender_id\": 2001, \"sender_name\": \"Marcus\", \"message\": \"I do\"}");
		GameServer.Push("{\"chat_channel\": \"private\", \"sender_id\": 2002, \"sender_name\": \"Livia\", \"message\": \"Hi there\"}");
		EngineDriver.RunFor(0.5f);

		GameServer.Received sent = GameServer.requests.FindLast(r => r.command == "send_chat_message");
		Assert.Equal("common", sent.parameters["channel"]);
		Assert.Equal("Hello arena", sent.parameters["message"]);
		string screen = EngineDriver.Screen();
		Assert.True(screen.IndexOf("messageText \"Hello arena\"") < screen.IndexOf("messageText \"I do\""));
		Assert.DoesNotContain("Hi there", screen);
		// In the screen dump the badge's number sits on the line under badge_Chat; the 1 is the
		// private message not yet seen.
		Assert.Contains("badge_Chat\n      text_number \"1\"", screen);

		// Tapping chat again while the common menu is open switches to the private menu, which
		// shows the message and clears the badge.
		EngineDriver.TapHandler("NavigationLayer", "OnButtonChat");
		EngineDriver.RunFor(0.5f);
		Assert.True(BaseMenu.current_menu is ChatPrivateMenu);
		Assert.Contains("messageText \"Hi there\"", EngineDriver.Screen());
		Assert.DoesNotContain("badge_Chat", EngineDriver.Screen());
	}

	[Fact]
	public void EmptyTextIsNotSentAndALongOneIsCutToTheInputsLimit()
	{
		if (FreshGame.Run(this)) return;
		GameSession.Start();
		GameSession.LogIn();
		EngineDriver.TapHandler("NavigationLayer", "OnButtonChat");
		EngineDriver.RunFor(0.5f);

		EngineDriver.Type("inputMessage", "  ");
		EngineDriver.TapHandler("ChatLayer", "OnButtonSend");
		EngineDriver.RunFor(0.5f);
		Assert.DoesNotContain(GameServer.requests, r => r.command == "send_chat_message");

		// Typing 250 characters sends only the first 200.
		EngineDriver.Type("inputMessage", new string('a', 250));
		EngineDriver.TapHandler("ChatLayer", "OnButtonSend");
		EngineDriver.RunFor(0.5f);
		Assert.Equal(new string('a', 200), GameServer.requests.FindLast(r => r.command == "send_chat_message").parameters["message"]);
	}
}
