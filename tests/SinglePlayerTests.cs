/*
 * Plays single-player games from the first question: the prize after a right answer, a topic image
 * loaded with the data, losing on a wrong answer or on timeout, and difficulty rising over fifteen
 * right answers to the top prize. Each test edits only its own copy of the data files under
 * Fresh.Assets.
 */
using System.IO;
using UnityEngine;
using Xunit;

// A single-player game, its prizes and its difficulty.
public class SinglePlayerTests
{
    [Fact]
    public void RightAnswerMovesToTheNextPrize() => Fresh.Run(static () =>
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        // Four answer buttons are shown, and the timer starts at 60.
        Assert.Equal(4, Game.Answers(true).Length + Game.Answers(false).Length);
        Assert.Contains("Time: 60", Player.Screen());
        Game.Do("click " + Game.Answers(true)[0]);
        Game.WaitFor("Prize: 100$");
        Game.WaitFor("Winnings: 100$");
    });

    [Fact]
    public void TheTopicsImageIsLoadedWithTheData() => Fresh.Run(static () =>
    {
        string data = Path.Combine(Fresh.Assets, "StreamingAssets", "localData");
        Directory.CreateDirectory(Path.Combine(data, "images"));
        // Copies a PNG into the data folder's images, and points every topic whose imageUrl is
        // empty at it.
        File.Copy(Path.Combine(Fresh.Assets, "Resources", "Sprites", "DefaultAvatar.png"), Path.Combine(data, "images", "topic.png"));
        string general = Path.Combine(data, "generalData.json");
        File.WriteAllText(general, File.ReadAllText(general).Replace("\"imageUrl\": \"\"", "\"imageUrl\": \"topic.png\""));
        Game.Start();
        Game.PlayToFirstQuestion();
        Assert.NotNull(QuizMaker.DataManager.Data.topics[0].Sprite);
    });

    [Fact]
    public void WrongAnswerFailsWithNothing() => Fresh.Run(static () =>
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        Game.Do("click " + Game.Answers(false)[0]);
        Game.WaitFor("You have lost");
        Game.WaitFor("Prize: 0$");
    });

    [Fact]
    public void TimeUpAfterFiveRightKeepsTheFirstGuaranteedPrize() => Fresh.Run(static () =>
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        for (int i = 0; i < 5; i++) Game.AnswerRightAndWait();
        // Waiting 61 seconds runs past the 60-second timer.
        Game.Do("wait 61");
        Game.WaitFor("You have lost");
        // Five right answers reach the first guaranteed prize of 1,000$.
        Game.WaitFor("Prize: 1,000$");
    });

    [Fact]
    public void FifteenRightRiseInDifficultyAndMakeAMillionaire() => Fresh.Run(static () =>
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        var levels = new System.Collections.Generic.List<int> { Game.Question().GetProperty("difficulty").GetInt32() };
        for (int i = 1; i < 15; i++) levels.Add(Game.AnswerRightAndWait());
        // Difficulty is 0 for questions 1 to 5, 1 for questions 6 to 10, and 2 for questions 11 to
        // 15.
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2 }, levels);
        // Answering the fifteenth question right wins the top prize, and EndGame saves 1000000 to
        // the profile.
        Game.Do("click " + Game.Answers(true)[0]);
        Game.WaitFor("You are a millionaire");
        Game.WaitFor("Prize: 1,000,000$");
        Game.WaitFor("[EndGame]");
        Game.Do("click EndGame");
        Assert.Contains("\"money\":\"1000000\"", File.ReadAllText(Path.Combine(Fresh.Persistent, "tmp.ab.1.json")));
    });
}
