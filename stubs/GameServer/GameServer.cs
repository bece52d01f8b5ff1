// Stand-in for the game server: messages the server pushes reach the game through onPush.
using System;

public static class GameServer
{
    public static Action<string> onPush;

    /// <summary>Hands a pushed message (JSON) to the listener.</summary>
    public static void Push(string json)
    {
        if (onPush != null) onPush(json);
        else Console.Error.WriteLine("no listener");
    }
}
