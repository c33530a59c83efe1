// Drives the game as its user does: from the start command's first scene, through the player's commands.
using System.IO;
using System.Linq;
using System.Text.Json;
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
        string error = Player.Execute(command);
        // The failure message carries the screen to show where the command failed.
        Assert.True(error == null, error + "\n" + Player.Screen());
        return Player.Screen();
    }

    /// <summary>Waits, a second at a time, until the screen shows the text.</summary>
    public static string WaitFor(string text, int seconds = 30)
    {
        // Each try advances one second of game time, so at most `seconds` waits.
        for (int i = 0; i < seconds && !Player.Screen().Contains(text); i++) Do("wait 1");
        Assert.True(Player.Screen().Contains(text), "no \"" + text + "\" on screen:\n" + Player.Screen());
        return Player.Screen();
    }

    /// <summary>The question on screen, as the data file holds it.</summary>
    public static JsonElement Question(string file = null)
    {
        string line = Player.Screen().Split('\n').First(l => l.Trim().StartsWith("Question: "));
        // The screen appends " / ?" to the body; it is stripped to match the data file.
        string body = line.Trim().Substring("Question: ".Length).Replace(" / ?", "");
        file = file ?? Path.Combine(Fresh.Assets, "StreamingAssets", "localData", "questionsData.json");
        // The data file may hold comments, which are skipped.
        return JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).RootElement.GetProperty("questions").EnumerateArray()
            .First(q => q.GetProperty("body").GetString() == body);
    }

    /// <summary>The names of the answer buttons on screen, right or wrong for the question on screen.</summary>
    public static string[] Answers(bool right, string file = null)
    {
        JsonElement q = Question(file);
        // correctAnswer is an index into answers.
        string correct = q.GetProperty("answers")[q.GetProperty("correctAnswer").GetInt32()].GetProperty("body").GetString();
        string[] lines = Player.Screen().Split('\n').Select(l => l.Trim()).ToArray();
        // Only buttons still on screen count (FiftyFifty removes two); each button's text is
        // "number-body".
        return Enumerable.Range(1, 4).Where(i => lines.Contains("[Answer" + i + "]"))
            .Where(i => lines.Contains("Text: " + i + "-" + correct) == right).Select(i => "Answer" + i).ToArray();
    }

    /// <summary>Clicks Play on mode selection and waits for the first question.</summary>
    public static void PlayToFirstQuestion()
    {
        Do("click Play");
        WaitFor("Question: ");
    }

    /// <summary>Answers right and waits for the next question; returns its difficulty.</summary>
    public static int AnswerRightAndWait()
    {
        string before = Player.Screen().Split('\n').First(l => l.Contains("Question: "));
        Do("click " + Answers(true)[0]);
        // Waits up to 30 seconds for a question line different from the one answered.
        for (int i = 0; i < 30 && !Player.Screen().Split('\n').Any(l => l.Contains("Question: ") && l != before); i++) Do("wait 1");
        return Question().GetProperty("difficulty").GetInt32();
    }
}
