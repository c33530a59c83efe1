namespace QuizMaker
{
	/// <summary>
	/// The callers shown read response only when success is true.
	/// </summary>
	public delegate void Callback<T>(bool success, T response);
}
