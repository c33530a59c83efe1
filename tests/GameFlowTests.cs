/*
 * Plays through the question screen's controls: each lifeline used once, leaving with the current
 * prize, failing and playing again, the mute toggle and the rating request after games. Tests
 * given two actions check, in the second start, what the first one saved to the shared persistent
 * folder and PlayerPrefs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Lifelines, leave game, game over, profile, sound, and the rate dialog after games.
public class GameFlowTests
{
    [Fact]
    public void EachLifelineWorksOnce() => Fresh.Run(static () =>
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        // Remembers the right button before FiftyFifty so the test can check that it survives.
        string right = Game.Answers(true)[0];
        Game.Do("click FiftyFifty");
        // After FiftyFifty, exactly one right button and one wrong button remain.
        Assert.Equal(new[] { right }, Game.Answers(true));
        Assert.Single(Game.Answers(false));

        Game.Do("click AskAudience");
        string idea = Game.WaitFor("[OK]").Split('\n').First(l => l.Contains("Idea from audience"));
        // The text before the first '/' is skipped. Each later part is taken after its '-' with
        // the '%' removed, so a part "2-40%" gives 40.
        int[] percent = idea.Split('/').Skip(1).Select(p => int.Parse(p.Trim().Split('-')[1].Replace("%", "").Trim())).ToArray();
        Assert.Equal(100, percent.Sum());
        // The shares must add up to 100, and the right answer's share must be the largest. For
        // "Answer3", Substring(6) gives 3, which is index 2.
        Assert.Equal(percent.Max(), percent[int.Parse(right.Substring(6)) - 1]);
        Game.Do("click OK");

        Game.Do("click CallFriend");
        Assert.Contains("But I think it's", Game.WaitFor("[OK]"));
        Game.Do("click OK");
        Game.Do("click AskExpert");
        Assert.Contains("The answer is", Game.WaitFor("[OK]"));
        Game.Do("click OK");

        int level = Game.Question().GetProperty("difficulty").GetInt32();
        int before = Game.Question().GetProperty("id").GetInt32();
        Game.Do("click ChangeQuestion");
        // Waits up to ten seconds for a new question id; the replacement must keep the same
        // difficulty.
        for (int i = 0; i < 10 && Game.Question().GetProperty("id").GetInt32() == before; i++) Game.Do("wait 1");
        Assert.NotEqual(before, Game.Question().GetProperty("id").GetInt32());
        Assert.Equal(level, Game.Question().GetProperty("difficulty").GetInt32());
        // After one use each, every lifeline button shows as disabled.
        foreach (string lifeline in new[] { "FiftyFifty", "AskAudience", "CallFriend", "AskExpert", "ChangeQuestion" })
            Assert.Contains("[" + lifeline + "] (disabled)", Player.Screen());
    });

    [Fact]
    public void LeavingTakesTheCurrentPrizeIntoTheProfile() => Fresh.Run(static () =>
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        Game.AnswerRightAndWait();
        Game.Do("click LeaveGame");
        Game.WaitFor("Do you want to leave the game?");
        // One right answer means the leave dialog offers the 100$ prize.
        Game.WaitFor("Prize: 100$");
        Game.Do("click Resume");
        // Resume closes the dialog within two seconds of game time.
        Game.Do("wait 2");
        Assert.DoesNotContain("Do you want to leave", Player.Screen());
        Game.Do("click LeaveGame");
        Game.WaitFor("[EndGame]");
        Game.Do("click EndGame");
        Assert.Contains("Total: 100$", Game.WaitFor("[ThankYou]"));
        Game.Do("click ThankYou");
        Game.WaitFor("== ModeSelection ==");
        // The profile is saved in tmp.ab.1.json, with money stored as a string.
        Assert.Contains("\"money\":\"100\"", File.ReadAllText(Path.Combine(Fresh.Persistent, "tmp.ab.1.json")));
    }, static () =>
    {
        // The second start reads back the saved profile: one game, and 100$ as both the total and
        // the best game.
        Game.Start();
        string profile = Game.Do("click Profile");
        Assert.Contains("Money: 100$", profile);
        Assert.Contains("Games: 1", profile);
        Assert.Contains("BestGame: 100$", profile);
    });

    [Fact]
    public void PlayAgainAfterFailingStartsANewGame() => Fresh.Run(static () =>
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        Game.AnswerRightAndWait();
        // A wrong answer on the second question fails the game; PlayAgain must then start again
        // from question 1 with winnings at 0.
        Game.Do("click " + Game.Answers(false)[0]);
        Game.WaitFor("[PlayAgain]");
        Game.Do("click PlayAgain");
        Game.WaitFor("Let's start question / 1");
        Game.WaitFor("Question: ");
        Assert.Contains("Winnings: 0$", Player.Screen());
    });

    [Fact]
    public void SoundToggleIsKeptForTheNextGame() => Fresh.Run(static () =>
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        Assert.Contains("(Mute: on)", Game.Do("toggle Mute"));
        // Mute on is stored as SoundSetting 0; the default of 1 is used if the key is missing.
        Assert.Equal(0, PlayerPrefs.GetInt("SoundSetting", 1));
    }, static () =>
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        // The next start restores the mute state from PlayerPrefs.
        Assert.Contains("(Mute: on)", Player.Screen());
    });

    [Fact]
    public void FifthReturnToModeSelectionAsksForARating() => Fresh.Run(static () =>
    {
        Game.Start();
        // Each round goes through leave, EndGame and ThankYou back to mode selection, and no
        // dialog may appear before the fifth return.
        for (int game = 1; game <= 5; game++)
        {
            Assert.DoesNotContain("{dialog", Player.Screen());
            Game.PlayToFirstQuestion();
            Game.Do("click LeaveGame");
            Game.WaitFor("[EndGame]");
            Game.Do("click EndGame");
            Game.WaitFor("[ThankYou]");
            Game.Do("click ThankYou");
            Game.WaitFor("== ModeSelection ==");
        }
        // After the fifth return, the rating request is shown in Khmer.
        Assert.Contains("សូមជួយវាយតម្លៃកម្មវិធីនេះផង", Player.Screen());
    });
}
