/*
 * Quiz question with its answers, media links and loaded Sprite and AudioClip, whose topic is
 * resolved lazily from topicId through GeneralData.
 */
using System;
using UnityEngine;

namespace QuizMaker {
	[Serializable]
	public class Question {
		public int id;
		public int difficulty;
		private Topic _topic;
		public int topicId;
		public string body;
		public string imageUrl;
		public string songUrl;
		public Answer[] answers;
		public int correctAnswer;
		public bool isFinished;
		public Sprite Sprite { get; set;}
		public AudioClip SongClip { get; set; }

		public Topic topic {
			get {
				// A null lookup result is not cached, so the lookup runs again on each read.
				if (_topic == null) {
					_topic = GeneralData.getTopicById(topicId);
				}
				return _topic;
			}
		}
	}
}
