using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part for the main scene. Usage: dotnet run --project example -- SECONDS
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        Engine.Reset(Path.Combine(AppContext.BaseDirectory, "save"));
        MainScene.Load();
        Engine.Run(seconds);
        Console.WriteLine("Ran " + seconds + " s of game time, " + Engine.Log.Count + " log lines.");
        return 0;
    }
}
