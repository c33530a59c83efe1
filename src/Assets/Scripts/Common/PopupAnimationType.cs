namespace QuizMaker
{
	/// <summary>
	/// A popup's fade in / fade out animation, passed to its Animator as the "FadeType" integer.
	/// </summary>
	public enum PopupAnimationType
	{
	}
}
