namespace QuizMaker
{
	/// <summary>
	/// Decides where admin edits go: AdminAPI for Multiplayer, LocalDataLoader for Single.
	/// </summary>
	public enum GameMode
	{
		Multiplayer,
		Single
	}
}
