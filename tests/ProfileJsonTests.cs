using QuizMaker;
using UnityEngine;
using Xunit;

// The profile, its statistics and the ranking as JSON, as the cloud and the local file keep them.
public class ProfileJsonTests
{
    [Fact]
    public void ProfileExportsAndImportsWithItsStatistic() => Fresh.Run(static () =>
    {
        var profile = new UserProfile { id = "u1", displayname = "Ann", fbID = "42", level = 3, money = 5000000000L };
        profile.statistic.totalGames = 7;
        profile.statistic.correctAnswers = 30;
        profile.statistic.totalMillionaires = 1;
        profile.statistic.bestGame = 1000000;

        var back = new UserProfile(profile.ExportAsJSON().ToString());

        Assert.Equal("Ann", back.displayname);
        Assert.Equal(3, back.level);
        Assert.Equal(5000000000L, back.money);
        Assert.Equal(7, back.statistic.totalGames);
        Assert.Equal(30, back.statistic.correctAnswers);
        Assert.Equal(1000000L, back.statistic.bestGame);
    });

    [Fact]
    public void ProfileToJsonKeepsFieldsButNotTheAvatar() => Fresh.Run(static () =>
    {
        var profile = new UserProfile { id = "u1", money = 32000, topics = new[] { 1, 2 } };
        profile.statistic.totalGames = 2;

        string json = profile.ToJson();
        var back = JsonUtility.FromJson<UserProfile>(json);

        Assert.DoesNotContain("avatar", json);
        Assert.Equal(32000, back.money);
        Assert.Equal(new[] { 1, 2 }, back.topics);
        Assert.Equal(2, back.statistic.totalGames);
    });

    [Fact]
    public void RankingRoundTrips() => Fresh.Run(static () =>
    {
        var ranking = new Ranking { money = 4, level = 2, topWin = 9, request = 1 };
        var back = new Ranking(ranking.ExportAsJSON().ToString());
        Assert.Equal((4, 2, 9, 1), (back.money, back.level, back.topWin, back.request));
    });
}
