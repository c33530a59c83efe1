using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Battle mode against the quiz server stand-in, the opponent played over HTTP.
public class BattleTests
{
    // Battle from mode selection, sign up as ann: the topics to follow.
    static string SignUp()
    {
        // Starts the game itself, so a test calls SignUp or ToMenu once, before any other game
        // step.
        Game.Start();
        Game.Do("click Battle");
        Game.WaitFor("== Auth ==");
        Game.Do("type NewUsername ann");
        Game.Do("type NewPassword pw");
        Game.Do("click SignUp");
        // Returns the InitializeProfile screen text, so a caller can check which topics are
        // offered.
        return Game.WaitFor("== InitializeProfile ==");
    }

    // Signed up, two topics followed: the battle menu.
    static void ToMenu()
    {
        SignUp();
        // Two topics are followed because Follow stays disabled after only one, as
        // FollowNeedsTheRequiredTopicsAndLeadsToTheMenu shows.
        Game.Do("click General Knowledge");
        Game.Do("click Geography");
        Game.Do("click Follow");
        Game.WaitFor("== MenuMultiplayerMode ==");
    }

    // Play on General Knowledge, and bob (over HTTP) searches too: returns bob's token.
    static string Search()
    {
        // bob is signed up on the server directly, and the returned token goes with each of his
        // later calls.
        string bob = Server.SignUp("bob");
        Game.Do("click General Knowledge");
        Game.Do("click Play");
        Game.WaitFor("Searching for an opponent");
        // While the game searches, bob's first find-game on topic 1 only reports searching;
        // Match's second call gets status ready along with the game.
        Assert.Equal("searching", Server.Post("find-game", "token", bob, "topic", "1").GetProperty("status").GetString());
        return bob;
    }

    // Play on General Knowledge, and bob (over HTTP) takes the game: returns bob's token and the game.
    static (string token, JsonElement game) Match()
    {
        string bob = Search();
        Game.WaitFor("== InGameMultiplayerMode_en ==");
        JsonElement found = Server.Post("find-game", "token", bob, "topic", "1");
        Assert.Equal("ready", found.GetProperty("status").GetString());
        JsonElement game = found.GetProperty("game");
        string id = game.GetProperty("id").GetString();
        // Polls wait-for-another-player up to 20 times, with half a second of game waiting between
        // polls, until readyString is true; if it never is, the loop just ends and Match returns
        // anyway.
        for (int i = 0; i < 20 && Server.Post("wait-for-another-player", "token", bob, "game_id", id).GetProperty("readyString").GetString() != "true"; i++)
            Game.Do("wait 0.5");
        return (bob, game);
    }

    // bob answers every question, right or wrong.
    static void Answers(string bob, JsonElement game, bool right)
    {
        foreach (JsonElement q in game.GetProperty("questions").EnumerateArray())
        {
            // A wrong answer is (correct + 1) % 4, which can never equal correct: 2 gives 3, and 3
            // gives 0.
            int correct = q.GetProperty("correctAnswer").GetInt32();
            Server.Post("answer", "token", bob, "game_id", game.GetProperty("id").GetString(),
                "question_id", q.GetProperty("id").GetInt32().ToString(), "answer_id", (right ? correct : (correct + 1) % 4).ToString());
        }
    }

    [Fact]
    public void BattleLoadsTheServersTopicsForAuthAndHidesNewerOnes() => Fresh.Run(static () =>
    {
        Server.Start();
        string screen = SignUp();
        // Science comes from the server's topics, and Song Quiz must not be offered.
        Assert.Contains("[Science]", screen);
        Assert.DoesNotContain("Song Quiz", screen);
    });

    [Fact]
    public void ServerErrorLeadsToConnectionFailed() => Fresh.Run(static () =>
    {
        // An error object in place of data sends the game to ConnectionFailed, whose Back returns
        // to mode selection.
        using (Server.Answering("{\"error\":{\"id\":7,\"message\":\"Down\"}}"))
        {
            Game.Start();
            Game.Do("click Battle");
            string screen = Game.WaitFor("== ConnectionFailed ==");
            Assert.Contains("[Retry]", screen);
            Game.Do("click Back");
            Game.WaitFor("== ModeSelection ==");
        }
    });

