// The start: plays the host's part (registers the scenes, loads the first one, or the one named on the
// command line, runs frames) and prints what the screen would show and what the log server received.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        if (args.Length > 0)
        {
            Application.LoadLevel(args[0]);
            Host.Run(10);
            // The attack clip's "Fire" event, as the engine would send it from the attacker's animation.
            foreach (BattlePlayerManager mage in UnityEngine.Object.FindObjectsOfType<BattlePlayerManager>())
                if (mage.GetComponent<Animator>().Calls.Contains("SetInteger:Attack,1")) mage.AnimEvent("Fire");
            Host.Run(1);
            Console.WriteLine("Scene: " + Application.loadedLevelName);
            foreach (string line in Scenes.Screen()) Console.WriteLine(line);
            return;
        }
        LogServer.UdpLogServer logs = LogServer.UdpLogServer.Shared;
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
