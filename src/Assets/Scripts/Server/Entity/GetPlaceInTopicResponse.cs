/*
 * Response subtype carrying a place, stored as text, and a topic id.
 */
using System;

namespace QuizMaker.Server {
	[Serializable]
	public class GetPlaceInTopicResponse: Response {
		
		public string place;
		public int topicID;
		
	}
}
