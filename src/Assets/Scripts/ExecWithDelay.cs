namespace QuizMaker
{
	/// <summary>
	/// Runs an action after a delay, on GameSystem, which lives across scene loads.
	/// </summary>
	public static class ExecWithDelay
	{
		public static void Exec(float delayInSeconds, System.Action action)
		{
			GameSystem.Instance().Exec(delayInSeconds, action);
		}
	}
}
