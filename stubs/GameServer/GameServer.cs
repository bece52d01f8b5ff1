// Stand-in for the game server, in process. ConnectionManager hands it each request; it answers on
// a later frame, as over the network, with the reply file of the command
// (replies/<command>.json: a JSON string is the message itself, anything else goes as its JSON
// text), and with a failure when the command has no reply file. Where the server's answer depends
// on the request, a more particular file answers first: replies/<command>.<parameter>=<value>.json
// a request with that parameter value (e.g. get_clan_info.clan_id=7.json), then
// replies/<command>.<n>.json the n-th request of the command in a session, as the server's state
// moves on (e.g. upgrade_item.2.json). Every request is kept in `requests` and written to stderr.
// Messages the server pushes come in through Push (the player's `push JSON` line) and go to the
// listener of the open session (onPush).
// Setting: GAME_SERVER_REPLIES, the folder of the reply files (default stubs/GameServer/replies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class GameServer
{
    /// <summary>A request as the server received it.</summary>
    public class Received
    {
        public string command;
        public Dictionary<string, string> parameters;
    }

    /// <summary>The requests received, oldest first.</summary>
    public static readonly List<Received> requests = new List<Received>();

    /// <summary>The folder of the reply files; null: the setting, else stubs/GameServer/replies.</summary>
    public static string repliesFolder = null;

    /// <summary>Takes the messages the server pushes; set while a session is open.</summary>
    public static Action<IDictionary> onPush;

    /// <summary>Takes a request; answer gets the reply and whether the request succeeded.</summary>
    public static void Request(string command, Dictionary<string, string> parameters, Action<string, bool> answer)
    {
        requests.Add(new Received { command = command, parameters = new Dictionary<string, string>(parameters) });
        Console.Error.WriteLine("server <- " + command + " " + MiniJSON_dortador.jsonEncode(parameters));
        var files = new List<string>();
        foreach (KeyValuePair<string, string> parameter in parameters) files.Add(command + "." + parameter.Key + "=" + parameter.Value + ".json");
        files.Add(command + "." + requests.FindAll(r => r.command == command).Count + ".json");
        files.Add(command + ".json");
        string file = Path.Combine(RepliesFolder, files.Find(name => File.Exists(Path.Combine(RepliesFolder, name))) ?? command + ".json");
        string reply = File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        if (reply != null && reply.StartsWith("\"", StringComparison.Ordinal))
        {
            reply = MiniJSON_dortador.jsonDecode(reply) as string;
        }
        Network.Instance.StartCoroutine(Answer(answer, reply));
    }

    private static IEnumerator Answer(Action<string, bool> answer, string reply)
    {
        yield return null;
        answer(reply ?? string.Empty, reply != null);
    }

    /// <summary>Hands a pushed message (JSON) to the listener; as on the game's network thread, an
    /// exception of the listener is logged and the game goes on.</summary>
    public static void Push(string json)
    {
        IDictionary message = MiniJSON_dortador.jsonDecode(json) as IDictionary;
        if (message == null) Console.Error.WriteLine("push: not a JSON object: " + json);
        else if (onPush == null) Console.Error.WriteLine("no listener");
        else
        {
            try
            {
                onPush(message);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    private static string RepliesFolder
    {
        get
        {
            return repliesFolder ?? Application.Setting("GAME_SERVER_REPLIES")
                ?? Path.Combine(Application.RepositoryRoot, "stubs", "GameServer", "replies");
        }
    }

    /// <summary>The scene object whose coroutines deliver the answers.</summary>
    private class Network : MonoBehaviour
    {
        private static Network instance;

        public static Network Instance
        {
            get
            {
                if (instance == null) instance = new GameObject("GameServer").AddComponent<Network>();
                return instance;
            }
        }
    }
}
