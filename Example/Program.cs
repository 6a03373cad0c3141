using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LorriTra;
using LorriTra._GameState;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the Unity player's part. Builds the scenes (Scenes.cs), steps the frame loop,
/// clicks Start, swipes once per round, takes the continue offer and prints what the game shows and logs
/// (first line of each log), what the agents' trees do and what the ball touches.
/// Options: [seed] [swipe length in pixels] [most rounds].
/// </summary>
public static class Program
{
    static readonly Dictionary<Text, string> s_Shown = new Dictionary<Text, string>();
    static readonly Dictionary<MonoBehaviour, int> s_Actions = new Dictionary<MonoBehaviour, int>();
    static int s_Rounds;
    static bool s_Offered, s_Over, s_Flying;
    static string s_Touched, s_Trigger;

    public static int Main(string[] args)
    {
        UnityEngine.Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 7);
        float swipe = args.Length > 1 ? float.Parse(args[1]) : 300f;
        int rounds = args.Length > 2 ? int.Parse(args[2]) : 30;
        Host.SetScreenSize(1080, 1920);
        Host.EchoLogsToConsole = false;
        Host.LogReceived += (type, text) =>
        {
            s_Rounds += text.Contains("SetupShoot") ? 1 : 0;
            // The first line only (the game's logger appends the stack), without the source path in front.
            Console.WriteLine("  log " + (type == LogType.Log ? "" : type + " ") + Regex.Replace(text.Split('\n')[0], @"^\S+ \(\d+, \d+\) : ", ""));
        };
        Scenes.Boot();
        Run(() => Scenes.StartButton != null && Time.frameCount > 30, 600);
        Console.WriteLine("> click Start");
        Scenes.StartButton.onClick.Invoke();
        Run(() => Scenes.Flow != null, 600);
        var flow = Scenes.Flow.Logic;
        flow.onGoalScored.AddListener(() => { s_Flying = false; Console.WriteLine("  GOAL in " + s_Trigger + After()); });
        flow.onGoalMissed.AddListener(() => { s_Flying = false; Console.WriteLine("  MISS: " + (s_Trigger ?? "timeout") + After()); });
        flow.onContinueStarted.AddListener(() => { s_Offered = true; Console.WriteLine("  continue offered (" + flow.CurrentLives + " lives)"); });
        flow.onGameComplete.AddListener(() => { s_Over = true; Console.WriteLine("  game over, score " + flow.CurrentScore); });
        Scenes.Ball.GetComponent<TriggerDetector>().onTriggerEnter.AddListener(other => Touch("enters", other.gameObject));
        Scenes.Ball.GetComponent<CollisionDetector>().onCollisionEnter.AddListener(hit => Touch("hits", hit.gameObject));
        for (int round = 1; round <= rounds && Scenes.ScoreScreen == null; ++round)
        {
            int seen = s_Rounds;
            if (!Run(() => s_Rounds > seen || Scenes.ScoreScreen != null, 2000) || Scenes.ScoreScreen != null)
            {
                break;
            }
            Run(() => false, 30);
            if (s_Offered)
            {
                // The flow offers the continue once per game; the player takes it.
                s_Offered = false;
                Console.WriteLine("> click Video");
                Scenes.VideoButton.StartCoroutine(Click(Scenes.VideoButton));
                Run(() => false, 1);
                Console.WriteLine("  AdTrial available: " + Adtrial.AdTrial.Instance.Available + ", the video fails to show; the flow grants " + flow.CurrentLives + " lives");
                Run(() => false, 30);
            }
            if (s_Over)
            {
                continue;
            }
            s_Touched = s_Trigger = null;
            s_Flying = true;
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

    // A click lands inside a frame (the event system's update), not between two frames.
    static IEnumerator Click(Button button)
    {
        yield return null;
        button.onClick.Invoke();
    }

    // What the ball touches in flight: solid bodies and the flow's end triggers (tagged Goal or Miss).
    static void Touch(string how, GameObject what)
    {
        string name = what.name.Replace("(Clone)", "");
        if (s_Flying && name != "Pitch" && (how == "hits" || what.CompareTag("Goal") || what.CompareTag("Miss")))
        {
            Console.WriteLine("  ball " + how + " " + name);
            if (how == "hits")
            {
                s_Touched = (s_Touched == null ? "" : s_Touched + ", ") + name;
            }
            else
            {
                s_Trigger = name;
            }
        }
    }

    static string After()
    {
        return s_Touched == null ? "" : " after hitting " + s_Touched;
    }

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
        return Host.RunUntil(() => { PrintTexts(); PrintActions(); return cond(); }, frames);
    }

    // An agent's line whenever the last action its behaviour tree ticked changes.
    static void PrintActions()
    {
        foreach (MonoBehaviour view in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            var tree = ((view as IContextObjectInjection)?.Instance as IAIRig)?.Tree;
            // Actions only: not the checks (Is.., Has.., Will.., Did..), nor a reset tree's Unknown or empty action.
            if (tree != null && !Regex.IsMatch(((BLFootDuelAI.ActionType)tree.LastTickedAction).ToString(), "^(Is|Has|Will|Did|Unknown|[0-9])")
                && (!s_Actions.TryGetValue(view, out int last) || last != tree.LastTickedAction))
            {
                s_Actions[view] = tree.LastTickedAction;
                Console.WriteLine("  " + view.name.Replace("(Clone)", "") + " (x " + view.transform.position.x.ToString("F1") + "): "
                    + (BLFootDuelAI.ActionType)tree.LastTickedAction);
            }
        }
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
