/*
 * Response subtype carrying a GameInfoUpdate in its info field.
 */
using System;

namespace QuizMaker.Server {
	[Serializable]
	public class WaitBothPlayersResponse: Response {
		
		public GameInfoUpdate info;

	}
}
