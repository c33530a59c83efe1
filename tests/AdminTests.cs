using System.IO;
using System.Linq;
using QuizMaker;
using Xunit;

// The admin tool on the quiz server and on the local files.
public class AdminTests
{
    /// <summary>
    /// Reads a local data file straight from disk under Fresh.Assets, so the asserts see what the
    /// admin tool saved rather than what it shows.
    /// </summary>
    static string Local(string file) => File.ReadAllText(Path.Combine(Fresh.Assets, "StreamingAssets", "localData", file));

    [Fact]
    public void LocalEditsReachTheFilesTheGameReads() => Fresh.Run(static () =>
    {
        Game.Start("Admin");
        Game.Do("click LocalMode");
        Game.Do("click Topics");
        Game.Do("click AddTopic");
        Game.Do("type Name Space");
        // The screen that Save returns must list the new topic with id 2.
        Assert.Contains("#2 Space", Game.Do("click Save"));
        Game.Do("click Edit 2");
        Game.Do("type Name Outer Space");
        Game.Do("click Save");
        // The edited name has to appear as a whole JSON string in generalData.json, not only on
        // screen.
        Assert.Contains("\"Outer Space\"", Local("generalData.json"));
        Game.Do("click Remove 2");
        Assert.DoesNotContain("Outer Space", Local("generalData.json"));
        Game.Do("click Back");

        Game.Do("click Questions");
        Game.Do("click Edit 1");
        Game.Do("type Body Which planet is the Red Planet");
        Game.Do("click Save");
        // Remove 2 deletes the question whose body, the leap-year question, is checked as absent
        // below.
        Game.Do("click Remove 2");
        Game.Do("click AddQuestion");
        // The new question first gets TopicId 9, and the next Save must leave the file without it;
        // only after TopicId is retyped as 1 does the second Save write it.
        foreach (string field in new[] { "TopicId 9", "Body Which gas do plants take in", "Answer1 Oxygen", "Answer2 Carbon dioxide",
            "Answer3 Nitrogen", "Answer4 Helium", "CorrectAnswer 2" })
            Game.Do("type " + field);
        Game.Do("click Save");
        Assert.DoesNotContain("Which gas do plants take in", Local("questionsData.json"));
        Game.Do("type TopicId 1");
        Game.Do("click Save");
        string questions = Local("questionsData.json");
        Assert.Contains("Which planet is the Red Planet", questions);
        Assert.DoesNotContain("How many days are there in a leap year", questions);
        Assert.Contains("Which gas do plants take in", questions);
    }, static () =>
    {
        // A second run of the normal game, played to the first question, reads the saved files
        // through LocalDataLoader.
        Game.Start();
        Game.PlayToFirstQuestion();
        Question added = LocalDataLoader.GetQuestionsData().questions.Single(q => q.body == "Which gas do plants take in");
        // Answer2 was typed as Carbon dioxide and CorrectAnswer as 2, so the answer with id 2 must
        // carry that body: answer ids follow the AnswerN field numbers.
        Assert.Equal("Carbon dioxide", added.answers.Single(a => a.id == added.correctAnswer).body);
        Assert.Contains(LocalDataLoader.GetQuestionsData().questions, q => q.body == "Which planet is the Red Planet");
    }, static () =>
    {
        // A third run removes topic 1 and then opens the question list, after which
        // questionsData.json must hold no topicId key and Player.log no exception.
        Game.Start("Admin");
        Game.Do("click LocalMode");
        Game.Do("click Topics");
        Game.Do("click Remove 1");
        Game.Do("click Back");
        Game.Do("click Questions");
        Assert.DoesNotContain("\"topicId\"", Local("questionsData.json"));
        // Player.log is read without an existence check here, so this step expects the game to
        // have written it.
        Assert.DoesNotContain("Exception", File.ReadAllText(Path.Combine(Fresh.Persistent, "Player.log")));
    });

    [Fact]
    public void ALocalEditCanGiveAQuestionMoreAnswers() => Fresh.Run(static () =>
    {
        // Cuts the answer with id 3, Saturn, out of the file text by exact string match, so the
        // first question starts with fewer answers than the editor's four fields and typing
        // Answer4 has to add one.
        string file = Path.Combine(Fresh.Assets, "StreamingAssets", "localData", "questionsData.json");
        File.WriteAllText(file, Local("questionsData.json").Replace(", {\"id\": 3, \"body\": \"Saturn\", \"imageUrl\": \"\"}", ""));
        Game.Start("Admin");
        Game.Do("click LocalMode");
        Game.Do("click Questions");
        Game.Do("click Edit 1");
        Game.Do("type Answer4 Saturn");
        Game.Do("type CorrectAnswer 2");
        Game.Do("click Save");
        // Index 3 of the first question's answers array is the fourth answer, the one typed as
        // Answer4.
        var answers = System.Text.Json.JsonDocument.Parse(Local("questionsData.json")).RootElement.GetProperty("questions")[0].GetProperty("answers");
        Assert.Equal("Saturn", answers[3].GetProperty("body").GetString());
        string log = Path.Combine(Fresh.Persistent, "Player.log");
        // Passes when no log was written, or when the log holds no exception.
        Assert.False(File.Exists(log) && File.ReadAllText(log).Contains("Exception"));
    });

