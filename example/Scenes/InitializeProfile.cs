// Battle mode's first sign-in: choose the topics to follow (a list from the server's topics, cloned from an
// inactive item template), then Follow.
using QuizMaker;
using QuizMaker.ProfileInit;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void InitializeProfile()
    {
        var state = Ui.Node(null, "ProfileInitState").AddComponent<ProfileInitState>();
        GameObject canvas = Ui.Node(null, "ProfileInitUI");
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<ProfileInitUI>();
        Ui.Set(ui, "mainGroup", canvas.AddComponent<CanvasGroup>());
        Ui.Set(ui, "controller", state);
        Ui.Set(ui, "title", Ui.Text(canvas.transform, "Title"));
        var list = Ui.Add<TopicsListInitializer>(canvas.transform, "Topics");
        var item = TopicItem<TopicListItemProfileInit>(list.transform, "TopicListItemProfileInit", false);
        Ui.Set(item, "activeColor", Color.green);
        Ui.Set(item, "unactiveColor", Color.gray);
        Ui.Set(list, "itemTemplate", item);
        Ui.Set(ui, "applyButton", Ui.Button(canvas.transform, "Follow", ui.OnClickApply));
        Ui.Set(state, "view", ui);
        Ui.Set(state, "list", list);
    }

    /// <summary>A topic list item: a button (its OnClick) with the topic's title and picture.</summary>
    static T TopicItem<T>(Transform parent, string name, bool active) where T : TopicListItem
    {
        Button button = Ui.Button(parent, name);
        T item = button.gameObject.AddComponent<T>();
        button.onClick.AddPersistentListener(item.OnClick);
        Ui.Set(item, "title", Ui.Text(item.transform, "Title"));
        Ui.Set(item, "image", Ui.Image(item.transform, "Picture"));
        button.gameObject.SetActive(active);
        return item;
    }
}
