using System;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part (steps the stand-in's frame loop).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Step(60);
        Console.WriteLine("Stepped " + Time.frameCount + " frames, " + Time.time.ToString("F2") + " s.");
    }
}
