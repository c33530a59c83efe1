/*
 * Serializable bundle of a game id, its question list and topic.
 */
using System;
using System.Collections.Generic;

namespace QuizMaker {
	[Serializable]
	public class GeneralGameInfo {
		public string id;
		public List<Question> questions;
		public Topic topic;
	}
}
