/*
 * Response subtype carrying one GameConnectionUpdate in its info field.
 */
using System;

namespace QuizMaker.Server {
	[Serializable]
	public class GameConnectionResponse: Response {
		
		public GameConnectionUpdate info;

	}
}
