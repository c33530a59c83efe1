/*
 * Serializable shapes for game results and live updates. Ready and connection flags arrive as
 * strings and are exposed as booleans that are true only for the exact text "true".
 */
using System;

namespace QuizMaker {
	[Serializable]
	public class AnswerInfo{
		/// <summary>
		/// Links a question id with an answer id.
		/// </summary>
		public int question_id;
		public int answer_id;
	}
	
	[Serializable]
	public class GameResult {
		public int score;
		public AnswerInfo[] correctAnswers;
		public AnswerInfo[] answers;
	}
	
	[Serializable]
	public class InGamePlayerInfoWrapper {
		public UserProfile playerObject;
		public GameResult gameInfo;
	}
	
	[Serializable]
	public class GameInfoUpdate {
		public string readyString;
		public InGamePlayerInfoWrapper me;
		public InGamePlayerInfoWrapper opponent;
		
		public bool readyBool {
			get {
				// "True", "1" or null all give false.
				return readyString == "true"; 
			}
		}
	}

	[Serializable]
	public class GameConnectionUpdate {
		public string opponentReadyString;
		public string opponentConnectedString;
		public AnswerInfo opponentAnswerInfo;

		public bool opponentReadyBool {
			get {
				return opponentReadyString == "true";
			}
		}

		public bool opponentConnectedBool {
			get {
				return opponentConnectedString == "true";
			}
		}
	}

}
