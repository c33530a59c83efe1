namespace QuizMaker.InGame
{
    /// <summary>
    /// Stages of the in-game UI. Popup_Failed switches between GamePause and GameProcess.
    /// </summary>
    public enum InGameUIState
    {
        Enter,
        Intro,
        GameProcess,
        Result,
        Exit,
        GamePresentation,
        GamePresentationWin,
        GameFailed,
        GameWin,
        GamePause
    }
}
