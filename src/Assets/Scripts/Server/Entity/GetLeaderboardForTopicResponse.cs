/*
 * Response subtype carrying leaderboard rows together with their topic number.
 */
using System;

namespace QuizMaker.Server {
	[Serializable]
	public class GetLeaderboardForTopicResponse: Response {
		
		public LeaderboardRow[] leaderboard;
		public int topic;
		
	}
}
