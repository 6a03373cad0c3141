using System;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part. Builds the scenes (Scenes.cs), steps the frame loop,
/// clicks Start, swipes once per round and prints what the game shows and logs.
/// Options: [seed] [swipe length in pixels] [max rounds].
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        UnityEngine.Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 7);
        Host.SetScreenSize(1080, 1920);
        Host.EchoLogsToConsole = true;
        Scenes.Boot();
        Host.Step(120);
        Console.WriteLine("Start button: " + (Scenes.StartButton != null));
    }
}
