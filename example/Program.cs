// The start: builds the game's second location as its scene file would, runs the engine's frame
// loop for the simulated seconds given on the command line (60 by default) and prints the log.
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
        SceneManager.LoadScene("2_LOCATION");
        Host.Run(seconds);
        Console.WriteLine(Debug.logs.Count + " lines logged in " + seconds + " simulated seconds");
    }
}
