/*
 * Player profile with two JSON paths. ExportAsJSON and the string constructor use SimpleJSON and
 * the same keys: id, displayname, fbID, level, money and a nested statistic. ToJson instead uses
 * Unity's JsonUtility over the public serialized fields. username, topics, correctAnswers, avatar
 * and coins are outside the SimpleJSON round trip.
 */
using System;
using UnityEngine;
using SimpleJSON;

namespace QuizMaker {
	[Serializable]
	public class UserProfile {
		public int[] topics;
		public int correctAnswers;
		public Sprite avatar;
		public int coins;

		public string id;
		public string username;
		public string displayname;
		public string fbID;
		public int level;
		public long money;
		public Statistic statistic;

		/// <summary>
		/// A fresh profile starts at level 1 with an all-zero Statistic.
		/// </summary>
		public UserProfile() {
			level = 1;
			statistic = new Statistic();
		}

		/// <summary>
		/// With null, empty or unparsable input nothing is assigned, so level stays 0 and statistic
		/// stays null, unlike the parameterless constructor.
		/// </summary>
		public UserProfile(string fromJsonString) {
			if (!string.IsNullOrEmpty(fromJsonString)) {
				JSONNode val = JSON.Parse(fromJsonString);
				if (val != null) {
					this.id = (string)val["id"];
					this.displayname = (string)val["displayname"];
					this.fbID = (string)val["fbID"];
					this.level = val["level"].AsInt;
					// money is read as text, matching ExportAsJSON, which writes it as a string.
					this.money = long.Parse((string)val["money"]);

					// The nested statistic node is turned back into a string and parsed again by
					// Statistic's own constructor.
					this.statistic = new Statistic(val["statistic"].ToString());
				}
			}
		}

		public string ToJson() {
			return JsonUtility.ToJson(this);
		}

		public JSONNode ExportAsJSON() {
			JSONNode jsonNode = new JSONObject();
			jsonNode["id"] = id;
			jsonNode["displayname"] = displayname;
			jsonNode["fbID"] = fbID;
			jsonNode["level"] = level;
			jsonNode["money"] = money+"";
			// statistic must be non-null here, which the parameterless constructor and a
			// successful parse both ensure.
			jsonNode["statistic"] = statistic.ExportAsJSON();			
			return jsonNode;
		}

	}
}
