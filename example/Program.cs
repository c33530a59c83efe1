// The start: registers every scene builder, then plays from the first scene (Splash, or the one named).
using System;
using UnityEngine;

public static class Launch
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Player.Run(args.Length > 0 ? args[0] : "Splash", Console.In, Console.Out);
    }
}
