/*
 * Holds the topic list and the game settings. Each constructor call replaces a static instance,
 * and the static accessors read from that instance.
 */
using System;

namespace QuizMaker {
	[Serializable]
	public class GeneralData {
		private static GeneralData Instance;
		
		public Topic[] topics;
		public GameSettings settings;
		
		public GeneralData() {
			this.topics = new Topic[] {};
			this.settings = new GameSettings();
			// A later construction overwrites this, so lookups always use the newest object.
			GeneralData.Instance = this;
		}
		
		public static Topic getTopicById(int id) {
			if (GeneralData.Instance != null) {
				foreach (Topic topic in GeneralData.Instance.topics) {
					if (topic.id == id) {
						return topic;
					}
				}
			}
			// Also reached when no instance exists yet or when no topic matches the id.
			return null;
		}

		public static GeneralData Data { get { return GeneralData.Instance; } }
		
		public static Topic[] Topics {
			get {
				if (GeneralData.Instance != null) {
					return GeneralData.Instance.topics;
				}
				return new Topic[] {};
			}
		}
	}
}
