/*
 * Serializable holder for two whole-number game settings.
 */
using System;

namespace QuizMaker {
	[Serializable]
	public class GameSettings {
		public int requiredNumberOfTopics;
		public int numberOfQuestionsInGame;
	}
}