    [Fact]
    public void ServerEditsReachTheServer() => Fresh.Run(static () =>
    {
        Server.Start();
        Game.Start("Admin");
        Assert.Contains("Status: Success", Game.Do("click ServerMode"));
        Game.Do("click Topics");
        Game.Do("click AddTopic");
        Game.Do("type Name Space");
        Game.Do("click Save");
        // Save goes to the server, so the list is read after a one-second wait; it shows the new
        // topic as #16, where the local test got #2.
        Assert.Contains("#16 Space", Game.Do("wait 1"));
        Game.Do("click Edit 5");
        Game.Do("type Name Deep Space");
        Game.Do("click Save");
        // Each server edit is checked against the server's own reply to get-general-data or
        // get-questions-list, not against the screen.
        Assert.Contains("Deep Space", Server.Post("get-general-data").GetRawText());
        Game.Do("click Remove 5");
        Assert.DoesNotContain("Deep Space", Server.Post("get-general-data").GetRawText());
        Game.Do("click Back");
        Game.Do("click Questions");
        Game.Do("click Edit 1");
        Game.Do("type Body Which planet is the Red Planet");
        Game.Do("click Save");
        Game.Do("click Remove 2");
        string list = Server.Post("get-questions-list").GetRawText();
        Assert.Contains("Which planet is the Red Planet", list);
        Assert.DoesNotContain("How many days are there in a leap year", list);
        Game.Do("click Back");
        Game.Do("click AddQuestion");
        foreach (string field in new[] { "TopicId 1", "Body Which planet has rings", "Answer1 Mars", "Answer2 Saturn",
            "Answer3 Venus", "Answer4 Mercury", "CorrectAnswer 2" })
            Game.Do("type " + field);
        Game.Do("click Save");
        Assert.Contains("Which planet has rings", Server.Post("get-questions-list").GetRawText());
        Game.Do("click Back");
        Game.Do("click GameSettings");
        Game.Do("wait 1");
        Game.Do("type RequiredTopics 3");
        Game.Do("click Save");
        // RequiredTopics is saved on the server as settings.requiredNumberOfTopics.
        Assert.Equal(3, Server.Post("get-app-settings").GetProperty("settings").GetProperty("requiredNumberOfTopics").GetInt32());
        // A value that is not a number must not leave the screen stuck on Loading... after Save.
        Game.Do("type RequiredTopics three");
        Assert.DoesNotContain("Loading...", Game.Do("click Save"));
    });

    [Fact]
    public void NoServerFailsTheStatusAndBlocksTheEditors() => Fresh.Run(static () =>
    {
        using (Server.Answering("{\"statusStr\":\"false\"}"))
        {
            Game.Start("Admin");
            string screen = Game.Do("click ServerMode");
            Assert.Contains("Status: Failed", screen);
            Assert.Contains("[Topics] (disabled)", screen);
            Assert.Contains("[AddQuestion] (disabled)", screen);
        }
    });

    [Fact]
    public void ARemovalIsShownOnlyForTheRemovedId() => Fresh.Run(static () =>
    {
        // The reply names the removed id in removedItemId, and ID is swapped for 99 and then for
        // 5; the list it carries holds only topic 5, Art.
        const string answer = "{\"statusStr\":\"true\",\"successStr\":\"true\",\"removedItemId\":ID,\"data\":{\"topics\":[{\"id\":5,\"name\":\"Art\"}]}}";
        using (Server.Answering(answer.Replace("ID", "99")))
        {
            Game.Start("Admin");
            Game.Do("click ServerMode");
            Game.Do("click Topics");
            Game.Do("wait 1");
            // With removedItemId 99 the Remove click must leave topic 5 listed, since the reply
            // names another id.
            Assert.Contains("#5 Art", Game.Do("click Remove"));
        }
        using (Server.Answering(answer.Replace("ID", "5")))
        {
            // With removedItemId 5, the same click takes #5 Art off the list.
            Assert.DoesNotContain("#5 Art", Game.Do("click Remove"));
        }
    });
}
