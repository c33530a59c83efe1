/*
 * Builds the loading scene: a titled canvas with a Trobber, and the data objects from
 * PersistentData, whose DataManager gets that Trobber.
 */
using QuizMaker;
using UnityEngine;

public static partial class Scenes
{
    static void LoadGeneralData()
    {
        Transform canvas = Ui.Add<Canvas>(null, "Canvas").transform;
        Ui.Text(canvas, "Title", "Who Wants to Be a Millionaire");
        Trobber trobber = Trobber(canvas, "Loading...");
        trobber.gameObject.AddComponent<TrobberResolver>().trobber = trobber;
        PersistentData(trobber);
    }
}
