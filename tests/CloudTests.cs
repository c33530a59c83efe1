/*
 * Checks Facebook sign-in, the cloud profile and the ranking. The signed-in user is chosen through
 * the FB_USER_ID and FB_USER_NAME variables, and the cloud is a JSON file, firebase-database.json,
 * under Fresh.Persistent. Tests read its Users object after the game writes it, or add and change
 * users there before the game reads them, and Ranked reads the ranking back off the screen. Steps
 * passed to Fresh.Run after the first start the game again and check what earlier steps left in
 * that file and in the local profile.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Facebook sign-in and the cloud profile, the ranking.
public class CloudTests
{
    static string Database => Path.Combine(Fresh.Persistent, "firebase-database.json");

    /// <summary>
    /// Parses the whole file on each call; Users is keyed by user id, and a missing file makes
    /// ReadAllText throw.
    /// </summary>
    static JsonObject Users() => (JsonObject)JsonNode.Parse(File.ReadAllText(Database))["Users"];

    static void SignInAs(string id, string name)
    {
        Environment.SetEnvironmentVariable("FB_USER_ID", id);
        Environment.SetEnvironmentVariable("FB_USER_NAME", name);
    }

    /// <summary>
    /// Writes a user straight into the cloud file, so a Users object must already exist there,
    /// which is why it is called after a connect. The level is correctAnswers / 10 + 1 in integer
    /// division: 95 gives 10, 5 gives 1, and 200 gives 21.
    /// </summary>
    static void AddPlayer(string id, string name, long money, int correctAnswers, int millionaires)
    {
        JsonObject db = (JsonObject)JsonNode.Parse(File.ReadAllText(Database));
        db["Users"][id] = new JsonObject
        {
            ["displayname"] = name, ["fbID"] = id, ["id"] = id, ["level"] = correctAnswers / 10 + 1, ["money"] = money,
            ["statistic"] = new JsonObject
            {
                ["bestGame"] = money, ["correctAnswers"] = correctAnswers, ["incorrectAnswers"] = 0,
                ["totalGames"] = 9, ["totalMillionaires"] = millionaires, ["totalQuestions"] = correctAnswers,
            },
        };
        File.WriteAllText(Database, db.ToJsonString());
    }

    /// <summary>The names in the ranking list on screen, from the top.</summary>
    static string[] Ranked() => Player.Screen().Split('\n').SkipWhile(l => !l.Contains("Title: Ranking"))
        .Where(l => l.Trim().StartsWith("Name: ") && !l.Contains("You")).Select(l => l.Trim().Substring(6)).ToArray();

    [Fact]
    public void ConnectWritesANewUserAndTheNextStartSignsInByItself() => Fresh.Run(static () =>
    {
        SignInAs("1001", "Ann Lee");
        // Before connecting the screen offers ConnectFacebook; after it, the name shows and the
        // cloud holds one user with that fbID.
        Assert.Contains("[ConnectFacebook]", Game.Start());
        Assert.Contains("Name: Ann Lee", Game.Do("click ConnectFacebook"));
        Assert.DoesNotContain("[ConnectFacebook]", Player.Screen());
        JsonNode me = Assert.Single(Users()).Value;
        Assert.Equal("1001", (string)me["fbID"]);
    }, static () =>
    {
        // With the same variables set, the second start signs in without a click; one game ended
        // with EndGame must raise totalGames to 1 in the cloud.
        SignInAs("1001", "Ann Lee");
        Game.Start();
        Game.PlayToFirstQuestion();
        Game.Do("click LeaveGame");
        Game.WaitFor("[EndGame]");
        Game.Do("click EndGame");
        Game.WaitFor("[ThankYou]");
        Game.Do("click ThankYou");
        Assert.Contains("Name: Ann Lee", Game.WaitFor("== ModeSelection =="));
        Assert.Equal(1, (int)Users().Single().Value["statistic"]["totalGames"]);
    });

    [Fact]
    public void RankingOrdersByMoneyLevelAndMillionairesAndOpensARow() => Fresh.Run(static () =>
    {
        SignInAs("1001", "Ann Lee");
        Game.Start();
        Game.Do("click ConnectFacebook");
        // Bo has the most money, 500000 against Cy's 1000, while Cy has level 10 against Bo's 1
        // and 2 millionaires against Bo's 1. So Bo leads by money and Cy by level and by wins,
        // with Ann Lee last each time.
        AddPlayer("2002", "Bo", 500000, 5, 1);
        AddPlayer("3003", "Cy", 1000, 95, 2);
        Game.Do("click Ranking");
        Game.Do("wait 3");
        Assert.Equal(new[] { "Bo", "Cy", "Ann Lee" }, Ranked());
        // The player's own row gives its place, #3.
        Assert.Contains("Name: You #3", Player.Screen());
        Game.Do("click TopLevel");
        Game.Do("wait 3");
        Assert.Equal(new[] { "Cy", "Bo", "Ann Lee" }, Ranked());
        Game.Do("click TopWin");
        Game.Do("wait 3");
        Assert.Equal(new[] { "Cy", "Bo", "Ann Lee" }, Ranked());
        // Clicking row 1 under TopWin opens Cy's profile with its figures.
        string profile = Game.Do("click 1");
        Assert.Contains("Millionaires: 2", profile);
        Assert.Contains("CorrectAnswers: 95", profile);
    });

    [Fact]
    public void RankingWithoutMeInTheTopFiftySaysHowFarIAm() => Fresh.Run(static () =>
    {
        SignInAs("1001", "Ann Lee");
        Game.Start();
        Game.Do("click ConnectFacebook");
        // Fifty players with 1000 to 1049 money fill the top 50, so Dee with 1 is left out and the
        // own row reads > #51; by level, 21, and by 3 millionaires, Dee comes first.
        for (int i = 0; i < 50; i++) AddPlayer("p" + i, "Player " + i, 1000 + i, 0, 0);
        AddPlayer("4004", "Dee", 1, 200, 3);
        Game.Do("click Ranking");
        Game.Do("wait 3");
        Assert.Equal(50, Ranked().Length);
        Assert.DoesNotContain("Dee", Ranked());
        Assert.Contains("Name: You > #51", Player.Screen());
        Game.Do("click TopLevel");
        Game.Do("wait 3");
        Assert.Equal("Dee", Ranked()[0]);
        Game.Do("click TopWin");
        Game.Do("wait 3");
        Assert.Equal("Dee", Ranked()[0]);
    });

    [Fact]
    public void RankingNeedsTheInternetAndASignIn() => Fresh.Run(static () =>
    {
        Game.Start();
        // While signed out, Ranking asks for a Facebook login; with UNITY_OFFLINE also set, the
        // missing-connection message is the one expected.
        Assert.Contains("Please login with Facebook account!", Game.Do("click Ranking"));
        Game.Do("press OK");
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        Assert.Contains("Require Internet connection", Game.Do("click Ranking"));
    });

    [Fact]
    public void TheProfileWithMoreGamesWins() => Fresh.Run(static () =>
    {
        // A local profile with 700 money and 3 games is written before the first start, and
        // connecting keeps it, showing 700$.
        File.WriteAllText(Path.Combine(Fresh.Persistent, "tmp.ab.1.json"),
            "{\"level\":1,\"money\":\"700\",\"statistic\":{\"totalGames\":3,\"correctAnswers\":0,\"totalQuestions\":0,\"totalMillionaires\":0,\"bestGame\":\"0\"}}");
        SignInAs("1001", "Ann Lee");
        Game.Start();
        Game.Do("click ConnectFacebook");
        Assert.Contains("Money: 700$", Player.Screen());
        Assert.Contains("Name: Ann Lee", Player.Screen());
        // The cloud gets 9000 money and 5 games, more than the local 3, so the next start shows
        // 9,000$ and rewrites the local file with money 9000.
        SetCloud(9000, 5);
    }, static () =>
    {
        SignInAs("1001", "Ann Lee");
        Game.Start();
        Assert.Contains("Money: 9,000$", Game.Do("wait 1"));
        Assert.Contains("\"money\":\"9000\"", File.ReadAllText(Path.Combine(Fresh.Persistent, "tmp.ab.1.json")));
        // The cloud now has 1 game, fewer than the local profile holds, so the third start keeps
        // 9,000$.
        SetCloud(5, 1);
    }, static () =>
    {
        SignInAs("1001", "Ann Lee");
        Game.Start();
        Assert.Contains("Money: 9,000$", Game.Do("wait 1"));
    });

    /// <summary>
    /// Changes the only user, since Single throws unless the file holds exactly one.
    /// </summary>
    static void SetCloud(long money, int totalGames)
    {
        string id = Users().Single().Key;
        JsonObject db = (JsonObject)JsonNode.Parse(File.ReadAllText(Database));
        db["Users"][id]["money"] = money;
        db["Users"][id]["statistic"]["totalGames"] = totalGames;
        File.WriteAllText(Database, db.ToJsonString());
    }

    [Fact]
    public void AFailedReadOfTheCloudProfileEndsTheConnecting() => Fresh.Run(static () =>
    {
        // A lone brace is not valid JSON, so reading the cloud profile fails, and the screen must
        // still leave Connecting....
        File.WriteAllText(Database, "{");
        SignInAs("1001", "Ann Lee");
        Game.Start();
        Game.Do("click ConnectFacebook");
        string screen = Game.Do("wait 1");
        Assert.DoesNotContain("Connecting...", screen);
    });

    [Fact]
    public void CancelledLoginAndSignedOutGamesWriteNothing() => Fresh.Run(static () =>
    {
        // With no Facebook variables set in this test, the click leaves ConnectFacebook on screen.
        // A game played afterwards must write no user, which holds if the file is missing, has no
        // Users, or has an empty Users.
        Game.Start();
        Assert.Contains("[ConnectFacebook]", Game.Do("click ConnectFacebook"));
        Game.PlayToFirstQuestion();
        Game.Do("click LeaveGame");
        Game.WaitFor("[EndGame]");
        Game.Do("click EndGame");
        Assert.False(File.Exists(Database) && Users() != null && Users().Count > 0);
    });
}
