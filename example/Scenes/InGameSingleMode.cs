// The single-player game scene: the state, the UI with its panels (loading, presentation, money tree, stock
// action with the lifelines, game process with its inactive question template, result, game over) and popups.
using System;
using QuizMaker;
using QuizMaker.InGame;
using QuizMaker.MenuScene;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Fifteen rungs, from index 0 = 100$ to index 14 = 1,000,000$. Each string is both shown and
    /// parsed into moneyValue below, so an entry must be digits with optional commas and a trailing
    /// $.
    /// </summary>
    static readonly string[] Prizes = { "100$", "200$", "300$", "500$", "1,000$", "2,000$", "4,000$", "8,000$",
        "16,000$", "32,000$", "64,000$", "125,000$", "250,000$", "500,000$", "1,000,000$" };

    static void InGameSingleMode()
    {
        // state is kept because three popups receive it, and at the end it receives the money
        // tree, presentation and stock panels.
        var state = Ui.Node(null, "InGameState_SM").AddComponent<InGameState_SM>();
        GameObject canvas = Ui.Node(null, "InGameUI_SM");
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<InGameUI_SM>();
        Transform root = canvas.transform;

        // Loading
        var loading = Ui.Add<Panel_Loading_SM>(root, "Panel_Loading_SM");
        // The loading trobber gets an empty message.
        Ui.Set(loading, "trobber", Trobber(loading.transform, ""));

        // Stock action: winnings, leave game, money tree, the five lifelines, the sound toggle, the gift
        var stock = Ui.Add<Panel_StockAction>(root, "Panel_StockAction", false);
        Transform st = stock.transform;
        Ui.Set(stock, "textTotalMoney", Ui.Text(st, "Winnings", "0$"));
        Ui.Button(st, "LeaveGame", ui.DoLeaveGame);
        Ui.Button(st, "MoneyTree", ui.ShowMoneyTree);
        // buttonList runs fifty-fifty, call a friend, ask the expert, ask the audience, change
        // question. Each button calls its stock method with itself as the argument.
        Ui.Set(stock, "buttonList", new[] {
            LifeLine(st, "FiftyFifty", stock.DoRemoveWrong50Percent),
            LifeLine(st, "CallFriend", stock.DoCallToFriend),
            LifeLine(st, "AskExpert", stock.DoAskExpert),
            LifeLine(st, "AskAudience", stock.DoAskAudience),
            LifeLine(st, "ChangeQuestion", stock.DoRefreshQuestion) });
        Ui.Set(stock, "soundToggle", Ui.Toggle(st, "Mute", false));
        var gift = Ui.Add<GiftVideoController>(st, "GiftVideo");
        // The GiftGroup node holds the Gift button, and the same node is passed to both the gift
        // controller and the gift popup below.
        GameObject giftGroup = Ui.Node(gift.transform, "GiftGroup");
        Ui.Button(giftGroup.transform, "Gift", gift.DoShowPopupGift);

        // Presentation
        var presentation = Ui.Add<Panel_Presentation>(root, "Panel_Presentation", false);
        Ui.Set(presentation, "textPresent", Ui.Text(presentation.transform, "Presenter"));
        Ui.Set(presentation, "textMoney", Ui.Text(presentation.transform, "Prize"));

        // Money tree: the ladder from the top (1,000,000$) down; the list from 100$ up
        var tree = Ui.Add<Panel_MoneyTree>(root, "Panel_MoneyTree", false);
        // panelStock is a public field set directly; the other fields here go through Ui.Set.
        tree.panelStock = stock;
        tree.moneyItemList = new Money_Item[Prizes.Length];
        // i runs from 14 down to 0, so the 1,000,000$ rung is created first, while each item is
        // stored at its own index. For example, i = 14 makes "Prize15" and fills
        // moneyItemList[14].
        for (int i = Prizes.Length - 1; i >= 0; i--)
        {
            Text text = Ui.Text(tree.transform, "Prize" + (i + 1), Prizes[i]);
            Money_Item item = text.gameObject.AddComponent<Money_Item>();
            Ui.Set(item, "textMoney", text);
            Ui.Set(item, "selectedImage", Ui.Image(item.transform, "Selected"));
            // For example, "1,000,000$" becomes "1,000,000" after TrimEnd, then "1000000" after
            // Replace, then 1000000 after int.Parse. The top value fits easily in an int.
            Ui.Set(item, "moneyValue", int.Parse(Prizes[i].TrimEnd('$').Replace(",", "")));
            tree.moneyItemList[i] = item;
        }
        Ui.Button(tree.transform, "CloseMoneyTree", ui.HideMoneyTree);
        Ui.Set(presentation, "panelMoneyTree", tree);

        // Game process with the inactive question template
        var process = Ui.Add<Panel_GameProcess_SM>(root, "Panel_GameProcess_SM");
        // "60" is the timer's initial text, against "20" in battle mode.
        var question = Question<QuestionManager_SM>(process.transform, "60");
        // Unlike the battle template, this one also gets a Stars particle system and links to the
        // money tree and presentation.
        Ui.Set(question, "stars", Ui.Add<ParticleSystem>(question.transform, "Stars"));
        Ui.Set(question, "panelMoneyTree", tree);
        Ui.Set(question, "panelPresentation", presentation);
        Ui.Set(process, "questionTemplate", question);

        // Result
        var result = Ui.Add<Panel_GameResult_SM>(root, "Panel_GameResult_SM");
        Ui.Set(result, "player1Score", Ui.Text(result.transform, "Score"));
        Ui.Button(result.transform, "Continue", result.OnClickContinue);

        // Popups, with their overlay
        Transform popups = Ui.Node(root, "Popups").transform;
        // The overlay starts inactive.
        Ui.Image(popups, "Overlay").gameObject.SetActive(false);
        // The three ask popups differ only in name and LifeLineType, and all three go to the stock
        // panel.
        Popup_CallFriend friend = AskPopup(popups, "Popup_CallFriend", LifeLineType.call_friend);
        Popup_CallFriend expert = AskPopup(popups, "Popup_AskExpert", LifeLineType.ask_expert);
        Popup_CallFriend audience = AskPopup(popups, "Popup_AskAudience", LifeLineType.ask_audience);
        Ui.Set(stock, "popupCallFriend", friend);
        Ui.Set(stock, "popupExpert", expert);
        Ui.Set(stock, "popupAudience", audience);

        // The message goes to a text named Message, with \n splitting it into lines; the amount is
        // a separate Prize text.
        var failed = PopupOf<Popup_Failed>(popups, "Popup_Failed", "Sorry!\nYou have lost.\nYou take home");
        Ui.Set(failed, "gameState", state);
        Ui.Set(failed, "textMoney", Ui.Text(failed.transform, "Prize"));
        // Each button's GameObject is passed, not the Button. The failed popup offers video, play
        // again and end game.
        Ui.Set(failed, "buttonVideoContinue", Ui.Button(failed.transform, "WatchVideo", failed.DoPlayVideoToContinue).gameObject);
        Ui.Set(failed, "buttonPlayAgain", Ui.Button(failed.transform, "PlayAgain", failed.DoRestartGame).gameObject);
        Ui.Set(failed, "buttonEndGame", Ui.Button(failed.transform, "EndGame", failed.DoEndGame).gameObject);

        var success = PopupOf<Popup_Success>(popups, "Popup_Success", "Congratulation!\nYou are a millionaire!\nYou have won");
        Ui.Set(success, "gameState", state);
        Ui.Set(success, "textMoneyReceived", Ui.Text(success.transform, "Prize"));
        Ui.Set(success, "buttonPlayAgain", Ui.Button(success.transform, "PlayAgain", success.DoRestartGame).gameObject);
        Ui.Set(success, "buttonEndGame", Ui.Button(success.transform, "EndGame", success.DoEndGame).gameObject);

        var leave = PopupOf<Panel_LeaveGame>(popups, "Panel_LeaveGame", "Do you want to leave the game?\nYou take home");
        Ui.Set(leave, "textMoneyReceived", Ui.Text(leave.transform, "Prize"));
        Ui.Set(leave, "buttonPlayAgain", Ui.Button(leave.transform, "Resume", leave.DoResumeGame).gameObject);
        Ui.Set(leave, "buttonEndGame", Ui.Button(leave.transform, "EndGame", leave.DoEndGame).gameObject);

        // The gift popup's WatchVideo binds the GiftVideoController's method rather than the
        // popup's. NoThanks fills the buttonPlayAgain field and resumes the game.
        var giftPopup = PopupOf<Popup_GiftVideo>(popups, "Popup_GiftVideo", "Watch a video\nto get all your lifelines back!");
        Ui.Set(giftPopup, "gameState", state);
        Ui.Set(giftPopup, "textMoney", Ui.Text(giftPopup.transform, "Prize"));
        Ui.Set(giftPopup, "buttonVideoContinue", Ui.Button(giftPopup.transform, "WatchVideo", gift.DoPlayVideoToContinue).gameObject);
        Ui.Set(giftPopup, "buttonPlayAgain", Ui.Button(giftPopup.transform, "NoThanks", giftPopup.DoResumeGame).gameObject);
        // The end-game field here gets a plain node with no Button, where the other popups get a
        // real button's GameObject.
        Ui.Set(giftPopup, "buttonEndGame", Ui.Node(giftPopup.transform, "EndGame", false));
        Ui.Set(giftPopup, "giftGroup", giftGroup);
        Ui.Set(giftPopup, "panelStock", stock);
        // The wiring runs both ways: gift gets the popup, the popup gets giftGroup, and both get
        // the stock panel.
        Ui.Set(gift, "panelStock", stock);
        Ui.Set(gift, "popupGift", giftPopup);
        Ui.Set(gift, "giftGroup", giftGroup);

        // Game over, above the popups
        var over = Ui.Add<Panel_Gameover>(root, "Panel_Gameover", false);
        Ui.Set(over, "textDes", Ui.Text(over.transform, "Result"));
        Ui.Set(over, "textTotalMoney", Ui.Text(over.transform, "Total"));
        Ui.Set(over, "imagePerson", Ui.Image(over.transform, "Winner"));
        Ui.Set(over, "imagePersonLose", Ui.Image(over.transform, "Loser"));
        Ui.Set(over, "buttonAgree", Ui.Button(over.transform, "ThankYou", over.DoThankYou));
        Ui.Set(over, "moneyFallingEffect", Ui.Node(over.transform, "MoneyFalling", false));
        // failed, success and the gift popup all get the game-over panel in this loop; the leave
        // panel gets it on the next line.
        foreach (Popup p in new Popup[] { failed, success, giftPopup }) Ui.Set(p, "panelGameover", over);
        Ui.Set(leave, "panelGameover", over);

        // The final wiring comes last, once every panel and popup above exists.
        Ui.Set(state, "panelMoneyTree", tree);
        Ui.Set(state, "panelPresentation", presentation);
        Ui.Set(state, "panelStock", stock);
        Ui.Set(ui, "gameResultPanel", result);
        Ui.Set(ui, "gameProcessPanel", process);
        Ui.Set(ui, "loadingPanel", loading);
        Ui.Set(ui, "popupFailed", failed);
        Ui.Set(ui, "popupSuccess", success);
        Ui.Set(ui, "popupLeaveGame", leave);
        Ui.Set(ui, "panelMoneyTree", tree);
        Ui.Set(ui, "panelPresentation", presentation);
        Ui.Set(ui, "panelStockAction", stock);
    }

    /// <summary>A lifeline button wired to the stock action's method, with itself as the argument.</summary>
    static ButtonLifeLine LifeLine(Transform parent, string name, Action<ButtonLifeLine> use)
    {
        // line is declared first so the lambda can capture it. The lambda reads it only when
        // clicked, by which point it holds the ButtonLifeLine added to the button. C# rejects
        // reading a local inside its own initializer, so a single statement would not compile.
        ButtonLifeLine line = null;
        line = Ui.Button(parent, name, () => use(line)).gameObject.AddComponent<ButtonLifeLine>();
        return line;
    }

    /// <summary>A popup: its hide ends in Event_setActive; its message (textDes, none when null) is typed when it shows.</summary>
    static T PopupOf<T>(Transform parent, string name, string message = "", int level = 1) where T : Popup
    {
        GameObject go = Ui.Node(parent, name);
        // Show's Event_setActive sits at 0.25 s. The Animator is attached before the Popup
        // component.
        Ui.Animator(go, ("Show", false, 0.25f, "Event_setActive"));
        T popup = go.AddComponent<T>();
        // popupLevel defaults to 1, and no caller here passes another value.
        Ui.Set(popup, "popupLevel", level);
        // The default "" still creates a Message text, just an empty one; only null skips it.
        // AskPopup relies on the default, so its popups get an empty Message.
        if (message != null) Ui.Set(popup, "textDes", Ui.Text(go.transform, "Message", message));
        return popup;
    }

    /// <summary>The call-a-friend, ask-the-expert or ask-the-audience popup with its OK button.</summary>
    static Popup_CallFriend AskPopup(Transform parent, string name, LifeLineType type)
    {
        var popup = PopupOf<Popup_CallFriend>(parent, name);
        Ui.Set(popup, "lifeLineType", type);
        // buttonAgree receives the Button itself, unlike the play-again and end-game fields above,
        // which get the button's GameObject.
        Ui.Set(popup, "buttonAgree", Ui.Button(popup.transform, "OK", popup.DoAgree));
        return popup;
    }

    /// <summary>The inactive question template: titles, image, timer and four answers.</summary>
    static T Question<T>(Transform parent, string seconds) where T : GeneralQuestionManager
    {
        // The node is named after the manager type, for example QuestionManager_SM.
        GameObject go = Ui.Node(parent, typeof(T).Name, false);
        Ui.Animator(go, ("hide", null, 0.25f, "Event_onHided"));
        var question = go.AddComponent<T>();
        Ui.Set(question, "bigTitle", Ui.Text(Ui.Node(go.transform, "BigTitle").transform, "Question"));
        Ui.Set(question, "smallTitle", Ui.Text(Ui.Node(go.transform, "SmallTitle").transform, "Question"));
        GameObject imageContainer = Ui.Node(go.transform, "ImageContainer");
        Ui.Set(question, "questionImageContainer", imageContainer);
        Ui.Set(question, "questionImage", Ui.Image(imageContainer.transform, "QuestionImage"));

        var timer = Ui.Add<TimeProgress>(go.transform, "TimeProgress");
        Image bar = Ui.Image(timer.transform, "Bar");
        // The cast succeeds only when the bar's transform is a RectTransform. The same bar is
        // passed both as mainTransform and as mainImage.
        Ui.Set(timer, "mainTransform", (RectTransform)bar.transform);
        Ui.Set(timer, "mainImage", bar);
        // seconds is only the text first shown, passed as a string rather than a number.
        Ui.Set(timer, "textTimer", Ui.Text(timer.transform, "Time", seconds));
        // A new Gradient is passed, with no colour keys set here.
        Ui.Set(timer, "color", new Gradient());
        Ui.Set(question, "timeProgress", timer);

        var answers = new AnswerManager[4];
        // i runs from 0 to 3 and answerTag is i + 1, so Answer1 has tag 1 and Answer4 has tag 4.
        // Each button also gets a CanvasGroup.
        for (int i = 0; i < answers.Length; i++)
        {
            Button button = Ui.Button(go.transform, "Answer" + (i + 1));
            button.gameObject.AddComponent<CanvasGroup>();
            AnswerManager answer = answers[i] = button.gameObject.AddComponent<AnswerManager>();
            answer.answerTag = i + 1;
            Ui.Set(answer, "answerText", Ui.Text(button.transform, "Text"));
            Ui.Set(answer, "answerImage", Ui.Image(button.transform, "Image"));
            // The battle scene later finds MarkerLeft and MarkerRight by name to add its labels.
            Ui.Set(answer, "markerLeft", Ui.Image(button.transform, "MarkerLeft"));
            Ui.Set(answer, "markerRight", Ui.Image(button.transform, "MarkerRight"));
        }
        Ui.Set(question, "answers", answers);
        return question;
    }
}
