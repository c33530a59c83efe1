/*
 * Response subtype carrying a question count and the topic id it counts.
 */
using System;

namespace QuizMaker.Server {
	[Serializable]
	public class GetQuestionsCountByTopicResponse: Response {
		
		public int questionsNumber;
		public int topicID;
		
	}
}
