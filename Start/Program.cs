using System;
using UnityEngine;

/// <summary>
/// The program's start: does the Unity player's part. It starts the stand-in player (the
/// [RuntimeInitializeOnLoadMethod] methods run, the first scene loads) and runs the frame loop
/// until the game quits or the frame limit passes.
/// </summary>
public static class Program
{
    const int FrameLimit = 60 * 60;

    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : FrameLimit;
        UnityHost.Start(typeof(StaticMonoBehaviourEvents).Assembly);
        UnityHost.RunFrames(frames);
        if (!UnityHost.HasQuit)
        {
            Console.WriteLine("Frame limit of " + frames + " frames reached; quitting.");
            UnityHost.Quit();
        }
        return 0;
    }
}
