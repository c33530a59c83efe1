// The battle scene (InGameMultiplayerMode, and _en for English topics): the state, the UI with its panels: the
// intro (both players, the topic, the bet; its clip ends in Event_onIntroFinished), the game process (both
// players and scores, the inactive question template, the lost-connection panel) and the result (win / lose /
// draw, the bet's coins, the speech bubble, OK).
using QuizMaker;
using QuizMaker.InGame;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The state object gets its own root before the canvas is made. The three panels are each
    /// built in full and passed to ui only at the end.
    /// </summary>
    static void InGameMultiplayerMode()
    {
        Ui.Node(null, "InGameState_MM").AddComponent<InGameState_MM>();
        GameObject canvas = Ui.Node(null, "InGameUI_MM");
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<InGameUI_MM>();
        Transform root = canvas.transform;

        GameObject introObject = Ui.Node(root, "Panel_Intro_MM");
        // The numbers sit where FormError puts its 0 s and 3 s event times: Event_onIntroFinished
        // at 3 s on Show, and Event_onHided at 0.5 s on Hide.
        Ui.Animator(introObject, ("Show", null, 3f, "Event_onIntroFinished"), ("Hide", null, 0.5f, "Event_onHided"));
        var intro = introObject.AddComponent<Panel_Intro_MM>();
        Transform it = intro.transform;
        Ui.Set(intro, "topicName", Ui.Text(it, "Topic"));
        Ui.Set(intro, "topicImage", Ui.Image(it, "TopicPicture"));
        // i is 1 for this player and 2 for the opponent. The text names are built by
        // concatenation, such as player1Name, while the avatar and rank alert names come from the
        // ternary: i = 2 gives opponentAvatar and rankAlertOpponent.
        for (int i = 1; i <= 2; i++)
        {
            Ui.Set(intro, "player" + i + "Name", Ui.Text(it, "Player" + i));
            Ui.Set(intro, i == 1 ? "myAvatar" : "opponentAvatar", Ui.Image(it, "Avatar" + i));
            var rank = Ui.Add<RankMentionAlert>(it, "Rank" + i, false);
            // These two Texts are public fields, set directly rather than through Ui.Set.
            rank.textMentionTop = Ui.Text(rank.transform, "Place");
            rank.textMentionTopic = Ui.Text(rank.transform, "InTopic");
            Ui.Set(intro, i == 1 ? "rankAlertMine" : "rankAlertOpponent", rank);
        }
        Ui.Set(intro, "textCoinBet", Ui.Text(it, "Bet"));
        Ui.Set(intro, "redLineBow", Ui.Image(it, "RedLineBow").gameObject);
        Ui.Set(intro, "coinLeftPrefabs", Ui.Node(it, "CoinLeft", false));
        Ui.Set(intro, "coinRightPrefabs", Ui.Node(it, "CoinRight", false));
        Ui.Set(intro, "trobber", Trobber(it, "Waiting for the opponent..."));

        var process = Ui.Add<Panel_GameProcess_MM>(root, "Panel_GameProcess_MM");
        Transform pt = process.transform;
        // scores keeps both score Texts so the stars below can point at them; player i's text sits
        // at index i − 1.
        var scores = new Text[2];
        for (int i = 1; i <= 2; i++)
        {
            UserPanelController player = UserPanel(pt, "Player" + i, false, true);
            Ui.Set(process, i == 1 ? "panelController" : "panelController2", player);
            // Find returns null when the panel has no Name child, and calling GetComponent on that
            // null throws NullReferenceException.
            Ui.Set(process, "player" + i + "Name", player.transform.Find("Name").GetComponent<Text>());
            // The assignment inside the argument stores the Text in scores and passes the same
            // Text on.
            Ui.Set(process, "player" + i + "Score", scores[i - 1] = Ui.Text(pt, "Score" + i));
        }
        // The lost-connection panel sits under the game process panel and is passed to the
        // question template below as panelLoseConnection.
        var lost = Ui.Add<ConnectionController>(pt, "LostConnection", false);
        Ui.Text(lost.transform, "Message", "Your opponent has lost the connection");
        Ui.Button(lost.transform, "BackToMenu", lost.CloseBattle);

        // "20" is the timer's initial text; the single-player template starts at "60".
        var question = Question<QuestionManager_MM>(pt, "20");
        Transform qt = question.transform;
        // Question puts MarkerLeft and MarkerRight images under each answer button, so both Find
        // calls resolve. The left marker labels my answer and the right one the opponent's.
        foreach (AnswerManager answer in question.GetAllAnswers())
        {
            Ui.Text(answer.transform.Find("MarkerLeft"), "Mine", "< my answer");
            Ui.Text(answer.transform.Find("MarkerRight"), "Opponents", "< opponent's answer");
        }
        Ui.Set(question, "panelLoseConnection", lost.gameObject);
        for (int i = 1; i <= 2; i++)
        {
            // Each star is paired with its player's score transform: Star2 gets Score2 from
            // scores[1].
            Ui.Set(question, "starObject" + i, Ui.Add<CanvasGroup>(qt, "Star" + i, false));
            Ui.Set(question, "starTarget" + i, scores[i - 1].transform);
        }
        Ui.Set(question, "opponentAlertCheckMark", OpponentAlert(qt, "OpponentRight"));
        Ui.Set(question, "opponentAlertCrossMark", OpponentAlert(qt, "OpponentWrong"));
        Ui.Set(process, "questionTemplate", question);

        var result = Ui.Add<Panel_GameResult_MM>(root, "Panel_GameResult_MM");
        Transform rt = result.transform;
        // Each tuple gives the field, node name and text. The field receives the Text's
        // GameObject, not the Text.
        foreach (var (field, name, text) in new[] { ("GameStatusWin", "Win", "You won!"), ("GameStatusLose", "Lose", "You lost!"), ("GameStatusDraw", "Draw", "Draw!") })
            Ui.Set(result, field, Ui.Text(rt, name, text).gameObject);
        for (int i = 1; i <= 2; i++)
        {
            // side builds the remaining names: i = 1 gives myAvatar, myCrown and myStartShine, and
            // i = 2 gives the opponent versions.
            string side = i == 1 ? "my" : "opponent";
            Ui.Set(result, "player" + i + "Name", Ui.Text(rt, "Player" + i));
            Ui.Set(result, "player" + i + "Level", Ui.Text(rt, "Level" + i));
            Ui.Set(result, "player" + i + "Score", Ui.Text(rt, "Score" + i));
            Ui.Set(result, side + "Avatar", Ui.Image(rt, "Avatar" + i));
            Ui.Set(result, side + "Crown", Ui.Image(rt, "Crown" + i));
            Ui.Set(result, side + "StartShine", Ui.Add<Image>(rt, "Shine" + i, false).transform);
            Ui.Set(result, i == 1 ? "textMyCoins" : "textOpponentCoins", Ui.Text(rt, "Coins" + i, "0"));
        }
        // The bet starts at "40" and both coin texts at "0"; these are only the initial strings.
        Ui.Set(result, "textBetCoins", Ui.Text(rt, "Bet", "40"));
        Ui.Set(result, "coinFlyLeft", Ui.Node(rt, "CoinLeft", false));
        Ui.Set(result, "coinFlyRight", Ui.Node(rt, "CoinRight", false));
        Ui.Set(result, "headLineBow", Ui.Image(rt, "HeadLineBow").gameObject);
        var chat = Ui.Add<ChatController>(rt, "Chat");
        var speech = Ui.Add<SpeedFlyUI>(chat.transform, "MySpeech");
        Clips(speech.gameObject, ("SpeechFly", 0.5f), ("SpeechFlyScaleDown", 0.5f));
        speech.textSpeech = Ui.Text(speech.transform, "Speech");
        Ui.Set(speech, "emotionIcon", Ui.Image(speech.transform, "Emotion"));
        Ui.Set(chat, "mySpeech", speech);
        Ui.Set(result, "chatController", chat);
        // OK binds result.OnClickContinue. The result panel receives the ButtonOkController added
        // to the button, not the Button.
        Button ok = Ui.Button(rt, "OK", result.OnClickContinue);
        Clips(ok.gameObject, ("ButtonOkIn", 0.5f));
        Ui.Set(result, "buttonOk", ok.gameObject.AddComponent<ButtonOkController>());

        Ui.Set(ui, "introPanel", intro);
        Ui.Set(ui, "gameProcessPanel", process);
        Ui.Set(ui, "gameResultPanel", result);
    }

    /// <summary>The opponent's right / wrong mark: its clips slide it in and out.</summary>
    static OpponentAnswerAlert OpponentAlert(Transform parent, string name)
    {
        var alert = Ui.Add<OpponentAnswerAlert>(parent, name);
        Ui.Image(alert.transform, "Mark");
        Clips(alert.gameObject, ("AnswerAlert", 0.5f), ("AnswerAlertLeave", 0.5f));
        return alert;
    }

    /// <summary>An Animation with its clips and their lengths.</summary>
    static void Clips(GameObject go, params (string name, float length)[] clips)
    {
        // Clips are added in the order given. With no clips, the Animation is still added, just
        // empty.
        Animation animation = go.AddComponent<Animation>();
        foreach (var (name, length) in clips) animation.AddClip(name, length);
    }
}
