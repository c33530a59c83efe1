/*
 * Drives the game's device features from the player's side: rewarded videos after a wrong answer
 * or from the gift, the interstitial when no video is offered, reminders scheduled on pause, the
 * more-games list, the feedback mail and the banners that a remote config turns on. Every test
 * runs inside Fresh.Run, which clears the environment settings set here, such as ADS_NO_VIDEO and
 * WWW_HOST_MAP, once the test ends. Tests given two actions run them as two game starts on the
 * same folders, so the second start sees what the first one left behind.
 */
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// Videos and ads, reminders, more games, feedback, the remote config.
public class DeviceTests
{
    /// <summary>
    /// The five lifeline button names, in the order ToGiftVideo clicks them.
    /// </summary>
    static readonly string[] Lifelines = { "FiftyFifty", "AskAudience", "CallFriend", "AskExpert", "ChangeQuestion" };

    // Every lifeline used: the gift's video popup.
    static void ToGiftVideo()
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        // Uses each lifeline once, and checks before every click that the Gift button has not
        // appeared yet.
        foreach (string lifeline in Lifelines)
        {
            Assert.DoesNotContain("[Gift]", Player.Screen());
            Game.Do("click " + lifeline);
            // ChangeQuestion opens no dialog, so the test waits for the new question. FiftyFifty
            // needs nothing more, and the other three lifelines show a dialog that is closed with
            // OK.
            if (lifeline == "ChangeQuestion") Game.Do("wait 3");
            else if (lifeline != "FiftyFifty") { Game.WaitFor("[OK]"); Game.Do("click OK"); }
        }
        // Once all five lifelines are spent the gift appears, and clicking it leads to the video
        // offer.
        Game.WaitFor("[Gift]");
        Game.Do("click Gift");
        Game.WaitFor("[WatchVideo]");
    }

    [Fact]
    public void GiftVideoGivesTheLifelinesBack() => Fresh.Run(static () =>
    {
        ToGiftVideo();
        Assert.Contains("{video ad watched}", Game.Do("click WatchVideo"));
        Game.Do("wait 1");
        // A second after the watched video, no button is shown disabled, so the spent lifelines
        // have been given back.
        Assert.DoesNotContain("(disabled)", Player.Screen());
    });

    [Fact]
    public void ASkippedVideoGivesNothing() => Fresh.Run(static () =>
    {
        ToGiftVideo();
        // Makes the next video report itself as skipped, so no reward follows.
        RewardBasedVideoAd.SkipNext = true;
        Assert.Contains("{video ad skipped}", Game.Do("click WatchVideo"));
        Game.Do("wait 1");
        // The lifelines stay spent, with FiftyFifty as the one checked.
        Assert.Contains("[FiftyFifty] (disabled)", Player.Screen());
    });

    [Fact]
    public void AVideoAfterAWrongAnswerContinuesTheGame() => Fresh.Run(static () =>
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        // Records the question id so the loop below can tell when a new question has replaced it.
        int before = Game.Question().GetProperty("id").GetInt32();
        Game.Do("click " + Game.Answers(false)[0]);
        Game.WaitFor("[WatchVideo]");
        Assert.Contains("{video ad watched}", Game.Do("click WatchVideo"));
        // Waits up to 15 seconds for a different id, and the next assert fails if none came.
        for (int i = 0; i < 15 && Game.Question().GetProperty("id").GetInt32() == before; i++) Game.Do("wait 1");
        Assert.NotEqual(before, Game.Question().GetProperty("id").GetInt32());
        Assert.DoesNotContain("You have lost", Player.Screen());
    });

    [Fact]
    public void WithoutAVideoThereIsNoButtonAndGameOverShowsAnInterstitial() => Fresh.Run(static () =>
    {
        // With this setting, the failure screen must offer no WatchVideo button.
        Environment.SetEnvironmentVariable("ADS_NO_VIDEO", "1");
        Game.Start();
        Game.PlayToFirstQuestion();
        Game.Do("click " + Game.Answers(false)[0]);
        Assert.DoesNotContain("[WatchVideo]", Game.WaitFor("[EndGame]"));
        Game.Do("click EndGame");
        bool shown = false;
        // Polls for up to ten seconds and stops at the first screen that shows the interstitial.
        for (int i = 0; i < 10 && !shown; i++) shown = Game.Do("wait 1").Contains("{interstitial ad shown}");
        Assert.True(shown);
    });

    [Fact]
    public void AVideoNoLongerReadySaysSo() => Fresh.Run(static () =>
    {
        Game.Start();
        Game.PlayToFirstQuestion();
        Game.Do("click " + Game.Answers(false)[0]);
        Game.WaitFor("[WatchVideo]");
        // The video is made unavailable only after its button is on screen, so the click finds
        // nothing ready.
        RewardBasedVideoAd.VideosAvailable = false;
        Assert.Contains("Video is not ready, please try again!", Game.Do("click WatchVideo"));
    });

    [Fact]
    public void PauseSchedulesThreeRemindersThatResumeAndTheNextStartCancel() => Fresh.Run(static () =>
    {
        Game.Start();
        string paused = Game.Do("pause");
        // Pausing shows one "scheduled for" line per reminder, three in all, and resuming cancels
        // the same three.
        Assert.Equal(3, paused.Split('\n').Count(l => l.Contains("scheduled for")));
        Assert.Equal(3, Game.Do("resume").Split('\n').Count(l => l.Contains("cancelled")));
        // Pauses again, so reminders are still pending when this start ends. The second action
        // checks that the next start cancels them.
        Game.Do("pause");
    }, static () =>
    {
        string screen = Game.Start();
        // The fresh start cancels the reminders left scheduled by the earlier pause; ids 4 and 6
        // are the ones checked.
        Assert.Contains("{notification 4 cancelled}", screen);
        Assert.Contains("{notification 6 cancelled}", screen);
    });

    [Fact]
    public void MoreGamesListsTheServersGamesAndOpensTheStore() => Fresh.Run(static () =>
    {
        Server.Start();
        // Maps the more-games host to the local quiz server's port, so the list is served by the
        // server Server.Start launched.
        Environment.SetEnvironmentVariable("WWW_HOST_MAP", "moregames.example=127.0.0.1:" + Server.Port);
        Game.Start();
        Game.Do("click MoreGames");
        // A second after opening, the list shows a game button named 2.
        Assert.Contains("[2]", Game.Do("wait 1"));
        Assert.Contains("{open market://details?id=com.example.mathbattle}", Game.Do("click 2"));
        // The game's banner image is cached in persistentDataPath, under a name that is its URL
        // with each slash turned into an underscore.
        Assert.True(File.Exists(Path.Combine(Fresh.Persistent, "http:__moregames.example_moregames_banner2.png")));
    });

    [Fact]
    public void FeedbackOpensAMailWithTheVersionAndDevice() => Fresh.Run(static () =>
    {
        Game.Start();
        // Single requires exactly one mailto line on the screen.
        string mail = Game.Do("click Feedback").Split('\n').Single(l => l.StartsWith("{open mailto:"));
        // The mail body is URL-encoded, so ':' appears as %3a and spaces as %20.
        Assert.Contains("Version%3a1.0", mail);
        Assert.Contains("Model%3aStand-in%20device", mail);
    });

    [Fact]
    public void RemoteConfigAdsFlagsShowTheLoadersBanners() => Fresh.Run(static () =>
    {
        Game.Start();
        // The first start has no config server, so the loader shows no banner.
        Assert.DoesNotContain("{banner", Game.Do("click Play"));
    }, static () =>
    {
        Server.Start();
        // The second start maps the config host to the local server and waits a second for the
        // config before clicking Play.
        Environment.SetEnvironmentVariable("WWW_HOST_MAP", "config.example=127.0.0.1:" + Server.Port);
        Game.Start();
        Game.Do("wait 1");
        string loader = Game.Do("click Play");
        Assert.Contains("{banner Top}", loader);
        Assert.Contains("{banner Bottom}", loader);
    });
}
