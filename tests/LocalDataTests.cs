using System.IO;
using QuizMaker;
using UnityEngine;
using Xunit;

// The single-player data that LocalDataLoader reads, and its add / edit / remove of topics and questions.
public class LocalDataTests
{
    static GeneralData Load()
    {
        string folder = Path.Combine(Fresh.Assets, "StreamingAssets", "localData");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "generalData.json"),
            "{\"topics\":[{\"id\":1,\"name\":\"General\",\"imageUrl\":\"general.png\"},{\"id\":4,\"name\":\"Music\"}],\"settings\":{}}");
        File.WriteAllText(Path.Combine(folder, "questionsData.json"),
            "{\"questions\":[{\"id\":7,\"difficulty\":0,\"topicId\":1,\"body\":\"2+2?\",\"answers\":[{\"id\":0,\"body\":\"4\"},{\"id\":1,\"body\":\"5\"}],\"correctAnswer\":0}]}");
        GeneralData loaded = null;
        Engine.Run(() =>
        {
            var loader = new GameObject("DataManager").AddComponent<LocalDataLoader>();
            loader.onGeneralDataLoaded += data => loaded = data;
            loader.loadData();
        });
        return loaded;
    }

    [Fact]
    public void LoadsTopicsAndQuestions() => Fresh.Run(static () =>
    {
        GeneralData data = Load();
        Assert.Equal(new[] { "General", "Music" }, System.Array.ConvertAll(data.topics, t => t.name));
        Question q = Assert.Single(LocalDataLoader.GetQuestionsData().questions);
        Assert.Equal("General", q.topic.name);
        Assert.Equal("4", q.answers[q.correctAnswer].body);
    });

    [Fact]
    public void TopicsAreAddedEditedAndRemovedWithTheNextFreeId() => Fresh.Run(static () =>
    {
        Load();
        LocalDataLoader.AddTopic("History", "history.png");
        Assert.Equal(5, GeneralData.getTopicById(5).id);
        LocalDataLoader.EditTopic(5, "World history", "world.png");
        Assert.Equal("World history", GeneralData.getTopicById(5).name);
        LocalDataLoader.RemoveTopic(1);
        Assert.Null(GeneralData.getTopicById(1));
        Assert.Equal(2, GeneralData.Topics.Length);
    });

    [Fact]
    public void QuestionsAreAddedEditedAndRemoved() => Fresh.Run(static () =>
    {
        Load();
        LocalDataLoader.AddQuestion(4, "Who?", "", new[] { "a", "b", "c", "d" }, new[] { "", "", "", "" }, 2);
        QuestionsData data = LocalDataLoader.GetQuestionsData();
        Question added = data.questions.Find(x => x.id == 8);
        Assert.Equal(new[] { 0, 1, 2, 3 }, System.Array.ConvertAll(added.answers, a => a.id));
        LocalDataLoader.EditQuestion(8, 1, "Who now?", "", new[] { "e", "f", "g", "h" }, new[] { "", "", "", "" }, 3);
        Assert.Equal(("Who now?", "h", 1), (added.body, added.answers[added.correctAnswer].body, added.topicId));
        LocalDataLoader.RemoveQuestion(7);
        Assert.Equal(8, Assert.Single(data.questions).id);
    });
}
