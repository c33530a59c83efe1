namespace QuizMaker
{
	/// <summary>
	/// The difficulty of the questions asked; (int)level is compared with Question.difficulty.
	/// </summary>
	public enum QuestionLevel
	{
		LEVEL_EASY = 0,
		LEVEL_MEDIUM = 1,
		LEVEL_HARD = 2
	}
}
