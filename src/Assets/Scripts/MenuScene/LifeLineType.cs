namespace QuizMaker.MenuScene
{
    /// <summary>
    /// The lifeline a Popup_CallFriend answers for.
    /// </summary>
    public enum LifeLineType
    {
        /// <summary>
        /// Renaming a member also changes the name its ToString returns.
        /// </summary>
        call_friend,
        ask_expert,
        ask_audience
    }
}
