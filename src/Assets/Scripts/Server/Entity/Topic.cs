/*
 * Serializable topic description: id, name, image link, follower count, minimum version, language
 * and a loaded Sprite.
 */
using System;
using UnityEngine;

namespace QuizMaker {
	[Serializable]
	public class Topic {
		public int id;
		public string name;
		public string imageUrl;
		public int followersNumber;
		public int minimumVersion;
		public Sprite Sprite { get; set;}
		public string language;
	}
}
