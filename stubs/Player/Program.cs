// Stand-in for the engine's player: the start of the game. It builds the main scene, runs the
// frames and takes the user's input as lines on stdin; stdout is the screen, logs go to stderr.
//   tap PATH                     a click on the displayed object at that path (PATH#N: the N-th
//                                of several at that path)
//   tap COMPONENT.METHOD [ARG]   the public handler a prefab's button would call (COMPONENT#N:
//                                on the N-th of several such components)
//   type PATH TEXT               typing into an input field (PATH in quotes if it has spaces)
//   key KEYCODE                  a key press (key Escape: the Android back key)
//   wait SECONDS                 lets the game run
//   screen                       prints what the screen shows
//   push JSON                    a message from the game server
//   quit                         OnApplicationQuit, then exit
// After each line one frame runs. The player also exits when the game calls Application.Quit or
// stdin ends.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        EngineDriver.Reset();
        MainScene.Build();
        EngineDriver.RunFor(1f);
        string line;
        while (!EngineDriver.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            if (command == "quit") break;
            if (line.Length > 0) Run(command, rest);
            EngineDriver.Frame();
        }
        EngineDriver.Quit();
        return 0;
    }

    private static void Run(string command, string rest)
    {
        switch (command)
        {
            case "tap":
                Match handler = Regex.Match(rest, @"^([A-Za-z_][A-Za-z0-9_]*)(?:#(\d+))?\.([A-Za-z_][A-Za-z0-9_]*)(?:\s+(.*))?$");
                if (handler.Success && EngineDriver.TapHandler(handler.Groups[1].Value, handler.Groups[3].Value,
                        handler.Groups[4].Success ? handler.Groups[4].Value : null,
                        handler.Groups[2].Success ? int.Parse(handler.Groups[2].Value, CultureInfo.InvariantCulture) : 0))
                    return;
                if (!EngineDriver.Tap(rest)) Console.WriteLine("error: nothing to tap at " + rest);
                return;
            case "type":
                string path, text;
                if (rest.StartsWith("\"", StringComparison.Ordinal) && rest.IndexOf('"', 1) > 0)
                {
                    int close = rest.IndexOf('"', 1);
                    path = rest.Substring(1, close - 1);
                    text = rest.Substring(close + 1).TrimStart();
                }
                else
                {
                    int split = rest.IndexOf(' ');
                    path = split < 0 ? rest : rest.Substring(0, split);
                    text = split < 0 ? string.Empty : rest.Substring(split + 1);
                }
                if (!EngineDriver.Type(path, text)) Console.WriteLine("error: no input field at " + path);
                return;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(rest, true, out key)) Console.WriteLine("error: unknown key " + rest);
                else
                {
                    // The key is down during this frame and up during the frame after the line.
                    EngineDriver.PressKey(key);
                    EngineDriver.Frame();
                }
                return;
            case "wait":
                float seconds;
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
                    Console.WriteLine("error: wait needs a number of seconds");
                else EngineDriver.RunFor(seconds);
                return;
            case "screen":
                Console.Write(EngineDriver.Screen());
                Console.WriteLine("--");
                return;
            case "push":
                GameServer.Push(rest);
                return;
            default:
                Console.WriteLine("error: unknown command " + command + " (tap, type, key, wait, screen, push, quit)");
                return;
        }
    }
}
