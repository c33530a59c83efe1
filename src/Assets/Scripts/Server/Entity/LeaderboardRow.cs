/*
 * One leaderboard entry of player, topic and score, plus a UserProfile field.
 */
using System;

namespace QuizMaker.Server {
	[Serializable]
	public class LeaderboardRow {
		
		public string player;
		public int topic;
		public int score;
		public UserProfile playerObject; // not api model
		
	}
}
