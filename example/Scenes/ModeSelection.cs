using QuizMaker;
using QuizMaker.MenuScene;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void ModeSelection()
    {
        Persistent();
        Transform canvas = Ui.Add<Canvas>(null, "Canvas").transform;
        GameObject menu = Ui.Node(canvas, "Menu");
        MenuUI view = menu.AddComponent<MenuUI>();
        Ui.Set(view, "mainGroup", menu.AddComponent<CanvasGroup>());
        Ui.Set(Ui.Add<MenuState_SingleMode>(canvas, "MenuState"), "view", view);
        ModeSelectionController modes = menu.AddComponent<ModeSelectionController>();
        Ui.Set(modes, "imageTitle", Ui.Text(menu.transform, "Title", "Who Wants to Be a Millionaire").gameObject);
        UserPanelController user = UserPanel(menu.transform, "UserPanel", false);
        Ui.Set(view, "userPanel", user);
        Ui.Set(view, "localAvatar", DefaultAvatar());
        Ui.Button(menu.transform, "Play", modes.SelectModeTrain);
        Ui.Button(menu.transform, "Rate", modes.ShowRate);

        VELVORIO_ProfileController profile = Ui.Add<VELVORIO_ProfileController>(canvas, "ProfilePanel", false);
        profile.gameObject.AddComponent<CanvasGroup>();
        Ui.Text(profile.transform, "Title", "Profile");
        Ui.Set(profile, "userPanelController", UserPanel(profile.transform, "ProfileUser", true));
        var stats = Ui.Add<VELVORIO_StatisticPanelController>(profile.transform, "Statistics");
        foreach (var (field, name) in new[] { ("textCorrectAnswer", "CorrectAnswers"), ("textIncorrectAnswer", "IncorrectAnswers"),
            ("textTotalQuestion", "Questions"), ("textTotalGame", "Games"), ("textTotalMillionaire", "Millionaires"), ("textBestGame", "BestGame") })
            Ui.Set(stats, field, Ui.Text(stats.transform, name));
        Ui.Set(profile, "statisticController", stats);
        Ui.Button(profile.transform, "Close", profile.Hide);
        Ui.Button(user.transform, "Profile", profile.Show);
    }

    /// <summary>A user panel: name, avatar, level, money (and the millionaire count on the profile).</summary>
    static UserPanelController UserPanel(Transform parent, string name, bool topWin)
    {
        var panel = Ui.Add<UserPanelController>(parent, name);
        Ui.Set(panel, "username", Ui.Text(panel.transform, "Name"));
        Image pic = Ui.Image(panel.transform, "Avatar");
        pic.sprite = DefaultAvatar();
        Ui.Set(panel, "pic", pic);
        Ui.Set(panel, "level", Ui.Text(panel.transform, "Level"));
        Ui.Set(panel, "money", Ui.Text(panel.transform, "Money"));
        if (topWin) Ui.Set(panel, "textTopWin", Ui.Text(panel.transform, "TopWin"));
        return panel;
    }

    static Sprite DefaultAvatar()
    {
        Texture2D texture = Resources.Load<Texture2D>("Sprites/DefaultAvatar");
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
