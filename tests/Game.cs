// Drives the game as its user does: from the start command's first scene, through the player's commands.
using UnityEngine;
using Xunit;

public static class Game
{
    /// <summary>Starts the game as `dotnet run --project example` does; returns the first screen.</summary>
    public static string Start(string scene = "Splash")
    {
        Scenes.Register();
        Player.Start(scene);
        return Player.Screen();
    }

    /// <summary>Carries out a player command, which must be possible; returns the screen after it.</summary>
    public static string Do(string command)
    {
        Assert.Null(Player.Execute(command));
        return Player.Screen();
    }
}
