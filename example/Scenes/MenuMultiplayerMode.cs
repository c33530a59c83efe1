// Battle mode's menu: the state, MenuUI with the user panel, the topic list and the menu buttons, and the popups
// (topic with its leaderboard, find game, settings, histories, all histories, battle list, video for coins).
using QuizMaker;
using QuizMaker.MenuScene;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void MenuMultiplayerMode()
    {
        // MenuState sits on its own root node, outside the canvas, and receives the menu view and
        // the top user panel just below.
        var state = Ui.Node(null, "MenuState").AddComponent<MenuState>();
        GameObject canvas = Ui.Node(null, "MenuUI");
        canvas.AddComponent<Canvas>();
        var view = canvas.AddComponent<MenuUI>();
        Ui.Set(view, "mainGroup", canvas.AddComponent<CanvasGroup>());
        Ui.Set(view, "localAvatar", DefaultAvatar());
        Transform root = canvas.transform;
        Ui.Set(state, "view", view);
        // With battle set, UserPanel makes the panel's coins text instead of the money one.
        Ui.Set(state, "userPanel", UserPanel(root, "UserPanel", false, true));
        var list = Ui.Add<TopicsListInitializer>(root, "Topics");
        // TopicsListInitializer.Start clones itemTemplate into the template's own parent, so the
        // template is built under Topics for its one-per-topic clones to land in this list.
        var item = TopicItem<TopicListItemMain>(list.transform, "TopicListItemMain", false);
        Ui.Set(list, "itemTemplate", item);
        Transform buttons = Ui.Node(root, "Buttons").transform;

        // Popups, with their overlay: a topic shows over the lists, the search over the topic
        Transform popups = Ui.Node(root, "Popups").transform;
        Ui.Image(popups, "Overlay").gameObject.SetActive(false);
        var topic = PopupOf<TopicPopup_MM>(popups, "TopicPopup_MM", null, 2);
        // Set on the template before any clone exists, so every topic item cloned at Start opens
        // this one popup.
        Ui.Set(item, "topicPopup", topic);
        Transform tp = topic.transform;
        Ui.Set(topic, "title", Ui.Text(tp, "Topic"));
        Ui.Set(topic, "image", Ui.Image(tp, "Picture"));
        Ui.Set(topic, "followersCount", Ui.Text(tp, "Followers"));
        Ui.Set(topic, "questionsCount", Ui.Text(tp, "Questions"));
        Ui.Set(topic, "yourPlace", Ui.Text(tp, "YourPlace"));
        // The Title text is a child of the Follow button, and that Text, not the button, is what
        // followButtonTitle holds.
        Ui.Set(topic, "followButtonTitle", Ui.Text(Ui.Button(tp, "Follow", topic.OnClickFollow).transform, "Title"));
        Ui.Button(tp, "Play", topic.OnClickPlay);
        Ui.Button(tp, "Leaderboard", topic.OnClickLeaderboard);
        Ui.Button(tp, "BackToTopic", topic.OnClickGoBackToDefault);
        Ui.Button(tp, "CloseTopic", topic.HidePopup);
        // The animator goes on LeaderboardContent, the parent of both the grid and the NoPlayers
        // message, not on the grid itself.
        GameObject board = Ui.Node(tp, "LeaderboardContent");
        Ui.Set(topic, "contentAnimator", Ui.Animator(board));
        var grid = Ui.Add<GridLayoutGroup>(board.transform, "Leaderboard");
        // The same grid is handed over twice: its RectTransform as content and the GridLayoutGroup
        // as gridGroup.
        Ui.Set(topic, "content", (RectTransform)grid.transform);
        Ui.Set(topic, "gridGroup", grid);
        // A fixed set of ten rows, named Row1 to Row10 because i + 1 makes the names one-based,
        // each built inactive; this array of 10 is all leaderboardItems receives.
        var rows = new LeaderboardItem[10];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = Ui.Add<LeaderboardItem>(grid.transform, "Row" + (i + 1), false);
            // Each pair names a row field and the child Text made for it, e.g. score gets the
            // child named Score.
            foreach (var (field, name) in new[] { ("place", "Place"), ("username", "Player"), ("score", "Score") })
                Ui.Set(rows[i], field, Ui.Text(rows[i].transform, name));
            Ui.Set(rows[i], "profilePic", Ui.Image(rows[i].transform, "Avatar"));
            Ui.Set(rows[i], "imageCrown", Ui.Image(rows[i].transform, "Crown"));
        }
        Ui.Set(topic, "leaderboardItems", rows);
        // The NoPlayers Text is made inactive, and the popup holds its GameObject rather than the
        // Text.
        Ui.Set(topic, "emptyLeaderboardMessage", Ui.Add<Text>(board.transform, "NoPlayers", false).gameObject);
        topic.trobber = Trobber(tp, "Loading...");

        var find = PopupOf<FindGamePopup>(popups, "FindGamePopup", null, 3);
        Ui.Set(find, "trobber", Trobber(find.transform, "Searching for an opponent..."));
        // Both panels are built with battle set, so each shows coins rather than money.
        Ui.Set(find, "panelController1", UserPanel(find.transform, "Me", false, true));
        Ui.Set(find, "panelController2", UserPanel(find.transform, "Opponent", false, true));
        Ui.Button(find.transform, "Stop", find.onClickStop);

        var settings = PopupOf<SettingsPopup>(popups, "SettingsPopup", null);
        Ui.Set(settings, "soundToggle", Ui.Toggle(settings.transform, "Mute", false));
        Ui.Button(settings.transform, "SignOut", settings.OnClickSignOut);
        Ui.Button(settings.transform, "ModeSelection", settings.SwitchToSelectionModeMenu);
        Ui.Button(settings.transform, "CloseSettings", settings.HidePopup);

        var histories = PopupOf<BattleHistoriesController>(popups, "HistoriesPopup", null);
        var content = Ui.Add<GridLayoutGroup>(histories.transform, "Histories");
        Ui.Set(histories, "content", (RectTransform)content.transform);
        // The row template is built inactive inside the grid it fills, and its topic items open
        // the same topic popup as the main list.
        Ui.Set(histories, "defaultItem", (RectTransform)HistoryItem(content.transform, topic).transform);
        Ui.Set(histories, "textListStatus", Ui.Text(histories.transform, "Status", "No battles yet"));
        histories.trobber = Trobber(histories.transform, "Loading...");
        // Closing goes through view.HideGameHistories rather than the popup's HidePopup, the same
        // view that opens it from the Histories button and receives it at the end.
        Ui.Button(histories.transform, "CloseHistories", view.HideGameHistories);

        var all = PopupOf<Controller>(popups, "AllHistoriesPopup", null);
        all.scroll = Ui.Add<InfiniteScroll>(all.transform, "Scroll");
        // Content is a child of the scroll, and the prefab history row sits beside it under the
        // scroll itself, not inside Content.
        all.scroll.Content = Ui.Node(all.scroll.transform, "Content").transform;
        all.scroll.Prefab = HistoryItem(all.scroll.transform, topic).gameObject;
        Ui.Button(all.transform, "CloseAllHistories", all.HidePopup);

        var battles = PopupOf<BattleListController>(popups, "BattleListPopup", null);
        var requests = (RectTransform)Ui.Node(battles.transform, "Requests").transform;
        Ui.Set(battles, "content", requests);
        // The request template is made inactive; its user panel and topic item are its children,
        // so every copy of it carries both.
        GameObject request = Ui.Node(requests, "Request", false);
        UserPanel(request.transform, "Player", false, true);
        Ui.Set(TopicItem<TopicListItemMain>(request.transform, "Topic", true), "topicPopup", topic);
        Ui.Set(battles, "defaultItem", (RectTransform)request.transform);
        Ui.Set(battles, "textListStatus", Ui.Text(battles.transform, "Status", "No battle requests"));
        battles.trobber = Trobber(battles.transform, "Loading...");
        // Like the histories, the battle list is opened and closed through the view.
        Ui.Button(battles.transform, "CloseBattles", view.HideBattleList);

        var video = PopupOf<VideoConfirmPopup>(popups, "VideoConfirmPopup", null);
        Ui.Text(video.transform, "Message", "Watch a video to get free coins?");
        Ui.Button(video.transform, "WatchVideo", video.PlayVideo);
        Ui.Button(video.transform, "CloseVideo", video.HidePopup);

        // Battles and Histories go through the view, while AllHistories, FreeCoins and Settings
        // open their popups directly.
        Ui.Button(buttons, "Battles", view.ShowBattleList);
        Ui.Button(buttons, "Histories", view.ShowGameHistories);
        Ui.Button(buttons, "AllHistories", all.ShowPopup);
        Ui.Button(buttons, "FreeCoins", video.ShowPopup);
        Ui.Button(buttons, "Settings", settings.ShowPopup);
        Ui.Set(view, "battleList", battles);
        Ui.Set(view, "gameHistoriesController", histories);
    }

    /// <summary>An inactive history row: both players, the topic (twice, as the row's two sides), result and score.</summary>
    static GameHistoryItem HistoryItem(Transform parent, TopicPopup topic)
    {
        // Built inactive; its two player panels use battle mode, so they show coins.
        var item = Ui.Add<GameHistoryItem>(parent, "History", false);
        Transform t = item.transform;
        item.player1 = UserPanel(t, "Me", false, true);
        item.player2 = UserPanel(t, "Opponent", false, true);
        item.topic1 = TopicItem<TopicListItemMain>(t, "Topic1", true);
        item.topic2 = TopicItem<TopicListItemMain>(t, "Topic2", true);
        // Both topic items open the popup passed in, which MenuMultiplayerMode gives as its one
        // topic popup.
        Ui.Set(item.topic1, "topicPopup", topic);
        Ui.Set(item.topic2, "topicPopup", topic);
        item.textWinOrLose = Ui.Text(t, "Result");
        item.textMatchResultCounter = Ui.Text(t, "Score");
        item.imageCrown1 = Ui.Image(t, "Crown1");
        item.imageCrown2 = Ui.Image(t, "Crown2");
        return item;
    }
}
