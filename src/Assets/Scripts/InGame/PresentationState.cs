namespace QuizMaker.InGame
{
    /// <summary>
    /// Which step of the in-game presentation is currently showing.
    /// </summary>
    public enum PresentationState
    {
        Welcome,
        CorrectAnswer,
        NextQuestion
    }
}
