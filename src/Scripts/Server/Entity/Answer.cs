/*
 * Answer option whose GetBody turns every "@" in the body into a comma.
 */
using System;
using UnityEngine;

namespace QuizMaker {
	[Serializable]
	public class Answer {
		public int id;
		public string body;
		public string imageUrl;
		public Sprite Sprite { get; set;}

		public string GetBody() {
			return body.Replace ("@", ",");
		}
	}
}
