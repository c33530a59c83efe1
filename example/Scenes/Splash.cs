/*
 * Builds the splash scene: one Splash node with a SplashController.
 */
using QuizMaker;

public static partial class Scenes
{
    static void Splash()
    {
        Ui.Node(null, "Splash").AddComponent<SplashController>();
    }
}
