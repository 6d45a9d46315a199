// The start: loads the build list's first scene (Splash) as the engine does, or the scene named by
// the second argument, runs the engine's frame loop for the simulated seconds given by the first
// (60 by default) and prints the log.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 60;
        Scenes.Start();
        SceneManager.LoadScene(args.Length > 1 ? args[1] : Scenes.BuildList[0]);
        Host.Run(seconds);
        Console.WriteLine(Debug.logs.Count + " lines logged in " + seconds + " simulated seconds");
    }
}
