/*
 * Builds the mode-selection scene. It starts with the persistent StateMachine and SoundManager,
 * then adds a canvas holding the menu with its title and the Play, Battle and Rate buttons. The
 * Facebook login panel or the signed-in user sits on top, and hidden Profile, Ranking and More
 * Games panels open from buttons, along with a feedback mail button. The helpers below make the
 * ranking lists and their rows, the Trobber spinner, the user panel and the default avatar sprite,
 * which the other scene builders reuse.
 */
using System.Linq;
using QuizMaker;
using QuizMaker.InGame;
using QuizMaker.MenuScene;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void ModeSelection()
    {
        // Persistent creates the StateMachine and SoundManager objects before anything else in
        // this scene.
        Persistent();
        Transform canvas = Ui.Add<Canvas>(null, "Canvas").transform;
        GameObject menu = Ui.Node(canvas, "Menu");
        MenuUI view = menu.AddComponent<MenuUI>();
        Ui.Set(view, "mainGroup", menu.AddComponent<CanvasGroup>());
        // The single-mode menu state is a separate child of the canvas and is given only the menu
        // view.
        Ui.Set(Ui.Add<MenuState_SingleMode>(canvas, "MenuState"), "view", view);
        ModeSelectionController modes = menu.AddComponent<ModeSelectionController>();
        // The title is a Text, and its GameObject is what imageTitle holds.
        Ui.Set(modes, "imageTitle", Ui.Text(menu.transform, "Title", "Who Wants to Be a Millionaire").gameObject);
        Ui.Set(view, "localAvatar", DefaultAvatar());
        // Play starts the training mode; Battle begins with the Facebook login.
        Ui.Button(menu.transform, "Play", modes.SelectModeTrain);
        Ui.Button(menu.transform, "Battle", modes.FacebookLogin);
        Ui.Button(menu.transform, "Rate", modes.ShowRate);

        // Facebook: the login panel or the signed-in user on top, the ranking below.
        FacebookController facebook = menu.AddComponent<FacebookController>();
        // Top holds both the signed-in user panel and the login panel; Bottom holds the Ranking,
        // More Games and Feedback buttons.
        GameObject top = Ui.Node(menu.transform, "Top");
        UserPanelController user = UserPanel(top.transform, "UserPanel", false);
        Ui.Set(facebook, "userPanelController", user);
        GameObject login = Ui.Node(top.transform, "LoginPanel");
        Ui.Button(login.transform, "ConnectFacebook", facebook.OnClickFacebookConnect);
        Ui.Set(facebook, "panelLogin", login);
        Ui.Set(facebook, "groupTop", top);
        GameObject bottom = Ui.Node(menu.transform, "Bottom");
        Ui.Set(facebook, "groupBottom", bottom);
        // The Loading panel is a direct child of the canvas, outside the menu, and its Trobber
        // reads Connecting...
        GameObject loading = Ui.Node(canvas, "Loading");
        Ui.Set(facebook, "panelLoading", loading);
        facebook.trobber = Trobber(loading.transform, "Connecting...");

        // Built inactive; it opens from the Profile button placed on the top user panel.
        ProfileController profile = Ui.Add<ProfileController>(canvas, "ProfilePanel", false);
        profile.gameObject.AddComponent<CanvasGroup>();
        Ui.Text(profile.transform, "Title", "Profile");
        // With topWin set, the profile's user panel also gets a TopWin text.
        Ui.Set(profile, "userPanelController", UserPanel(profile.transform, "ProfileUser", true));
        var stats = Ui.Add<StatisticPanelController>(profile.transform, "Statistics");
        // Each pair maps a StatisticPanelController field to the child Text made for it, e.g.
        // textTotalMillionaire to Millionaires.
        foreach (var (field, name) in new[] { ("textCorrectAnswer", "CorrectAnswers"), ("textIncorrectAnswer", "IncorrectAnswers"),
            ("textTotalQuestion", "Questions"), ("textTotalGame", "Games"), ("textTotalMillionaire", "Millionaires"), ("textBestGame", "BestGame") })
            Ui.Set(stats, field, Ui.Text(stats.transform, name));
        Ui.Set(profile, "statisticController", stats);
        Ui.Button(profile.transform, "Close", profile.Hide);
        Ui.Button(user.transform, "Profile", profile.Show);

        var ranking = Ui.Add<RankingController>(canvas, "RankingPanel", false);
        Ui.Text(ranking.transform, "Title", "Ranking");
        Ui.Button(bottom.transform, "Ranking", ranking.Show);
        // One ButtonRankType per rank, named after its enum value (TopMoney, TopLevel, TopWin).
        // ToArray runs the lazy Select at once, so the three buttons exist in that order before
        // the array is set. Each click passes its own button to DoSelectRankType, because b is a
        // fresh local in every call.
        var buttons = new[] { RankType.TopMoney, RankType.TopLevel, RankType.TopWin }.Select(type =>
        {
            var b = Ui.Add<ButtonRankType>(ranking.transform, type.ToString());
            b.rankType = type;
            // The Selected line starts inactive on every button.
            Ui.Set(b, "lineSelected", Ui.Node(b.transform, "Selected", false));
            b.gameObject.AddComponent<Image>();
            b.gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => ranking.DoSelectRankType(b));
            return b;
        }).ToArray();
        Ui.Set(ranking, "buttonRankTypeList", buttons);
        Ui.Set(ranking, "rankTopMoneyController", RankList(ranking.transform, "MoneyList", RankType.TopMoney, profile));
        Ui.Set(ranking, "rankTopLevelController", RankList(ranking.transform, "LevelList", RankType.TopLevel, profile));
        Ui.Set(ranking, "rankTopWinController", RankList(ranking.transform, "WinList", RankType.TopWin, profile));
        Ui.Button(ranking.transform, "CloseRanking", ranking.Hide);

        // More games: the list from the more-games URL, each game's banner a button to its store page.
        var more = Ui.Add<MoreGameController>(canvas, "MoreGamesPanel", false);
        Ui.Button(bottom.transform, "MoreGames", more.Show);
        var moreScroll = more.gameObject.AddComponent<ScrollRect>();
        moreScroll.content = (RectTransform)Ui.Node(more.transform, "Games").transform;
        Ui.Set(more, "scrollRect", moreScroll);
        Ui.Set(more, "content", moreScroll.content);
        // The single game template, left active and marked isDefault, with an Image for the banner
        // and a Button.
        var game = Ui.Add<MoreGameItemUI>(moreScroll.content, "Game");
        game.image = game.gameObject.AddComponent<Image>();
        game.button = game.gameObject.AddComponent<Button>();
        game.isDefault = true;
        Ui.Set(more, "defaultItem", (RectTransform)game.transform);
        // The waiting panel starts hidden, and its trobber is assigned directly as a public field.
        more.panelWaiting = Ui.Add<PanelWaiting>(more.transform, "Waiting", false);
        more.panelWaiting.trobber = Trobber(more.panelWaiting.transform, "Loading...");
        Ui.Button(more.transform, "CloseMoreGames", more.Hide);

        var email = bottom.AddComponent<SendEmail>();
        // The recipient and subject are plain fields filled here.
        Ui.Set(email, "email", "feedback@example.com");
        Ui.Set(email, "subject_text", "Feedback");
        Button feedback = Ui.Button(bottom.transform, "Feedback");
        // The listener passes the Feedback button's own RectTransform to SendEmailTO.
        feedback.onClick.AddPersistentListener(() => email.SendEmailTO((RectTransform)feedback.transform));
    }

    /// <summary>A ranking list: its rows (an inactive row template), my row and the waiting panel.</summary>
    static RankContentController RankList(Transform parent, string name, RankType type, ProfileController profile)
    {
        // Built inactive, like the ranking panel that holds it.
        var list = Ui.Add<RankContentController>(parent, name, false);
        Ui.Set(list, "rankType", type);
        Ui.Set(list, "profileController", profile);
        var scroll = list.gameObject.AddComponent<ScrollRect>();
        scroll.content = (RectTransform)Ui.Node(list.transform, "Rows").transform;
        Ui.Set(list, "scrollRect", scroll);
        Ui.Set(list, "content", scroll.content);
        // The row template goes into the scroll's Rows, while the Me row is a direct child of the
        // list, outside the scroll.
        Ui.Set(list, "defaultItem", (RectTransform)RankRow(scroll.content, "Row").transform);
        Ui.Set(list, "playerItem", RankRow(list.transform, "Me"));
        // Child 0 of Rows is the template, the only child made there. RankRow leaves it active, so
        // it is switched off here.
        scroll.content.GetChild(0).gameObject.SetActive(false);
        var waiting = Ui.Add<PanelWaiting>(list.transform, "Waiting", false);
        waiting.trobber = Trobber(waiting.transform, "Loading...");
        Ui.Set(list, "panelWaiting", waiting);
        return list;
    }

    static UserPanelController RankRow(Transform parent, string name)
    {
        // topWin is set, so rank rows also get a TopWin text.
        UserPanelController row = UserPanel(parent, name, true);
        Ui.Set(row, "textRank", Ui.Text(row.transform, "Rank"));
        Ui.Set(row, "imgBackground", row.gameObject.AddComponent<Image>());
        // The row is clickable: a Button on its own object, stored in the public button field.
        row.button = row.gameObject.AddComponent<Button>();
        return row;
    }

    static Trobber Trobber(Transform parent, string text)
    {
        // Trobber.TurnOn and TurnOff switch the spinner object, which here is the Text showing the
        // message, so the message itself appears and disappears.
        var trobber = Ui.Add<Trobber>(parent, "Trobber");
        Ui.Set(trobber, "spinner", Ui.Text(trobber.transform, "Spinner", text).gameObject);
        return trobber;
    }

    /// <summary>A user panel: name, avatar, level, money or, in battle mode, coins (and the millionaire count on the profile).</summary>
    static UserPanelController UserPanel(Transform parent, string name, bool topWin, bool battle = false)
    {
        // Example: battle true with topWin false, as in the menu's Me panel, gives the children
        // Name, Avatar, Level and Coins and sets the coins field; battle false sets money from a
        // Money child instead.
        var panel = Ui.Add<UserPanelController>(parent, name);
        Ui.Set(panel, "username", Ui.Text(panel.transform, "Name"));
        Image pic = Ui.Image(panel.transform, "Avatar");
        // Every panel starts with the default avatar, and each call makes a new Sprite.
        pic.sprite = DefaultAvatar();
        Ui.Set(panel, "pic", pic);
        Ui.Set(panel, "level", Ui.Text(panel.transform, "Level"));
        Ui.Set(panel, battle ? "coins" : "money", Ui.Text(panel.transform, battle ? "Coins" : "Money"));
        if (topWin) Ui.Set(panel, "textTopWin", Ui.Text(panel.transform, "TopWin"));
        return panel;
    }

    static Sprite DefaultAvatar()
    {
        // Needs a Texture2D at Resources/Sprites/DefaultAvatar; the sprite covers the whole
        // texture with its pivot at the centre.
        Texture2D texture = Resources.Load<Texture2D>("Sprites/DefaultAvatar");
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
