/*
 * Wraps a list of questions that starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace QuizMaker {
	[Serializable]
	public class QuestionsData {
		public List<Question> questions;
		
		public QuestionsData() {
			this.questions = new List<Question>();
		}
	}
}
