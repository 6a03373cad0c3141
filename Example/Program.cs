using System;
using System.Collections.Generic;
using LorriTra._GameState;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the Unity player's part. Builds the scenes (Scenes.cs), steps the frame loop,
/// clicks Start, swipes once per round and prints what the game shows and logs.
/// Options: [seed] [swipe length in pixels] [most rounds].
/// </summary>
public static class Program
{
    static readonly Dictionary<Text, string> s_Shown = new Dictionary<Text, string>();

    public static int Main(string[] args)
    {
        UnityEngine.Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 7);
        float swipe = args.Length > 1 ? float.Parse(args[1]) : 300f;
        int rounds = args.Length > 2 ? int.Parse(args[2]) : 30;
        Host.SetScreenSize(1080, 1920);
        Host.LogReceived += (type, text) => { if (text.Contains("SetupShoot")) { s_Rounds++; } };
        Scenes.Boot();
        Run(() => Scenes.StartButton != null && Time.frameCount > 30, 600);
        Console.WriteLine("> click Start");
        Scenes.StartButton.onClick.Invoke();
        Run(() => Scenes.Flow != null, 600);
        var flow = Scenes.Flow.Logic;
        flow.onGoalScored.AddListener(() => Console.WriteLine("  GOAL"));
        flow.onGoalMissed.AddListener(() => Console.WriteLine("  MISS"));
        flow.onContinueStarted.AddListener(() => Console.WriteLine("  continue offered (" + flow.CurrentLives + " lives)"));
        flow.onGameComplete.AddListener(() => Console.WriteLine("  game over, score " + flow.CurrentScore));
        for (int round = 1; round <= rounds && Scenes.ScoreScreen == null; ++round)
        {
            int seen = s_Rounds;
            if (!Run(() => s_Rounds > seen || Scenes.ScoreScreen != null, 2000) || Scenes.ScoreScreen != null)
            {
                break;
            }
            Run(() => false, 30);
            if (flow.CurrentLives <= 0)
            {
                Console.WriteLine("> no video: the continue countdown runs out");
                Scenes.Countdown.TimeOut();
                continue;
            }
            Console.WriteLine("Round " + round + ": " + flow.currentShootingSituation + ", ball at " + Scenes.Ball.position);
            Swipe(Scenes.Gesture.startRect.center, UnityEngine.Random.Range(-25f, 25f), swipe);
        }
        Run(() => Scenes.ScoreScreen != null, 2000);
        Run(() => false, 120);
        Console.WriteLine("Saved: " + System.IO.Path.Combine(Application.persistentDataPath, "GameState.db"));
        Host.Quit();
        // The scheduler's worker threads end with the process, as in the player.
        Environment.Exit(0);
        return 0;
    }

    static int s_Rounds;

    // One swipe through the ball's start area at the given angle from screen up.
    static void Swipe(Vector2 center, float angle, float length)
    {
        Vector2 dir = new Vector2(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad));
        Console.WriteLine("> swipe " + angle.ToString("F0") + " deg through " + center);
        Vector2 from = center - dir * (length * 0.5f);
        Host.SetMousePosition(from);
        Run(() => false, 1);
        Host.SetMouseButton(0, true);
        Run(() => false, 1);
        Host.SetMousePosition(from + dir * 4);
        Run(() => false, 1);
        Host.SetMousePosition(center + dir * (length * 0.5f));
        Run(() => false, 1);
        Host.SetMouseButton(0, false);
    }

    // Steps frames until cond, printing every text the game shows when it changes.
    static bool Run(Func<bool> cond, int frames)
    {
        return Host.RunUntil(() => { PrintTexts(); return cond(); }, frames);
    }

    static void PrintTexts()
    {
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (!string.IsNullOrEmpty(text.text) && (!s_Shown.TryGetValue(text, out string shown) || shown != text.text))
            {
                s_Shown[text] = text.text;
                Console.WriteLine("  [" + text.name + "] " + text.text);
            }
        }
    }
}
