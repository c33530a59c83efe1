/*
 * Serializable record linking a player id, a topic number and a last-update value.
 */
using System;

namespace QuizMaker.Server {
	[Serializable]
	public class GameRequest {
		public string _id;
		
		public string player_id;
		public int topic;
		public int last_update;
		
	}
}
