namespace QuizMaker.AppStateMachine
{
	/// <summary>
	/// The application states; StateMachine loads the scene of the same name (to.ToString()).
	/// None is the state before any change, so that the first ChangeState always loads its scene.
	/// </summary>
	public enum State
	{
		/// <summary>
		/// Keep first: as value 0 it is the initial value of StateMachine's static state field.
		/// </summary>
		None,
		_LoadGeneralData,
		ConnectionFailed,
		Auth,
		InitializeProfile,
		ModeSelection,
		MenuMultiplayerMode,
		InGameMultiplayerMode,
		InGameMultiplayerMode_en,
		InGameSingleMode
	}
}