    [Fact]
    public void SignInChecksThePasswordAndTheSavedTokenSignsInAgain() => Fresh.Run(static () =>
    {
        Server.Start();
        Server.SignUp("ann");
        Game.Start();
        Game.Do("click Battle");
        Game.WaitFor("== Auth ==");
        // A password without a username keeps the Auth screen up and shows no error text.
        Game.Do("type Password pw");
        Game.Do("click SignIn");
        Assert.Contains("== Auth ==", Game.Do("wait 1"));
        Assert.DoesNotContain("Error: ", Player.Screen());
        Game.Do("type Username ann");
        Game.Do("type Password wrong");
        Game.Do("click SignIn");
        // A wrong password gives the error, and the right one then reaches InitializeProfile.
        Game.WaitFor("Error: Wrong username or password");
        Game.Do("type Password pw");
        Game.Do("click SignIn");
        Game.WaitFor("== InitializeProfile ==");
    }, static () =>
    {
        // On the second start, Battle goes straight to InitializeProfile with no Auth screen,
        // signing in with what the first step saved.
        Game.Start();
        Game.Do("click Battle");
        Game.WaitFor("== InitializeProfile ==");
    });

    [Fact]
    public void FollowNeedsTheRequiredTopicsAndLeadsToTheMenu() => Fresh.Run(static () =>
    {
        Server.Start();
        SignUp();
        // Follow is disabled after one topic and enabled after the second.
        Assert.Contains("[Follow] (disabled)", Game.Do("click General Knowledge"));
        Assert.DoesNotContain("[Follow] (disabled)", Game.Do("click Geography"));
        Game.Do("click Follow");
        // A new account reaches the menu with 100 coins.
        Assert.Contains("Coins: 100", Game.WaitFor("== MenuMultiplayerMode =="));
        Game.Do("click Settings");
        Game.Do("click SignOut");
        Game.WaitFor("== Auth ==");
    });

    [Fact]
    public void TopicPopupShowsItsFiguresAndFindsAGame() => Fresh.Run(static () =>
    {
        Server.Start();
        ToMenu();
        Game.Do("click General Knowledge");
        // The popup shows the figures the server gives for General Knowledge, here 6 questions.
        Assert.Contains("Questions: 6", Game.Do("wait 1"));
        Game.Do("click Play");
        Game.WaitFor("Searching for an opponent");
        // Stop withdraws the search, so bob's find-game on the same topic still reports searching,
        // checked twice with a 2-second wait after each check.
        Game.Do("click Stop");
        Assert.DoesNotContain("Searching for an opponent", Game.Do("wait 1"));
        string bob = Server.SignUp("bob");
        for (int i = 0; i < 2; i++, Game.Do("wait 2"))
            Assert.Equal("searching", Server.Post("find-game", "token", bob, "topic", "1").GetProperty("status").GetString());
    });

