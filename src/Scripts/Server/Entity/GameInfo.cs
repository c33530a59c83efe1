/*
 * Extends GeneralGameInfo with both players' profiles and their places.
 */
using System;

namespace QuizMaker {
	[Serializable]
	public class GameInfo: GeneralGameInfo {
		public UserProfile me;
		public UserProfile opponent;
		public int opponentPlace;
		public int myPlace;
	}
}
