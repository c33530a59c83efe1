/*
 * Serializable pair of a numeric id and a message text.
 */
using System;

namespace QuizMaker {
	[Serializable]
	public class Error {
		public int id;
		public string message;
		
	}
}
