// The start: plays the host's part (registers the scenes, loads the first one, runs frames) and prints
// what the screen would show and what the log server received.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        LogServer.UdpLogServer logs = LogServer.UdpLogServer.Shared;
        Scenes.Register();
        Application.LoadLevel(0);
        Host.Run(5);
        Console.WriteLine("Scene: " + Application.loadedLevelName);
        foreach (string line in Scenes.Screen()) Console.WriteLine(line);
        GameObject error = GameObject.Find("ErrorWindow");
        Console.WriteLine("Error window: " + (error != null ? error.GetComponent<errorWindow>().text.text.Replace("\n", " | ") : "(none)"));
        logs.WaitFor(m => m.Contains("Init"), 2000);
        Console.WriteLine("Log server received:");
        foreach (string m in logs.Messages) Console.WriteLine("  " + m);
        logs.Stop();
    }
}