    [Fact]
    public void PlayNeedsTwentyCoins() => Fresh.Run(static () =>
    {
        // Reads the server's data with comments skipped and replaces all users with one, poor.
        // That user has 10 coins, a hashed password pw, a token, and topics 1 and 2 already
        // followed, so sign-in leads straight to the menu.
        JsonNode data = JsonNode.Parse(File.ReadAllText(Server.DataFile), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        data["users"] = JsonNode.Parse("[{\"id\":\"9\",\"username\":\"poor\",\"passwordHash\":\"" + QuizMaker.Util.Sha256("pw")
            + "\",\"displayname\":\"poor\",\"token\":\"t9\",\"coins\":10,\"topics\":[1,2]}]");
        string file = Path.Combine(Fresh.Persistent, "server-data.json");
        File.WriteAllText(file, data.ToJsonString());
        // The server runs on this copy under Fresh.Persistent, and the file at Server.DataFile is
        // left as it was.
        Server.Start(file);
        Game.Start();
        Game.Do("click Battle");
        Game.WaitFor("== Auth ==");
        Game.Do("type Username poor");
        Game.Do("type Password pw");
        Game.Do("click SignIn");
        Assert.Contains("Coins: 10", Game.WaitFor("== MenuMultiplayerMode =="));
        Game.Do("click General Knowledge");
        // With 10 coins, Play opens a dialog and no search starts.
        Assert.Contains("{dialog", Game.Do("click Play"));
        Assert.DoesNotContain("Searching for an opponent", Player.Screen());
    });

    [Fact]
    public void AWholeBattleWonAgainstTheOpponentPaysTheBet() => Fresh.Run(static () =>
    {
        Server.Start();
        ToMenu();
        var (bob, game) = Match();
        Answers(bob, game, false);
        // For each question in the game, ann clicks the first button that Game.Answers gives for
        // true and the server data, then waits a second.
        for (int i = 0; i < game.GetProperty("questions").GetArrayLength(); i++)
        {
            Game.WaitFor("[Answer1]");
            Game.Do("click " + Game.Answers(true, Server.DataFile)[0]);
            Game.Do("wait 1");
        }
        Game.WaitFor("You won!", 60);
        Game.WaitFor("[OK]");
        Game.Do("click OK");
        // Coins go from 100 to 140 after the win; the loss test expects 60, so a battle moves 40
        // coins either way.
        Assert.Contains("Coins: 140", Game.WaitFor("== MenuMultiplayerMode ==", 60));
        Game.Do("click Histories");
        // The player's histories must name bob, and the list of all histories must show no score
        // starting at 0.
        Assert.Contains("bob", Game.Do("wait 2"));
        Game.Do("click CloseHistories");
        Game.Do("click AllHistories");
        Assert.DoesNotContain("Score: 0:", Game.Do("wait 2"));
    });

    [Fact]
    public void TimeUpSkipsTheQuestionAndALostBattleCostsTheBet() => Fresh.Run(static () =>
    {
        Server.Start();
        ToMenu();
        var (bob, game) = Match();
        // bob answers every question right and ann clicks none, so each question has to run out of
        // time; the 200 seconds leave room for all of them.
        Answers(bob, game, true);
        Game.WaitFor("You lost!", 200);
        Game.WaitFor("[OK]");
        Game.Do("click OK");
        Assert.Contains("Coins: 60", Game.WaitFor("== MenuMultiplayerMode ==", 60));
    });

    // The quiz server stand-in of the test, to take it away and bring it back on its port.
    static GameServer.QuizServer Quiz => (GameServer.QuizServer)System.AppDomain.CurrentDomain.GetData("quiz-server");

    [Fact]
    public void RequestsThatFailEndTheWaitOfHistoriesAndSignIn() => Fresh.Run(static () =>
    {
        Server.Start();
        ToMenu();
        Quiz.Stop();
        Game.Do("click Histories");
        Assert.DoesNotContain("Loading...", Game.Do("wait 2"));
        Game.Do("click CloseHistories");
        Game.Do("click AllHistories");
        Assert.DoesNotContain("{dialog", Game.Do("wait 2"));
        Game.Do("click CloseAllHistories");
        Game.Do("click Settings");
        Game.Do("click SignOut");
        Game.WaitFor("== Auth ==");
        Game.Do("type Username ann");
        Game.Do("type Password pw");
        Game.Do("click SignIn");
        Game.WaitFor("Error: Wrong username or password", 5);
    });

    [Fact]
    public void AnAnswerAndASkipThatFailAreSentAgain() => Fresh.Run(static () =>
    {
        Server.Start();
        ToMenu();
        var (bob, game) = Match();
        Answers(bob, game, false);
        JsonElement[] questions = game.GetProperty("questions").EnumerateArray().ToArray();
        Game.WaitFor("[Answer1]");
        // The server is down when ann answers and back a second later; the second question can
        // only appear if the answer is sent again.
        Quiz.Stop();
        Game.Do("click " + Game.Answers(true, Server.DataFile)[0]);
        Game.Do("wait 1");
        Quiz.Start(Server.Port);
        Game.WaitFor("Question: " + questions[1].GetProperty("body").GetString());
        // The server is down again through 25 seconds with no click, so the question runs out of
        // time; the third question shows only if the skip is sent again.
        Quiz.Stop();
        Game.Do("wait 25");
        Quiz.Start(Server.Port);
        Game.WaitFor("Question: " + questions[2].GetProperty("body").GetString());
    });

    [Fact]
    public void StopAfterTheOpponentIsFoundStaysOnTheMenu() => Fresh.Run(static () =>
    {
        Server.Start();
        ToMenu();
        Search();
        // Name: bob shows once the opponent is found, and Stop after that must still leave the
        // game on the menu.
        Game.WaitFor("Name: bob", 5);
        Game.Do("click Stop");
        Assert.Contains("== MenuMultiplayerMode ==", Game.Do("wait 3"));
    });

    [Fact]
    public void AnOpponentNeverReadyLeavesTheGameForGood() => Fresh.Run(static () =>
    {
        Server.Start();
        ToMenu();
        string bob = Search();
        Game.WaitFor("== InGameMultiplayerMode_en ==");
        // bob fetches the game id but never calls wait-for-another-player, so the game gives up
        // and returns to the menu within 40 seconds.
        string id = Server.Post("find-game", "token", bob, "topic", "1").GetProperty("game").GetProperty("id").GetString();
        Game.WaitFor("== MenuMultiplayerMode ==", 40);
        Quiz.ConnectionTimeout = System.TimeSpan.FromSeconds(0.5);
        System.Threading.Thread.Sleep(1000);
        Game.Do("wait 1");
        JsonElement info = Server.Post("connection-update", "token", bob, "game_id", id, "question_id", "0").GetProperty("info");
        Assert.Equal("false", info.GetProperty("opponentConnectedString").GetString());
    });

    [Fact]
    public void ASilentOpponentLosesTheConnection() => Fresh.Run(static () =>
    {
        Server.Start();
        ToMenu();
        Match();
        ((GameServer.QuizServer)System.AppDomain.CurrentDomain.GetData("quiz-server")).ConnectionTimeout = System.TimeSpan.FromSeconds(0.5);
        // After Match, bob sends nothing more; once the timeout is cut to half a second and a
        // second of real time has passed, the game has to show the lost connection.
        System.Threading.Thread.Sleep(1000);
        Game.WaitFor("lost the connection", 60);
        Game.Do("click BackToMenu");
        Game.WaitFor("== MenuMultiplayerMode ==");
    });

    [Fact]
    public void BattleListShowsAnotherPlayersRequest() => Fresh.Run(static () =>
    {
        Server.Start();
        ToMenu();
        // bob's open request on topic 1 has to appear in the Battles list within 5 seconds.
        Server.Post("find-game", "token", Server.SignUp("bob"), "topic", "1");
        Game.Do("click Battles");
        Game.WaitFor("bob", 5);
    });

    [Fact]
    public void AVideoGivesFreeCoins() => Fresh.Run(static () =>
    {
        Server.Start();
        ToMenu();
        Game.Do("click FreeCoins");
        Game.Do("click WatchVideo");
        // Watching the video adds 20 coins to the starting 100.
        Game.WaitFor("Coins: 120", 5);
    });

    [Fact]
    public void FacebookConnectGetsAServerProfile() => Fresh.Run(static () =>
    {
        Server.Start();
        // FB_USER_ID and FB_USER_NAME set the Facebook user that FacebookConnect signs in as, and
        // that name must show on the menu.
        System.Environment.SetEnvironmentVariable("FB_USER_ID", "3003");
        System.Environment.SetEnvironmentVariable("FB_USER_NAME", "Cy Lim");
        Game.Start();
        Game.Do("click Battle");
        Game.WaitFor("== Auth ==");
        Game.Do("click FacebookConnect");
        Game.WaitFor("== InitializeProfile ==");
        Game.Do("click General Knowledge");
        Game.Do("click Geography");
        Game.Do("click Follow");
        Assert.Contains("Name: Cy Lim", Game.WaitFor("== MenuMultiplayerMode =="));
    });
}
