/*
 * Serializable record of one game, with its questions, topic and last action time, plus one
 * PlayerHistory per player holding that player's time, readiness, score and answers.
 */
using System;

namespace QuizMaker.Server {
	[Serializable]
	public class GameHistory {
		
		public string _id;
		public string id;
		public int timeOfLastAction;
		public Question[] questions;
		public Topic topic;
		public PlayerHistory player1;
		public PlayerHistory player2;
		
	}

	[Serializable]
	public class PlayerHistory {
		public string id;
		public int time;
		public bool resourcesAreReady;
		public int score;
		public AnswerInfo[] correctAnswers;
		public AnswerInfo[] answers;
	}
}
