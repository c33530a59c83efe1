// The admin tool: AdminUI with its loader and eight panels (main menu, server and local settings, topics and
// questions lists with their inactive item templates and the question preview, topic and question editors,
// game settings), the admin API, the server API the lists load from, and the local data loader.
using System;
using System.Reflection;
using QuizMaker;
using QuizMaker.Administrator;
using QuizMaker.Server;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// admin is added to the canvas before any panel because the buttons built below bind its
    /// methods, such as OnClick_MainMenu, OnClick_AddTopic and OnClick_AddQuestion.
    /// </summary>
    static void Admin()
    {
        GameObject canvas = Ui.Node(null, "AdminUI");
        canvas.AddComponent<Canvas>();
        AdminUI admin = canvas.AddComponent<AdminUI>();
        Transform root = canvas.transform;
        Ui.Text(root, "Title", "Quiz Admin");
        Ui.Add<AdminController>(root, "AdminController");
        Ui.Add<AdminAPI>(root, "AdminAPI");
        // localData is kept in a variable because the local settings panel receives this same
        // loader below rather than one of its own.
        LocalDataLoader localData = Ui.Add<LocalDataLoader>(root, "LocalDataLoader");
        // ServerAPI goes on a new root GameObject rather than under root, and none of the panels
        // built here is given a reference to it.
        new GameObject("ServerAPI").AddComponent<ServerAPI>();

        // Main menu: server or local mode
        var menu = Ui.Add<MainMenuUI>(root, "MainMenuPanel");
        // Both mode buttons bind MainMenuUI's own methods, not AdminUI's.
        Ui.Button(menu.transform, "ServerMode", menu.openServerSettings);
        Ui.Button(menu.transform, "LocalMode", menu.openLocalSettings);
        Ui.Set(admin, "MainMenuPanel", menu);

        // Server settings: IP and port, the connection status, the editors (blocked while waiting or failed)
        var server = Ui.Add<ServerSettingsUI>(root, "ServerSettingsPanel");
        Transform s = server.transform;
        Ui.Text(s, "Title", "Server settings");
        Ui.Set(server, "ipField", Ui.Add<InputField>(s, "IP"));
        Ui.Set(server, "portField", Ui.Add<InputField>(s, "Port"));
        Ui.Button(s, "Save", server.OnClickSaveSettings);
        Ui.Set(server, "statusValue", Ui.Text(s, "Status"));
        Ui.Set(server, "statusImage", Ui.Image(s, "StatusLight"));
        Ui.Button(s, "CheckConnection", server.OnClickUpdateServerStatus);
        // Three of the five buttons bind server methods. The other two bind admin's AddTopic and
        // AddQuestion handlers, which the local, topics and questions panels bind as well.
        Button[] editors = {
            Ui.Button(s, "Topics", server.OnClickEditTopics),
            Ui.Button(s, "Questions", server.OnClickEditQuestions),
            Ui.Button(s, "AddTopic", admin.OnClick_AddTopic),
            Ui.Button(s, "AddQuestion", admin.OnClick_AddQuestion),
            Ui.Button(s, "GameSettings", server.OnClickGameSettings) };
        // The same five-button array is passed for both the waiting and the failed lists, so both
        // name identical buttons in the same order. A button added to editors lands in both.
        Ui.Set(server, "buttonsToBlockWhileWaiting", editors);
        Ui.Set(server, "buttonsToBlockWhileFailed", editors);
        Ui.Button(s, "Back", admin.OnClick_MainMenu);
        Ui.Set(admin, "ServerSettingsPanel", server);

        // Local settings: the local data and the questions in a game
        var local = Ui.Add<LocalSettingsUI>(root, "LocalSettingsPanel");
        Transform l = local.transform;
        Ui.Text(l, "Title", "Local settings");
        // This is the LocalDataLoader made near the top of the method under root, not a second
        // one.
        Ui.Set(local, "localDataLoader", localData);
        Ui.Set(local, "questionsNumberInAGame", Ui.Add<InputField>(l, "QuestionsInAGame"));
        Ui.Button(l, "Save", local.onClickSaveQuestionsNumber);
        Ui.Button(l, "Topics", admin.OnClick_TopicsList);
        Ui.Button(l, "Questions", admin.OnClick_QuestionsList);
        Ui.Button(l, "AddTopic", admin.OnClick_AddTopic);
        Ui.Button(l, "AddQuestion", admin.OnClick_AddQuestion);
        Ui.Button(l, "Back", admin.OnClick_MainMenu);
        Ui.Set(admin, "LocalSettingsPanel", local);

        // Topics list with its inactive item template
        var topics = Ui.Add<EditTopicsUI>(root, "TopicsPanel");
        Ui.Text(topics.transform, "Title", "Topics");
        // The item template is placed under this layout group's object, so it sits inside the list
        // it is a template for.
        var topicList = Ui.Add<VerticalLayoutGroup>(topics.transform, "List");
        Ui.Set(topics, "layout", topicList);
        // The namespace-qualified name selects the Administrator TopicListItem, not the
        // TopicListItem that TopicItem<T> in the profile scene constrains against.
        var topic = Ui.Add<QuizMaker.Administrator.TopicListItem>(topicList.transform, "Topic", false);
        Ui.Set(topic, "infoText", Ui.Text(topic.transform, "Info"));
        Ui.Button(topic.transform, "Edit", topic.OnClickEdit);
        Ui.Button(topic.transform, "Remove", topic.OnClickRemove);
        Ui.Set(topics, "itemTemplate", topic);
        Ui.Button(topics.transform, "AddTopic", admin.OnClick_AddTopic);
        // Back here calls the panel's own onClickClose rather than admin.OnClick_MainMenu, as the
        // settings panels do.
        Ui.Button(topics.transform, "Back", topics.onClickClose);
        Ui.Set(admin, "EditTopicsPanel", topics);

        // Questions list: the preview, then the list with its inactive item template
        var questions = Ui.Add<EditQuestionsUI>(root, "QuestionsPanel");
        Ui.Text(questions.transform, "Title", "Questions");
        // Preview is built before the list, so it comes first among this panel's children. Preview
        // returns the QuestionPreview with all its parts already set.
        Ui.Set(questions, "preview", Preview(questions.transform));
        var questionList = Ui.Add<VerticalLayoutGroup>(questions.transform, "List");
        Ui.Set(questions, "layout", questionList);
        var question = Ui.Add<QuestionsListItem>(questionList.transform, "Question", false);
        // Each item has two texts: Info goes to infoTextTop and Body to infoTextBottom.
        Ui.Set(question, "infoTextTop", Ui.Text(question.transform, "Info"));
        Ui.Set(question, "infoTextBottom", Ui.Text(question.transform, "Body"));
        Ui.Button(question.transform, "Preview", question.OnClickTogglePreview);
        Ui.Button(question.transform, "Edit", question.OnClickEdit);
        Ui.Button(question.transform, "Remove", question.OnClickRemove);
        Ui.Set(questions, "itemTemplate", question);
        Ui.Button(questions.transform, "AddQuestion", admin.OnClick_AddQuestion);
        Ui.Button(questions.transform, "Back", questions.onClickClose);
        Ui.Set(admin, "EditQuestionsPanel", questions);

        // Topic editor: name and image
        var addTopic = Ui.Add<AddTopicUI>(root, "TopicEditorPanel");
        Ui.Text(addTopic.transform, "Title", "Topic");
        Ui.Set(addTopic, "nameField", Ui.Add<InputField>(addTopic.transform, "Name"));
        Ui.Set(addTopic, "imageUrlField", Ui.Add<InputField>(addTopic.transform, "Image"));
        Ui.Button(addTopic.transform, "Save", addTopic.OnClickSave);
        Ui.Button(addTopic.transform, "Back", addTopic.OnClickClose);
        Ui.Set(admin, "AddTopicPanel", addTopic);

        // Question editor: topic id, body, image, four answers with their images, the correct one (1 to 4)
        var addQuestion = Ui.Add<AddQuestionUI>(root, "QuestionEditorPanel");
        Transform q = addQuestion.transform;
        Ui.Text(q, "Title", "Question");
        Ui.Set(addQuestion, "topicIdField", Ui.Add<InputField>(q, "TopicId"));
        Ui.Set(addQuestion, "bodyField", Ui.Add<InputField>(q, "Body"));
        Ui.Set(addQuestion, "imageUrlField", Ui.Add<InputField>(q, "Image"));
        // Both arrays hold exactly four fields, and the loop names them from 1. Index 0 becomes
        // Answer1 and Answer1Image, and index 3 becomes Answer4 and Answer4Image, so the children
        // alternate answer, image, answer, image.
        var answers = new InputField[4];
        var answerImages = new InputField[4];
        for (int i = 0; i < 4; i++)
        {
            answers[i] = Ui.Add<InputField>(q, "Answer" + (i + 1));
            answerImages[i] = Ui.Add<InputField>(q, "Answer" + (i + 1) + "Image");
        }
        Ui.Set(addQuestion, "answersTextsFields", answers);
        Ui.Set(addQuestion, "answersImagesFields", answerImages);
        Ui.Set(addQuestion, "correctAnswerField", Ui.Add<InputField>(q, "CorrectAnswer"));
        Ui.Button(q, "Save", addQuestion.OnClickSave);
        Ui.Button(q, "Back", addQuestion.OnClickClose);
        Ui.Set(admin, "AddQuestionPanel", addQuestion);

        // Game settings on the server
        var game = Ui.Add<GameSettingsUI>(root, "GameSettingsPanel");
        Ui.Text(game.transform, "Title", "Game settings");
        Ui.Set(game, "numberOfTopics", Ui.Add<InputField>(game.transform, "RequiredTopics"));
        Ui.Set(game, "numberOfQuestionsInGame", Ui.Add<InputField>(game.transform, "QuestionsInGame"));
        Ui.Button(game.transform, "Save", game.OnClickSave);
        // Back returns to server settings rather than the main menu; the only GameSettings button
        // built here is on the server panel.
        Ui.Button(game.transform, "Back", admin.OnClick_ServerSettings);
        Ui.Set(admin, "GameSettingsPanel", game);

        // The loader over the panels
        var loader = Ui.Add<CanvasGroup>(root, "Loader");
        // The Trobber's return value is not kept; admin gets the loader's CanvasGroup, not the
        // Trobber.
        Trobber(loader.transform, "Loading...");
        Ui.Set(admin, "loader", loader);
    }

    /// <summary>The question preview: big title (no image) or small title with the image, four answers, the correct one marked.</summary>
    static QuestionPreview Preview(Transform parent)
    {
        var preview = Ui.Add<QuestionPreview>(parent, "QuestionPreview");
        Transform p = preview.transform;
        // Both titles are Texts named Question, each under its own node, BigTitle or SmallTitle.
        Ui.Set(preview, "bigTitle", Ui.Text(Ui.Node(p, "BigTitle").transform, "Question"));
        Ui.Set(preview, "smallTitle", Ui.Text(Ui.Node(p, "SmallTitle").transform, "Question"));
        // The container node is passed as well as the image inside its ImageFrame, so the whole
        // image area can be addressed apart from the image itself.
        GameObject image = Ui.Node(p, "ImageContainer");
        Ui.Set(preview, "questionImageContainer", image);
        Ui.Set(preview, "questionImage", Ui.Image(Ui.Node(image.transform, "ImageFrame").transform, "Image"));
        // AnswerUI is a non-public nested type, so it can't be named here, and reflection fetches
        // its Type. With only BindingFlags.NonPublic, a renamed or public AnswerUI yields null,
        // and Array.CreateInstance then throws ArgumentNullException.
        Type answerType = typeof(QuestionPreview).GetNestedType("AnswerUI", BindingFlags.NonPublic);
        // Array.CreateInstance gives a real AnswerUI[4], not an object[], so the array has the
        // element type AnswerUI.
        Array answers = Array.CreateInstance(answerType, 4);
        for (int i = 0; i < 4; i++)
        {
            // Activator.CreateInstance needs a parameterless constructor. The element goes into
            // the array only at the end of the iteration, after its three members. If AnswerUI is
            // a value type, SetValue stores a copy, so changes made after it would not reach the
            // array.
            object answer = Activator.CreateInstance(answerType);
            Transform row = Ui.Node(p, "AnswerRow" + (i + 1)).transform;
            Ui.Set(answer, "Body", Ui.Text(row, "Answer" + (i + 1)));
            Ui.Set(answer, "Image", Ui.Image(Ui.Node(row, "ImageFrame").transform, "Image"));
            // The IsCorrect image carries a child text reading "correct" as its label.
            Image correct = Ui.Image(row, "IsCorrect");
            Ui.Text(correct.transform, "Correct", "correct");
            Ui.Set(answer, "IsCorrect", correct);
            answers.SetValue(answer, i);
        }
        Ui.Set(preview, "answers", answers);
        // ClosePreview binds preview.Hide.
        Ui.Button(p, "ClosePreview", preview.Hide);
        return preview;
    }
}
