/*
 * Player statistic counters that round-trip through SimpleJSON. The string constructor reads the
 * same keys that ExportAsJSON writes, so exported output can be fed straight back in. bestGame is
 * written as a string and read back with long.Parse rather than as a JSON number.
 */
using System;
using SimpleJSON;

namespace QuizMaker {
    [Serializable]
    public class Statistic {
        public int totalGames;
        public int correctAnswers;
        public int incorrectAnswers;
        public int totalQuestions;
        public int totalMillionaires;
        public long bestGame;

        /// <summary>
        /// Leaves every counter at zero.
        /// </summary>
        public Statistic() {
        }

        /// <summary>
        /// A null or empty string, or one that SimpleJSON returns null for, leaves all counters at
        /// zero.
        /// </summary>
        public Statistic(string fromJsonString) {
            if (!string.IsNullOrEmpty(fromJsonString)) {
                JSONNode val = JSON.Parse(fromJsonString);
                if (val != null) {
                    this.totalGames = val["totalGames"].AsInt;
                    this.correctAnswers = val["correctAnswers"].AsInt;
                    this.incorrectAnswers = val["incorrectAnswers"].AsInt;
                    this.totalQuestions = val["totalQuestions"].AsInt;
                    this.totalMillionaires = val["totalMillionaires"].AsInt;
                    // The value is read as a string and parsed, which matches ExportAsJSON writing
                    // bestGame as text.
                    this.bestGame = long.Parse((string)val["bestGame"]);
                }
            }
        }

        public JSONNode ExportAsJSON() {
            JSONNode jsonNode = new JSONObject();
            jsonNode["totalGames"] = totalGames;
            jsonNode["correctAnswers"] = correctAnswers;
            jsonNode["incorrectAnswers"] = incorrectAnswers;
            jsonNode["totalQuestions"] = totalQuestions;
            jsonNode["totalMillionaires"] = totalMillionaires;
            // Concatenating with "" stores the long as a string, which the string constructor
            // parses back with long.Parse.
            jsonNode["bestGame"] = bestGame + "";
            return jsonNode;
        }
    }
}
